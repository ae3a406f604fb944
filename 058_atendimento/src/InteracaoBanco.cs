/*
 * Coordinates which machine may run the service through the single-row table
 * GEATENDIMENTO_STATUS_SERVICO, and provides process-wide error flags and logging.
 * ControleConcorrencia reads that row, compares its machine name and heartbeat with the local
 * machine, and rewrites the whole row by delete-then-insert whenever a status changes. The machine
 * name comes from ControleEventLog.of_nome_maquina. ControleEventLog writes to the Windows event
 * log under a fixed source and, in data-center mode, also appends to a text file named after the
 * connection.
 */
using ConexoesDBODBC;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace atendimento
{
    /// <summary>
    /// Every write deletes all rows and inserts one row with I_SEQUENCIAL 1, so readers can rely on
    /// Rows[0] as the only state.
    /// </summary>
    public class ControleConcorrencia
    {
        #region Constants

        /// <summary>
        /// These codes are matched only by the switch in atualizaTabelaConcorrencia. Fields are
        /// read by column name, so the numbers need not match positions in the select.
        /// </summary>
        public const int COLUNA_STATUS_CONECTADO = 1;

        public const int COLUNA_STATUS_INTERNET_ATENDIMENTO = 2;

        public const int COLUNA_STATUS_INTERNET_INTEGRA = 3;

        public const int COLUNA_STATUS_LOGIN_ATENDIMENTO = 4;

        public const int COLUNA_STATUS_LOGIN_INTEGRA = 5;

        public const int COLUNA_NOME_MAQUINA = 6;

        public const int COLUNA_STATUS_SERVICO = 7;

        public const int COLUNA_STATUS_LOGIN_ATENDIMENTO_DA_LEGADO = 10;

        #endregion Constants

        #region Properties

        public MultiConexaoSybase iConexao { get; set; }

        #endregion Properties

        #region Constructors

        public ControleConcorrencia(MultiConexaoSybase aConexao)
        {
            iConexao = aConexao;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Wraps a single column and value into one-element arrays so both overloads share one
        /// path.
        /// </summary>
        public void atualizaTabelaConcorrencia(int aColuna, String asValorColuna, String asNomeMaquina)
        {
            int[] liColunas = { aColuna };
            String[] lsValoresColunas = { asValorColuna };
            atualizaTabelaConcorrencia(liColunas, lsValoresColunas, asNomeMaquina);
        }
        
        /// <summary>
        /// Reads the current row, overlays the given values and rewrites the row. The table must
        /// already hold a row, or Rows[0] throws. Values pair with codes by position, so
        /// asValoresColunas must be at least as long as aiColunas. Numeric columns go through
        /// Int32.Parse, so non-numeric text throws a FormatException. Example: codes {1, 6} with
        /// values {"0", "PC2"} set StatusConectado to 0 and NomeMaquina to "PC2".
        /// </summary>
        public void atualizaTabelaConcorrencia(int[] aiColunas, String[] asValoresColunas, String asNomeMaquina)
        {
            Int32 li = 0;

            String lsSql = "";
            DadosStatusServico ldadosStatusServico = new DadosStatusServico();
            // PENDENTE_ATENDIMENTO is not selected, so the rewritten row always carries the
            // default 0 in that column.
            lsSql = " SELECT I_SEQUENCIAL, STATUS_CONECTADO, STATUS_INTERNET_ATENDIMENTO, STATUS_INTERNET_INTEGRA, STATUS_LOGIN_ATENDIMENTO, STATUS_LOGIN_INTEGRA, NOME_MAQUINA, STATUS_SERVICO, STATUS_LOGIN_ATENDIMENTO_DA_LEGADO FROM BETHADBA.GEATENDIMENTO_STATUS_SERVICO ";
            using (DataTable ldtConsultaRelatorio = iConexao.getDadosSelect(lsSql, "ControleConcorrencia"))
            {
                ldadosStatusServico.StatusConectado = Int32.Parse(ldtConsultaRelatorio.Rows[0]["STATUS_CONECTADO"].ToString());
                ldadosStatusServico.StatusInternetAtendimento = Int32.Parse(ldtConsultaRelatorio.Rows[0]["STATUS_INTERNET_ATENDIMENTO"].ToString());
                ldadosStatusServico.StatusInternetIntegra = Int32.Parse(ldtConsultaRelatorio.Rows[0]["STATUS_INTERNET_INTEGRA"].ToString());
                ldadosStatusServico.StatusLoginAtendimento = Int32.Parse(ldtConsultaRelatorio.Rows[0]["STATUS_LOGIN_ATENDIMENTO"].ToString());
                ldadosStatusServico.StatusLoginIntegra = Int32.Parse(ldtConsultaRelatorio.Rows[0]["STATUS_LOGIN_INTEGRA"].ToString());
                ldadosStatusServico.NomeMaquina = ldtConsultaRelatorio.Rows[0]["NOME_MAQUINA"].ToString();
                // STATUS_SERVICO is copied here, but deleteInsertConcorrencia stamps that column
                // with CURRENT TIMESTAMP regardless.
                ldadosStatusServico.StatusServico = ldtConsultaRelatorio.Rows[0]["STATUS_SERVICO"].ToString();
                ldadosStatusServico.StatusLoginAtendimentoDALegado = Int32.Parse(ldtConsultaRelatorio.Rows[0]["STATUS_LOGIN_ATENDIMENTO_DA_LEGADO"].ToString());
            }

            foreach (int liAtual in aiColunas)
            {

                // Unknown codes match no case and change nothing, but li still advances so later
                // values stay paired with their codes.
                switch (liAtual)
                {
                    case ControleConcorrencia.COLUNA_STATUS_CONECTADO:
                        ldadosStatusServico.StatusConectado = Int32.Parse(asValoresColunas[li]);
                        break;

                    case ControleConcorrencia.COLUNA_STATUS_INTERNET_ATENDIMENTO:
                        ldadosStatusServico.StatusInternetAtendimento = Int32.Parse(asValoresColunas[li]);
                        break;

                    case ControleConcorrencia.COLUNA_STATUS_INTERNET_INTEGRA:
                        ldadosStatusServico.StatusInternetIntegra = Int32.Parse(asValoresColunas[li]);
                        break;

                    case ControleConcorrencia.COLUNA_STATUS_LOGIN_ATENDIMENTO:
                        ldadosStatusServico.StatusLoginAtendimento = Int32.Parse(asValoresColunas[li]);
                        break;

                    case ControleConcorrencia.COLUNA_STATUS_LOGIN_INTEGRA:
                        ldadosStatusServico.StatusLoginIntegra = Int32.Parse(asValoresColunas[li]);
                        break;

                    case ControleConcorrencia.COLUNA_NOME_MAQUINA:
                        ldadosStatusServico.NomeMaquina = asValoresColunas[li];
                        break;

                    case ControleConcorrencia.COLUNA_STATUS_SERVICO:
                        ldadosStatusServico.StatusServico = asValoresColunas[li];
                        break;

                    case ControleConcorrencia.COLUNA_STATUS_LOGIN_ATENDIMENTO_DA_LEGADO:
                        ldadosStatusServico.StatusLoginAtendimentoDALegado = Int32.Parse(asValoresColunas[li]);
                        break;
                }
                li++;
            }
            // This runs after the loop, so a non-empty asNomeMaquina wins over a
            // COLUNA_NOME_MAQUINA value in the arrays. A null argument throws here.
            if (!asNomeMaquina.Equals(""))
            {
                ldadosStatusServico.NomeMaquina = asNomeMaquina;
            }
            deleteInsertConcorrencia(ldadosStatusServico);
        }

        /// <summary>
        /// Metodo que insere a configuração padrão Conectado na erlação de concorrencia
        /// </summary>
        /// <param name="as_nome_maquina">nome da maquina</param>
        public void insertPadraoConectado(String as_nome_maquina)
        {
            // Every status flag is 1 and the pending count is 0. The row is then written through
            // the same delete-then-insert path.
            DadosStatusServico ldadosStatusServico = new DadosStatusServico();
            ldadosStatusServico.StatusConectado = 1;
            ldadosStatusServico.StatusInternetAtendimento = 1;
            ldadosStatusServico.StatusInternetIntegra = 1;
            ldadosStatusServico.StatusLoginAtendimento = 1;
            ldadosStatusServico.StatusLoginIntegra = 1;
            ldadosStatusServico.NomeMaquina = as_nome_maquina;
            ldadosStatusServico.PendenteAtendimento = 0;
            ldadosStatusServico.StatusLoginAtendimentoDALegado = 1;

            deleteInsertConcorrencia(ldadosStatusServico);
        }

        /// <summary>
        /// Metodo que insere na tabela a configuração padrão desconectado no relacionamento de concorrencia
        /// </summary>
        /// <param name="as_nome_maquina">nome da maquia</param>
        public void insertPadraoDesconectado(String as_nome_maquina)
        {
            // Same shape as the connected default, with every status flag set to 0.
            DadosStatusServico ldadosStatusServico = new DadosStatusServico();
            ldadosStatusServico.StatusConectado = 0;
            ldadosStatusServico.StatusInternetAtendimento = 0;
            ldadosStatusServico.StatusInternetIntegra = 0;
            ldadosStatusServico.StatusLoginAtendimento = 0;
            ldadosStatusServico.StatusLoginIntegra = 0;
            ldadosStatusServico.NomeMaquina = as_nome_maquina;
            ldadosStatusServico.PendenteAtendimento = 0;
            ldadosStatusServico.StatusLoginAtendimentoDALegado = 0;

            deleteInsertConcorrencia(ldadosStatusServico);
        }

        /// <summary>
        /// Metodo que deleta e insere a configuração padrão desconectado ou conectado na tabela de relacionamento de concorrencia
        /// </summary>
        /// <param name="aDadosStatusServico">dados do status do serviço</param>
        public void deleteInsertConcorrencia(DadosStatusServico aDadosStatusServico)
        {
            
            // DELETE and INSERT go out as one batch, separated by a newline, so the table ends
            // with exactly this row. STATUS_SERVICO receives the server's CURRENT TIMESTAMP, which
            // acts as the heartbeat that verificaServicoAtivo measures. Single quotes in the
            // machine name are doubled, and a null name is stored as an empty string.
            StringBuilder lsInsert = new StringBuilder();
            lsInsert.Append(" DELETE FROM BETHADBA.GEATENDIMENTO_STATUS_SERVICO\n ");
            lsInsert.Append(" INSERT INTO BETHADBA.GEATENDIMENTO_STATUS_SERVICO (I_SEQUENCIAL,STATUS_CONECTADO, STATUS_INTERNET_ATENDIMENTO, STATUS_INTERNET_INTEGRA,STATUS_LOGIN_ATENDIMENTO, STATUS_LOGIN_INTEGRA, NOME_MAQUINA, STATUS_SERVICO, PENDENTE_ATENDIMENTO, STATUS_LOGIN_ATENDIMENTO_DA_LEGADO) ");
            lsInsert.Append(" VALUES(1,");
            lsInsert.Append(aDadosStatusServico.StatusConectado.ToString() + ",");
            lsInsert.Append(aDadosStatusServico.StatusInternetAtendimento.ToString() + ",");
            lsInsert.Append(aDadosStatusServico.StatusInternetIntegra.ToString() + ",");
            lsInsert.Append(aDadosStatusServico.StatusLoginAtendimento.ToString() + ",");
            lsInsert.Append(aDadosStatusServico.StatusLoginIntegra.ToString() + ",");
            lsInsert.Append(("'" + (aDadosStatusServico.NomeMaquina ?? "").Replace("'", "''") + "'") + ",");
            lsInsert.Append("CURRENT TIMESTAMP,");
            lsInsert.Append(aDadosStatusServico.PendenteAtendimento.ToString() + ",");
            lsInsert.Append(aDadosStatusServico.StatusLoginAtendimentoDALegado.ToString());
            lsInsert.Append(")");
            // Any failure is swallowed, so callers get no signal that the row was not written;
            // deleteInsert reports the same kind of failure as false.
            try
            {
                iConexao.executaSQL(lsInsert.ToString());
            }
            catch { }

        }

        /// <summary>
        /// metodo que deleta e insere configuração de serviço desconectado existente nas tabelas de concorrencia
        /// </summary>
        /// <param name="as_nomemaquina">nome da maquina</param>
        /// <returns>true ou false</returns>
        public bool deleteInsert(String as_nomemaquina)
        {
            // Writes a disconnected row for the given machine and returns false if the statement
            // throws. PENDENTE_ATENDIMENTO is left out of the insert, so it takes the column's
            // database default. The DA legacy flag is written as the property's default 0.
            StringBuilder lsb_insert = new StringBuilder();
            Boolean lb_retorno = true;

            DadosStatusServico ldadosStatusServico = new DadosStatusServico();
            ldadosStatusServico.StatusConectado = 0;
            ldadosStatusServico.StatusInternetAtendimento = 0;
            ldadosStatusServico.StatusInternetIntegra = 0;
            ldadosStatusServico.StatusLoginAtendimento = 0;
            ldadosStatusServico.StatusLoginIntegra = 0;
            ldadosStatusServico.NomeMaquina = as_nomemaquina;

            lsb_insert.Append(" DELETE FROM BETHADBA.GEATENDIMENTO_STATUS_SERVICO \n ");
            lsb_insert.Append(" INSERT INTO BETHADBA.GEATENDIMENTO_STATUS_SERVICO (I_SEQUENCIAL,STATUS_CONECTADO, STATUS_INTERNET_ATENDIMENTO, STATUS_INTERNET_INTEGRA,STATUS_LOGIN_ATENDIMENTO, STATUS_LOGIN_INTEGRA, NOME_MAQUINA, STATUS_SERVICO, STATUS_LOGIN_ATENDIMENTO_DA_LEGADO) ");
            lsb_insert.Append(" VALUES(1,");
            lsb_insert.Append(ldadosStatusServico.StatusConectado.ToString() + ",");
            lsb_insert.Append(ldadosStatusServico.StatusInternetAtendimento.ToString() + ",");
            lsb_insert.Append(ldadosStatusServico.StatusInternetIntegra.ToString() + ",");
            lsb_insert.Append(ldadosStatusServico.StatusLoginAtendimento.ToString() + ",");
            lsb_insert.Append(ldadosStatusServico.StatusLoginIntegra.ToString() + ",");
            lsb_insert.Append(("'" + (ldadosStatusServico.NomeMaquina ?? "").Replace("'", "''") + "'") + ",");
            lsb_insert.Append("CURRENT TIMESTAMP,");
            lsb_insert.Append(ldadosStatusServico.StatusLoginAtendimentoDALegado.ToString());
            lsb_insert.Append(")");
            try
            {
                iConexao.executaSQL(lsb_insert.ToString());
            }
            catch
            {
                lb_retorno = false;
            }
            return lb_retorno;
        }

        /// <summary>
        /// Metodo que verifica concorrencia e deleta e insere um serviço desconectado
        /// </summary>
        /// <returns>true ou false</returns>
        public bool verificaConcorrencia()
        {
            // Takes over the row for this machine when the row already names this machine, or when
            // the service recorded there is not active. Otherwise it returns false without
            // writing. Example: the row names "PC1", the local machine is "PC2" and the heartbeat
            // is 6 minutes old, so the service is not active and "PC2" is written as disconnected.
            Boolean lb_retorno = false;
            string ls_nome_maquina_local = "";

            ls_nome_maquina_local = ControleEventLog.of_nome_maquina();
            if (verificaMesmaMaquina(ls_nome_maquina_local))
            {
                if (deleteInsert(ls_nome_maquina_local))
                {
                    lb_retorno = true;
                }
            }
            else
            {
                if (!verificaServicoAtivo())
                {

                    if (deleteInsert(ls_nome_maquina_local))
                    {
                        lb_retorno = true;
                    }
                }
            }
            return lb_retorno;
        }

        /// <summary>
        /// Makes the same decision as verificaConcorrencia but writes nothing. It returns through
        /// asNomeMaquinaBanco the name found in the table, which is empty when the table is empty
        /// or the query failed. An empty table also passes, because verificaServicoAtivo returns
        /// false for it.
        /// </summary>
        public bool permiteIniciarServico(ref string asNomeMaquinaBanco)
        {
            bool lb_retorno = false;
            string ls_nome_maquina_local = "";
            string ls_nome_maquina_banco = "";

            ls_nome_maquina_local = ControleEventLog.of_nome_maquina();

            if (verificaMesmaMaquina(ls_nome_maquina_local, ref ls_nome_maquina_banco))
            {
                lb_retorno = true;
            }
            else
            {
                if (!verificaServicoAtivo())
                {
                    lb_retorno = true;
                }
            }
            asNomeMaquinaBanco = ls_nome_maquina_banco;
            return lb_retorno;
        }
        
        /// <summary>
        /// Metodo que verifica se o nome da maquina existente no banco é igual ou diferente do nome da maquina local
        /// </summary>
        /// <param name="as_nome_maquina">nome da maquina</param>
        /// <returns>true ou false</returns>
        public bool verificaMesmaMaquina(String as_nome_maquina)
        {
            string auxiliar = "";
            return verificaMesmaMaquina(as_nome_maquina, ref auxiliar);
        }
        
        /// <summary>
        /// Metodo que verifica se o nome da maquina existente no banco é igual ou diferente do nome da maquina local
        /// </summary>
        /// <param name="as_nome_maquina">nome da maquina</param>
        /// <returns>true ou false</returns>
        public bool verificaMesmaMaquina(String as_nome_maquina, ref String asNomeMaquinaBanco)
        {
            
            // Only the first row is compared, using an exact, case-sensitive string match. Query
            // errors, and a null as_nome_maquina, land in the catch and give false with an empty
            // name.
            String lsNomeMaquina = "";
            String ls_sql = "";
            Boolean lb_retorno = false;
            ls_sql = "SELECT NOME_MAQUINA FROM BETHADBA.GEATENDIMENTO_STATUS_SERVICO";
            try
            {
                using (DataTable ldtConsultaRelatorio = iConexao.getDadosSelect(ls_sql, "NomeMaquinaConcorrencia"))
                {
                    if (ldtConsultaRelatorio.Rows.Count > 0)
                    {
                        lsNomeMaquina = ldtConsultaRelatorio.Rows[0]["NOME_MAQUINA"].ToString();
                        if (as_nome_maquina.Equals(lsNomeMaquina))
                        {
                            lb_retorno = true;
                        }
                    }
                    else
                    {
                        lb_retorno = false;
                    }
                }
            }
            catch { lb_retorno = false; }

            asNomeMaquinaBanco = lsNomeMaquina;
            return lb_retorno;
        }

        /// <summary>
        /// Metodo que verifica se existe um serviço desconectado a 5 minutos sem atualizar o status_servico
        /// </summary>
        /// <returns>true ou false</returns>
        public Boolean verificaServicoAtivo()
        {
            // The server computes SERVICO in a single query. It is '0' when the heartbeat is 5 or
            // more minutes old. Otherwise, when nothing is pending, it is '0' only if both
            // internet statuses differ from 1; when something is pending it is '1'. Example:
            // heartbeat 2 minutes old, pending 0, atendimento 0, integra 1 gives '1', so the
            // service counts as active.
            String ls_sql;
            String ls_servico;
            Boolean lb_retorno = true;
            
            ls_sql = "SELECT NOME_MAQUINA, STATUS_INTERNET_ATENDIMENTO, STATUS_INTERNET_INTEGRA, " +
                     "CONVERT(INTEGER, IF(Datediff(minute, STATUS_SERVICO, CURRENT TIMESTAMP) >= 5) THEN " +
                     "     '0' " +
                     "ELSE " +
                     "  IF (PENDENTE_ATENDIMENTO = 0) THEN " +
                     "     IF ( (STATUS_INTERNET_ATENDIMENTO <> 1 ) and (STATUS_INTERNET_INTEGRA <> 1)) THEN " +
                     "        '0' " +
                     "    ELSE " +
                     "        '1' " +
                     "    ENDIF " +
                     "     ELSE " +
                     "     '1' " +
                     "  ENDIF " +
                     "ENDIF )  AS SERVICO " +
                     "FROM BETHADBA.GEATENDIMENTO_STATUS_SERVICO ";
            DataTable ldtConsultaRelatorio;
            // The query runs outside the try, so database errors propagate to the caller instead
            // of producing a result.
            ldtConsultaRelatorio = iConexao.getDadosSelect(ls_sql, "TempoConcorrencia");

            try
            {
                if (ldtConsultaRelatorio.Rows.Count > 0)
                {
                    ls_servico = ldtConsultaRelatorio.Rows[0]["SERVICO"].ToString();

                    lb_retorno = ls_servico.Equals("1");
                }
                else
                {
                    // An empty table means no service is registered, which callers treat as
                    // permission to take over.
                    lb_retorno = false;
                }
            }
            finally
            {
                if (ldtConsultaRelatorio != null)
                {
                    ldtConsultaRelatorio.Dispose();
                }
            }
            return lb_retorno;
        }

        #endregion Methods

        #region Nested Types

        /// <summary>
        /// In-memory copy of the status row. The int flags are written as 1 or 0 by the default
        /// inserts.
        /// </summary>
        public class DadosStatusServico
        {
            #region Constructors

            public DadosStatusServico()
            {
            }

            #endregion Constructors

            #region Properties

            public int StatusConectado { get; set; }

            public int StatusInternetAtendimento { get; set; }

            public int StatusInternetIntegra { get; set; }

            public int StatusLoginAtendimento { get; set; }

            public int StatusLoginIntegra { get; set; }

            public string NomeMaquina { get; set; }

            public string StatusServico { get; set; }

            public int PendenteAtendimento { get; set; }

            public int StatusLoginAtendimentoDALegado { get; set; }

            #endregion Properties
        }

        #endregion Nested Types
    }

    /// <summary>
    /// Static, so every caller in the process shares these flags and messages; nothing in this
    /// class resets them.
    /// </summary>
    public static class ControleErro
    {
        public static Boolean ibOcorreuErroInternet
        {
            get;
            set;
        }

        public static Boolean ibOcorreuErroLogin
        {
            get;
            set;
        }

        public static Boolean ibOcorreuErroLoginIntegra
        {
            get;
            set;
        }

        public static Boolean ibOcorreuErroPing
        {
            get;
            set;
        }

        public static Boolean ibOcorreuErroVersao
        {
            get;
            set;
        }

        public static Boolean ibOcorreuErroLoginSwift
        {
            get;
            set;
        }

        public static string isErroLogin { get; set; }
        public static string isErroLoginIntegra { get; set; }
    }

    /// <summary>
    /// Logs to the Windows event log under source NomeServico in the log NomePastaLog. When
    /// ibDataCenter is set, it also appends lines to a text file named after NomeConexao.
    /// </summary>
    public static class ControleEventLog
    {
        #region Constants

        /// <summary>
        /// Static initializers run in textual order, so Evento is created with these names.
        /// Changing NomePastaLog later does not move Evento to another log, though source creation
        /// uses the new value.
        /// </summary>
        public static string NomePastaLog = "Dominio Sistemas - Now Part of CyvaVio";
        public static string NomeServico = "TorreTroLog";
        public static string NomeConexao = "";
        /// <summary>
        /// When empty, the log file goes to the current directory. A non-empty value is used as-is,
        /// so it must end with a path separator.
        /// </summary>
        public static string CaminhoLog = "";

        #endregion Constants

        #region Fields
        /// <summary>
        /// Log kinds for of_incluir_logFisicoErro. Kind 0 means nothing is written.
        /// </summary>
        public const Int64 DATACENTER_NAOGRAVARLOG = 0;
        public const Int64 DATACENTER_KEEPALIVE = 1;
        public const Int64 DATACENTERERRO_REGRANEGOCIO = 2;
        public const Int64 DATACENTERERRO_SISTEMA = 3;

        /// <summary>
        /// Holds the last non-keepalive message written to the file, so consecutive repeats are
        /// dropped; of_incluir_log also compares against it.
        /// </summary>
        public static string isUltimoErroRegistrado = "";

        public static string isUltimoLogUnico = "";

        public static Boolean ibDataCenter = false;

        /// <summary>
        /// Event log text longer than this many characters is cut to this length before writing.
        /// </summary>
        private const int MAXIMO_CARACTERES_LOG_EVENTO_WINDOWS = 32766;

        private static System.Diagnostics.EventLog Evento = new System.Diagnostics.EventLog(NomePastaLog);

        private static System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();

        #endregion Fields

        #region Methods

        /// <summary>
        /// Returns Environment.MachineName in every case; the data-center branch does not change
        /// the result.
        /// </summary>
        public static string of_nome_maquina()
        {
            String ls_nome_maquina_local = "";
            ls_nome_maquina_local = System.Environment.MachineName;

            if (ibDataCenter)
            {
                System.Diagnostics.Process CurrentProcess = System.Diagnostics.Process.GetCurrentProcess();
                string sProcessId = CurrentProcess.Id.ToString();
            }
            return ls_nome_maquina_local;
        }

        /// <summary>
        /// If the existence check throws, it tries to create the source anyway, and an exception
        /// from that creation propagates. The source is then bound to Evento before any write.
        /// </summary>
        private static void of_verificar_source()
        {
            try
            {
                if (!System.Diagnostics.EventLog.SourceExists(NomeServico))
                {
                    System.Diagnostics.EventLog.CreateEventSource(NomeServico, NomePastaLog);
                }
            }
            catch { 
                System.Diagnostics.EventLog.CreateEventSource(NomeServico, NomePastaLog);
            }

            Evento.Source = NomeServico;
        }

        /// <summary>
        /// Writes only in data-center mode and only for a non-zero kind. Business errors are
        /// prefixed "ERN - " and carry the thread name in braces, system errors carry the process
        /// id, and keepalives get "KEEPALIVE". An unrecognized kind is written with no prefix.
        /// </summary>
        public static void of_incluir_logFisicoErro(String asText, Int64 alTipoLog = DATACENTERERRO_REGRANEGOCIO,string asNomeThread="")
        {
            string sPrefixoLogs = "";
            String lsMsgThread = "";
            if (ibDataCenter && (alTipoLog != DATACENTER_NAOGRAVARLOG))
            {

                
                switch (alTipoLog)
                {
                    case DATACENTER_KEEPALIVE:
                        {

                            sPrefixoLogs = "KEEPALIVE";
                            break;
                        };
                    case DATACENTERERRO_REGRANEGOCIO:
                        {
                            sPrefixoLogs = "ERN - ";
                            lsMsgThread = "{" + asNomeThread + "} ";
                            break;
                        };
                    case DATACENTERERRO_SISTEMA:
                        {
                            System.Diagnostics.Process CurrentProcess = System.Diagnostics.Process.GetCurrentProcess();
                            string sProcessId = Convert.ToString(CurrentProcess.Id);
                            sPrefixoLogs = "ERSYS - PID " + sProcessId + " - ";
                            break;
                        };
                }

                //Se uma mesma operacao retornar dois codigos, grava somente o primeiro...


                if (alTipoLog != DATACENTER_KEEPALIVE)
                {
                    if(asText != isUltimoErroRegistrado)
                    {
                        isUltimoErroRegistrado = asText;
                    }
                    else
                    {
                        return;
                    }
                }

                try
                {
                    string sNomeArquivo;
                    string sLogText;
                    string sCaminhoPasta;

                    // The name always ends in ".log", so the check below always passes, and an
                    // empty NomeConexao produces a file called ".log".
                    sNomeArquivo = NomeConexao.ToUpper() + ".log";
                    sLogText = Convert.ToString(System.DateTime.Now) + " - " + sPrefixoLogs + lsMsgThread + asText;

                    sCaminhoPasta = Environment.CurrentDirectory + @"\";

                    if (CaminhoLog != "")
                    {
                        sCaminhoPasta = CaminhoLog;
                    }

                    if (sNomeArquivo != "")
                    {
                        if (!Directory.Exists(sCaminhoPasta))
                        {
                            Directory.CreateDirectory(sCaminhoPasta);
                        }
                        File.AppendAllText(sCaminhoPasta + sNomeArquivo, (sLogText + Environment.NewLine));
                    }
                }
                catch{}
            }
        }

        /// <summary>
        /// Appends to the same file as of_incluir_logFisicoErro, with the thread label instead of a
        /// kind prefix and with no duplicate filtering. It has no try/catch, so file errors reach
        /// the caller.
        /// </summary>
        public static void incluirLogTextoDW(string astext, string asThread)
        {
            if (ibDataCenter)
            {
                String ls_nome_arquivo;
                ls_nome_arquivo = NomeConexao.ToUpper() + ".log";

                string sLogText;
                sLogText = Convert.ToString(System.DateTime.Now) + " - " + asThread + ": " + astext;

                string sCaminhoPasta;

                sCaminhoPasta = Environment.CurrentDirectory + @"\";

                if (CaminhoLog != "")
                {
                    sCaminhoPasta = CaminhoLog;
                }
                if (ls_nome_arquivo != "")
                {
                    if (!Directory.Exists(sCaminhoPasta))
                    {
                        Directory.CreateDirectory(sCaminhoPasta);
                    }
                    File.AppendAllText(sCaminhoPasta + ls_nome_arquivo, (sLogText + Environment.NewLine));
                }
            }
        }

        /// <summary>
        /// Maps "Erro", "Aviso", "Failha" and "Sucesso", spelled exactly as in the switch, to event
        /// types; any other value logs as Information. The text is mirrored to the file first,
        /// which happens only in data-center mode, and is then prefixed with the connection name
        /// and truncated.
        /// </summary>
        public static void of_incluir_log(string asText, String asTipo = "")
        {
            try
            {
                String ls_nome_conexao = "";
                System.Diagnostics.EventLogEntryType li_tipo_log = System.Diagnostics.EventLogEntryType.Information;
                of_verificar_source();

                switch (asTipo)
                {
                    case "Erro": li_tipo_log = System.Diagnostics.EventLogEntryType.Error;
                        break;
                    case "Aviso": li_tipo_log = System.Diagnostics.EventLogEntryType.Warning;
                        break;
                    case "Failha": li_tipo_log = System.Diagnostics.EventLogEntryType.FailureAudit;
                        break;
                    case "Sucesso": li_tipo_log = System.Diagnostics.EventLogEntryType.SuccessAudit;
                        break;
                }

                incluirLogTextoDW(asText, "Comunicação");

                of_verificar_source();
                Evento.Source = ControleEventLog.NomeServico;
                if (ControleEventLog.NomeConexao != "")
                {
                    ls_nome_conexao = ControleEventLog.NomeConexao + " - ";
                }
                string sLogEvento = ls_nome_conexao + asText;

                if (sLogEvento.Length > MAXIMO_CARACTERES_LOG_EVENTO_WINDOWS)
                {
                    sLogEvento = sLogEvento.Substring(0, MAXIMO_CARACTERES_LOG_EVENTO_WINDOWS);
                }

                // In data-center mode, the event entry is skipped when the text equals the last
                // message recorded by of_incluir_logFisicoErro. Outside data-center mode, every
                // message is written.
                if (ibDataCenter && (isUltimoErroRegistrado != asText))
                {
                    Evento.WriteEntry(sLogEvento, li_tipo_log);
                }
                else if(!ibDataCenter)
                {
                    Evento.WriteEntry(sLogEvento, li_tipo_log);
                }

            }
            catch (Exception e1)
            {
                // The fallback write is not guarded, so an exception here escapes to the caller.
                Evento.WriteEntry("Erro ao gravar log do evento" + e1.Message, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Writes nothing. It returns true only when the text differs from the previous call's
        /// text, and remembers the new text. Example: "A", "A", "B" returns true, false, true.
        /// </summary>
        public static Boolean of_incluir_log_unico(string asText)
        {
            Boolean lsRetorno = false;

            if(isUltimoLogUnico != asText)
            {
                isUltimoLogUnico = asText;
                lsRetorno = true;
            }
            return lsRetorno;
        }

        #endregion Methods
    }
}
