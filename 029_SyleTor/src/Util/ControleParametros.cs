/*
 * Keeps the GECHATBOT_PARAMETROS_CONTABILIDADE, _FOLHA and _ESCRITA_FISCAL tables in step with a
 * metadata object, through ODBC commands on a shared database context. The constructor checks each
 * table for any row and stores the answers as flags. AtualizaParametros then writes each section,
 * choosing UPDATE when its flag says a row exists and INSERT otherwise. Each write turns the
 * section's user name into a user code through a lookup that falls back to 1. The flags hold what
 * was read at construction; the writes do not refresh them.
 */
using ConexoesDBODBC.Util;
using SyleTor.Database;

namespace SyleTor.Util
{
    public class ControleParametros
    {
        private DbContextMesseger DbContext;

        public bool ExisteParametrosContabil { get; set; }

        public bool ExisteParametroFolha { get; set; }

        public bool ExisteParametroEscritaFiscal { get; set; }

        /// <summary>
        /// The three existence queries run here, so building an instance needs a usable connection
        /// in dbContext and costs three SELECTs; a query failure is not caught and leaves the
        /// constructor as an exception.
        /// </summary>
        public ControleParametros(DbContextMesseger dbContext)
        {
            this.DbContext = dbContext;
            ExisteParametrosContabil = existePrametrosContabil();
            ExisteParametroFolha = existeParametrosFolha();
            ExisteParametroEscritaFiscal = existeParametrosEscritaFiscal();
            
        }

        /// <summary>
        /// The sections are written in a fixed order, one command each; an exception in one call,
        /// for example from the user-code lookup, skips the sections after it.
        /// </summary>
        public void AtualizaParametros(SyleTor.Model.metadata dranenexParametros)
        {
            //Contabilidade
            AtualizarParametrosContabil(dranenexParametros);

            //Folha
            AtualizarParametrosFolha(dranenexParametros);

            //EscritaFiscal     
            AtualizarParametrosEscritaFiscal(dranenexParametros);

        }

        private void AtualizarParametrosContabil(SyleTor.Model.metadata dranenexParametros)
        {
            //Contabilidade
            string commandString = "";
            // The UPDATE has no WHERE clause, so it rewrites every row of the table.
            if(ExisteParametrosContabil)
            {
                commandString = @"UPDATE BETHADBA.GECHATBOT_PARAMETROS_CONTABILIDADE SET ENVIAR_DOCS_PERIODO_FECHADO = ?, CODI_USUARIO = ?";
            }
            else
            {
                // TIPO_USUARIO is written as the literal 1 on insert, and the UPDATE branch leaves
                // it unchanged.
                commandString = @"INSERT INTO BETHADBA.GECHATBOT_PARAMETROS_CONTABILIDADE (ENVIAR_DOCS_PERIODO_FECHADO, CODI_USUARIO, TIPO_USUARIO) VALUES (?, ?, 1)";
            }

            ODBCManager odbcManager = new ODBCManager { CommandModel = commandString, TableName = "BETHADBA.GECHATBOT_PARAMETROS_CONTABILIDADE" };
            // Arguments are added in the order of the ? placeholders, which ODBC binds by
            // position; the UPDATE and INSERT texts list the columns in the same order, so one
            // argument sequence serves both statements.
            odbcManager.AddArgumentsValue("ENVIAR_DOCS_PERIODO_FECHADO", dranenexParametros.parametrosContabilidade.EnviarDocumentosPeriodoFechado);
            odbcManager.AddArgumentsValue("CODI_USUARIO", pegarCodigoUsuario(dranenexParametros.parametrosContabilidade.Usuario));
            DbContext.Connection.ExecuteCommand(odbcManager, false);

        }
        private void AtualizarParametrosFolha(SyleTor.Model.metadata dranenexParametros)
        {
            string commandString = "";
            if (ExisteParametroFolha)
            {
                commandString = @"UPDATE BETHADBA.GECHATBOT_PARAMETROS_FOLHA SET ENVIAR_DOCS_PERIODO_FECHADO = ?, RECIBO_FERIAS = ?, SIMULACAO_FERIAS = ?, RECIBO_RESCISAO = ?, SIMULACAO_RESCISAO = ?, CODI_USUARIO = ?";
            }
            else
            {
                // Same pattern as the CONTABILIDADE section with six bound columns; the argument
                // lines below follow the column order shared by both statements.
                commandString = @"INSERT INTO BETHADBA.GECHATBOT_PARAMETROS_FOLHA (ENVIAR_DOCS_PERIODO_FECHADO, RECIBO_FERIAS, SIMULACAO_FERIAS, RECIBO_RESCISAO, SIMULACAO_RESCISAO, CODI_USUARIO, TIPO_USUARIO)VALUES (?, ?, ?, ?, ?, ?, 1)";
            }

            ODBCManager odbcManager = new ODBCManager { CommandModel = commandString, TableName = "BETHADBA.GECHATBOT_PARAMETROS_FOLHA" };
            odbcManager.AddArgumentsValue("ENVIAR_DOCS_PERIODO_FECHADO", dranenexParametros.parametrosFolha.EnviarDocumentosPeriodoFechado);
            odbcManager.AddArgumentsValue("RECIBO_FERIAS", dranenexParametros.parametrosFolha.ReciboFerias);
            odbcManager.AddArgumentsValue("SIMULACAO_FERIAS", dranenexParametros.parametrosFolha.SimulacaoFerias);
            odbcManager.AddArgumentsValue("RECIBO_RESCISAO", dranenexParametros.parametrosFolha.ReciboRescisao);
            odbcManager.AddArgumentsValue("SIMULACAO_RESCISAO", dranenexParametros.parametrosFolha.SimulacaoRescisao);
            odbcManager.AddArgumentsValue("CODI_USUARIO", pegarCodigoUsuario(dranenexParametros.parametrosFolha.Usuario));

            DbContext.Connection.ExecuteCommand(odbcManager, false);
        }

