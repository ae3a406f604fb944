using System;
using System.Data;
using System.Text;
using atendimento;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// Queries and records of the office database that the workers share: the service's
    /// counterpart of the window's InteracaoBanco (058), with the same SQL over the service's
    /// connection (warnings of an action, the database clock, the Onvio company code, the
    /// migration state), plus the mode switches the manager reads and the integration key kept per
    /// action. The action the warnings are written for is 꼨꽒.
    /// </summary>
    public class 꽶
    {
        private MultiConexaoSybase conexao;

        /// <summary>The action a warning is written for.</summary>
        public 꽉 꼨꽒;

        public 꽶()
        {
        }

        public 꽶(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void 꽀(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        /// <summary>
        /// Single-thread mode: each group's worker takes its turn (the window's mono-user mode),
        /// which is the data-center mode of the connection.
        /// </summary>
        public bool 꽒()
        {
            return this.conexao != null && this.conexao.IsDataCenter;
        }

        /// <summary>
        /// Whether the database may be read now: no update user connected, no audit running
        /// (InteracaoBanco.isPermiteConsultarBanco without its version check, which the service
        /// makes at start).
        /// </summary>
        public bool 꾈()
        {
            return !this.conexao.VerificaUsuarioConectado("_userupdate") && !this.AuditoriaProcessando();
        }

        /// <summary>Whether the office is migrating to Onvio with its data.</summary>
        public bool 꾅()
        {
            return this.Valor("SELECT DSDBA.FG_IS_ATENDIMENTO_EM_MIGRACAO_COM_DADOS() FROM DSDBA.DUMMY") == "1";
        }

        /// <summary>Whether the office is served through Onvio.</summary>
        public bool 꽇()
        {
            return this.Valor("SELECT DSDBA.FG_IS_ATENDIMENTO_ONVIO() FROM DSDBA.DUMMY") == "1";
        }

        /// <summary>The number of this connection in the database.</summary>
        public int 꾉()
        {
            return Convert.ToInt32(this.Valor("SELECT DSDBA.C_CONNECTION_PROPERTY('Number') FROM DSDBA.DUMMY"));
        }

        /// <summary>The Onvio company code of a company's GUID; 0 when it has none.</summary>
        public int 꽀(Guid empresa)
        {
            try
            {
                ODBCManager comando = new ODBCManager { CommandModel = "SELECT DSDBA.FG_GET_CODI_SEQ_ONVIO_EMPRESA(?) FROM DSDBA.DUMMY", TableName = "EMPRESA" };
                comando.AddArgumentsValue("GUID", empresa.ToString());
                using (DataTable tabela = this.conexao.GetDataTable(comando, false))
                {
                    return tabela.Rows.Count > 0 ? Convert.ToInt32(tabela.Rows[0][0]) : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>The database's clock, plus the given seconds.</summary>
        public DateTime 꽀(int segundos)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT CURRENT TIMESTAMP FROM DSDBA.DUMMY", TableName = "DATA_HORA" };
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                return Convert.ToDateTime(tabela.Rows[0][0]).AddSeconds(segundos);
            }
        }

        /// <summary>
        /// Writes a warning of the action 꼨꽒 for a destination (InteracaoBanco.insereAviso): an
        /// error, a document-publication warning or a plain one, in the destination's warnings
        /// table.
        /// </summary>
        public void 꽀(DestinationType destino, WarningType aviso, bool erro, string mensagem, bool avisoPublicacao)
        {
            WarningType tipo;
            if (erro)
            {
                tipo = WarningType.GeneratedFromError;
            }
            else if (avisoPublicacao)
            {
                // A document-publication warning keeps no message; a resend request waits for the
                // information, any other is an information sent.
                tipo = aviso == WarningType.ResendInformation ? WarningType.AwaitingInformation : WarningType.InformationSend;
                mensagem = string.Empty;
            }
            else
            {
                tipo = aviso;
            }
            this.GravarAviso(destino, tipo, mensagem);
        }

        /// <summary>
        /// Writes a warning for one record (its identifier) of an action (its code), with the
        /// action's table.
        /// </summary>
        public void 꽀(long codigoAcao, string identificador, WarningType aviso, string mensagem)
        {
            this.GravarAviso(DestinationType.AtendimentoOnvio, aviso, (mensagem ?? string.Empty) + " [" + codigoAcao + " " + identificador + "]");
        }

        /// <summary>Removes the proxy warnings (InteracaoBanco.removerAvisoProxy).</summary>
        public void 꼨()
        {
            ODBCManager comando = new ODBCManager { CommandModel = "DELETE FROM BETHADBA." + Selects.getNomeTabelaAvisos(DestinationType.AtendimentoOnvio) + " WHERE TIPO_AVISO = ?" };
            comando.AddArgumentsValue("TIPO_AVISO", (int)WarningType.ProxyError);
            this.conexao.ExecuteCommand(comando);
        }

        /// <summary>The integration key (its address) kept for a company; empty when none is kept.</summary>
        public string 꼻(long codigoEmpresa)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "SELECT URL FROM BETHADBA.GEATENDIMENTO_CHAVE_INTEGRACAO WHERE CODI_EMP = ?", TableName = "CHAVE" };
            comando.AddArgumentsValue("CODI_EMP", codigoEmpresa);
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 ? Convert.ToString(tabela.Rows[0][0]) : string.Empty;
            }
        }

        /// <summary>
        /// Keeps the integration key of a company (one per company), with its name and kind; true
        /// when written.
        /// </summary>
        public bool 꽀(long codigoEmpresa, string url, string nome, atendimento.Models.TabelaToken.TypeTable tipo)
        {
            try
            {
                ODBCManager apagar = new ODBCManager { CommandModel = "DELETE FROM BETHADBA.GEATENDIMENTO_CHAVE_INTEGRACAO WHERE CODI_EMP = ?" };
                apagar.AddArgumentsValue("CODI_EMP", codigoEmpresa);
                this.conexao.ExecuteCommand(apagar);

                ODBCManager gravar = new ODBCManager { CommandModel = "INSERT INTO BETHADBA.GEATENDIMENTO_CHAVE_INTEGRACAO (CODI_EMP, TIPO, NOME, URL) VALUES (?, ?, ?, ?)" };
                gravar.AddArgumentsValue("CODI_EMP", codigoEmpresa);
                gravar.AddArgumentsValue("TIPO", (int)tipo);
                gravar.AddArgumentsValue("NOME", nome ?? string.Empty);
                gravar.AddArgumentsValue("URL", url ?? string.Empty);
                return this.conexao.ExecuteCommand(gravar) > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the company uses the client portal (the Domínio Web module); false when the office
        /// is not served through Onvio (InteracaoBanco.isEmpresaUsaPortalDoCliente).
        /// </summary>
        public bool 꽀(long codigoEmpresa)
        {
            if (!this.꽇())
            {
                return false;
            }
            ODBCManager comando = new ODBCManager
            {
                CommandModel = "SELECT 1 FROM BETHADBA.GEEMPRESAS_MODULOWEB AS GEEMPRESAS_MODULOWEB WHERE GEEMPRESAS_MODULOWEB.USA_DOMINIO_WEB = 1 AND GEEMPRESAS_MODULOWEB.CODI_EMP = ?",
                TableName = "isEmpresaUsaModuloWeb"
            };
            comando.AddArgumentsValue("CODI_EMP", codigoEmpresa);
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Records the company of the action as one whose Onvio registration error is ignored: one
        /// row per accounting GUID, overwritten with the latest action, company and message
        /// (InteracaoBanco.registraEmpresaOnvioErroIgnorado). False, with the error in the action's
        /// log, when it cannot be written.
        /// </summary>
        public bool 꽀(global::꽷.꽷꽁 acaoOnvio)
        {
            꽉 acao = acaoOnvio;
            string guid = acaoOnvio.꼻().ToString();
            try
            {
                ODBCManager existe = new ODBCManager
                {
                    CommandModel = "SELECT CODIGO FROM BETHADBA.GEATENDIMENTO_ONVIO_EMPRESAS_IGNORADAS WHERE GUID_CONTABIL = ?",
                    TableName = "EMPRESAS_IGNORADAS"
                };
                existe.AddArgumentsValue("GUID_CONTABIL", guid);
                bool jaExiste;
                using (DataTable tabela = this.conexao.GetDataTable(existe, false))
                {
                    jaExiste = tabela.Rows.Count > 0;
                }

                ODBCManager gravar = new ODBCManager
                {
                    CommandModel = jaExiste
                        ? "UPDATE BETHADBA.GEATENDIMENTO_ONVIO_EMPRESAS_IGNORADAS SET CODIGO_ACAO = ?, CODI_EMP = ?, MENSAGEM = ?, VERSAO_AGENTE = ? WHERE GUID_CONTABIL = ?"
                        : "INSERT INTO BETHADBA.GEATENDIMENTO_ONVIO_EMPRESAS_IGNORADAS (CODIGO_ACAO, CODI_EMP, MENSAGEM, VERSAO_AGENTE, GUID_CONTABIL) VALUES (?, ?, ?, ?, ?)"
                };
                gravar.AddArgumentsValue("CODIGO_ACAO", acao.꼻());
                gravar.AddArgumentsValue("CODI_EMP", acao.꽋());
                gravar.AddArgumentsValue("MENSAGEM", acao.꽫() ?? string.Empty);
                // The agent's version the window writes in this column.
                gravar.AddArgumentsValue("VERSAO_AGENTE", "9.21");
                gravar.AddArgumentsValue("GUID_CONTABIL", guid);
                this.conexao.ExecuteCommand(gravar);
                return true;
            }
            catch (Exception ex)
            {
                if (acao.꾅() != null)
                {
                    acao.꾅().꽄("Erro ao registrar a empresa ignorada com erro:" + ex.Message + " - " + ex.StackTrace);
                }
                return false;
            }
        }

        /// <summary>
        /// One row of the destination's warnings table for the action (its group, table, code,
        /// clause and company), shown to the user (MOSTRAR_AVISO 1), as insereAviso writes it.
        /// </summary>
        private void GravarAviso(DestinationType destino, WarningType tipo, string mensagem)
        {
            꽉 acao = this.꼨꽒;
            꼸 tabela = acao != null ? acao.꾅() : null;
            StringBuilder sql = new StringBuilder();
            sql.Append("INSERT INTO BETHADBA." + Selects.getNomeTabelaAvisos(destino));
            sql.Append(" (CODIGO_GRUPO, CODIGO_TABELA, CODIGO_ACAO, CLAUSULA_AVISO, TIPO_AVISO, CODI_EMP, DATA_LOG, MOSTRAR_AVISO, MENSAGEM_ERRO)");
            sql.Append(" VALUES (?, ?, ?, ?, ?, ?, CURRENT TIMESTAMP, 1, ?)");
            ODBCManager comando = new ODBCManager { CommandModel = sql.ToString() };
            comando.AddArgumentsValue("CODIGO_GRUPO", tabela != null ? (int)tabela.꾈() : 0);
            comando.AddArgumentsValue("CODIGO_TABELA", tabela != null ? (int)tabela.꼨() : 0);
            // An action code of 0 is written as NULL, as the window does.
            comando.AddArgumentsValue("CODIGO_ACAO", acao != null && acao.꼻() != 0 ? (object)acao.꼻() : DBNull.Value);
            comando.AddArgumentsValue("CLAUSULA_AVISO", acao != null ? acao.꽄() ?? string.Empty : string.Empty);
            comando.AddArgumentsValue("TIPO_AVISO", (int)tipo);
            comando.AddArgumentsValue("CODI_EMP", acao != null ? acao.꽋() : 0L);
            comando.AddArgumentsValue("MENSAGEM_ERRO", mensagem ?? string.Empty);
            this.conexao.ExecuteCommand(comando);
        }

        private bool AuditoriaProcessando()
        {
            try
            {
                string situacao = this.Valor("SELECT SITUACAO FROM BETHADBA.AUSITUACAO_INICIALIZACAO");
                return situacao == "1";
            }
            catch (Exception)
            {
                return true;
            }
        }

        private string Valor(string sql)
        {
            ODBCManager comando = new ODBCManager { CommandModel = sql, TableName = "VALOR" };
            using (DataTable tabela = this.conexao.GetDataTable(comando, false))
            {
                return tabela.Rows.Count > 0 ? Convert.ToString(tabela.Rows[0][0]) : string.Empty;
            }
        }
    }
}