        private void AtualizarParametrosEscritaFiscal(SyleTor.Model.metadata dranenexParametros)
        {
            string commandString = "";
            if (ExisteParametroEscritaFiscal)
            {
                commandString = @"UPDATE BETHADBA.GECHATBOT_PARAMETROS_ESCRITA_FISCAL SET ENVIAR_DOCS_PERIODO_FECHADO = ?, CODI_USUARIO = ?";
            }
            else
            {
                commandString = @"INSERT INTO BETHADBA.GECHATBOT_PARAMETROS_ESCRITA_FISCAL (ENVIAR_DOCS_PERIODO_FECHADO, CODI_USUARIO, TIPO_USUARIO) VALUES (?, ?, 1)";
            }

            ODBCManager odbcManager = new ODBCManager { CommandModel = commandString };
            odbcManager.AddArgumentsValue("ENVIAR_DOCS_PERIODO_FECHADO", dranenexParametros.parametrosEscritaFiscal.EnviarDocumentosPeriodoFechado);
            odbcManager.AddArgumentsValue("CODI_USUARIO", pegarCodigoUsuario(dranenexParametros.parametrosEscritaFiscal.Usuario));

            DbContext.Connection.ExecuteCommand(odbcManager, false);
        }

        /// <summary>
        /// Returns true on the first row seen, so an empty table yields false; SELECT 1 only shows
        /// whether rows exist. The two methods below work the same way on their own tables.
        /// </summary>
        private bool existePrametrosContabil()
        {
            string commandString = @"SELECT 1 FROM BETHADBA.GECHATBOT_PARAMETROS_CONTABILIDADE";
            ODBCManager odbcManager = new ODBCManager { CommandModel = commandString, TableName = "BETHADBA.GECHATBOT_PARAMETROS_CONTABILIDADE" };

            using (System.Data.DataTable dt = DbContext.Connection.GetDataTable(odbcManager, false))
            {
                foreach (System.Data.DataRow dataRow in dt.Rows)
                {
                    return true;
                }
            }

            return false;
        }

        private bool existeParametrosFolha()
        {
            string commandString = @"SELECT 1 FROM BETHADBA.GECHATBOT_PARAMETROS_FOLHA";
            ODBCManager odbcManager = new ODBCManager { CommandModel = commandString, TableName = "BETHADBA.GECHATBOT_PARAMETROS_FOLHA" };

            using (System.Data.DataTable dt = DbContext.Connection.GetDataTable(odbcManager, false))
            {
                foreach (System.Data.DataRow dataRow in dt.Rows)
                {
                    return true;
                }
            }

            return false;
        }

        private bool existeParametrosEscritaFiscal()
        {
            string commandString = @"SELECT 1 FROM BETHADBA.GECHATBOT_PARAMETROS_ESCRITA_FISCAL";
            ODBCManager odbcManager = new ODBCManager { CommandModel = commandString, TableName = "BETHADBA.GECHATBOT_PARAMETROS_ESCRITA_FISCAL" };

            using (System.Data.DataTable dt = DbContext.Connection.GetDataTable(odbcManager, false))
            {
                foreach (System.Data.DataRow dataRow in dt.Rows)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks up the user code for a web-module user name. With no matching row the default 1 is
        /// kept; with several, each row overwrites cod, so the last one returned wins. For example,
        /// one row with I_CONFUSUARIO 42 gives 42 and no rows give 1. A value that is not an
        /// integer makes int.Parse throw, which ends the current write.
        /// </summary>
        private int pegarCodigoUsuario(string usuario)
        {
            int cod = 1;
            string commandString = @"SELECT I_CONFUSUARIO FROM BETHADBA.USCONFUSUARIO WHERE USUARIO_MODULO_WEB = ?";
            ODBCManager odbcManager = new ODBCManager { CommandModel = commandString, TableName = "BETHADBA.USCONFUSUARIO" };

            odbcManager.AddArgumentsValue("USUARIO_MODULO_WEB", usuario);

            using (System.Data.DataTable dt = DbContext.Connection.GetDataTable(odbcManager, false))
            {
                foreach (System.Data.DataRow dataRow in dt.Rows)
                {
                    cod = int.Parse(dataRow["I_CONFUSUARIO"].ToString());
                }
            }

            return cod;
        }
    }
}
