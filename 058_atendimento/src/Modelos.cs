/*
 * Provides the database helpers, the HTTP request wrapper and the result types that the rest of
 * the agent uses. InteracaoBanco runs SQL through a shared multi-connection object: it writes
 * warning rows and chatbot error rows, answers yes/no questions about the environment and the
 * database, and upserts ignored-company records. RequisicaoRESTFul does not call the network
 * itself. It builds a URL and a header string, passes them to native exports, and then reads the
 * returned JSON envelope into a RequisicaoRESTFulResposta. When a call fails, isErroTLS1_2 checks
 * the local machine and may replace the error with a TLSException that carries an explanatory
 * message.
 */
using atendimento.Solbenor.Exceptions;
using Newtonsoft.Json;
using Platform;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace atendimento
{
    /// <summary>
    /// Every query goes through iConexao, so the parameterless constructor is usable only if the
    /// property is assigned before any method runs. SQL is built by concatenation; text values have
    /// single quotes doubled, and numeric or GUID values are inserted as they are.
    /// </summary>
    public class InteracaoBanco
    {
        
        #region atributos públicos
        /// <summary>
        /// Must be set before insereAviso is called, because it supplies the group, table, action,
        /// company and identifier that go into the inserted row.
        /// </summary>
        public DadosAcao iDadosAcao;
        #endregion

        #region Propriedades
        /// <summary>
        /// Static, so one cached answer is shared by every InteracaoBanco instance in the process.
        /// It starts as false and is set by isAtendimentoOnvio.
        /// </summary>
        private static Boolean ibAtendimentoOnvio { get; set; }
        private static Boolean ibAtendimentoOnvioUsuarioGerente { get; set; }
        /// <summary>
        /// Each method uses this connection for its queries. Nothing here opens, closes or disposes
        /// it.
        /// </summary>
        public ConexoesDBODBC.MultiConexaoSybase iConexao { get; set; }
        #endregion

        #region Construtores
        public InteracaoBanco() { }
        public InteracaoBanco(ConexoesDBODBC.MultiConexaoSybase aConexao)
        {
            iConexao = aConexao;
        }
        #endregion

        #region Métodos Públicos
        /// <summary>
        /// Deletes every row with TIPO_AVISO = 6 from the fixed warnings table. It does not filter
        /// by company or action.
        /// </summary>
        public void removerAvisoProxy()
        {
            string lsSql = "DELETE FROM BETHADBA.GEATENDIMENTOACOES_ONVIO_AVISOS WHERE TIPO_AVISO = 6";
            iConexao.executaSQL(lsSql);
        }

        /// <summary>
        /// Builds and runs a single INSERT into the warnings table that Selects.getNomeTabelaAvisos
        /// picks for the destination. The identifier column, the warning type and the message all
        /// depend on the flags, and ab_erro is checked before ab_aviso_publicacao_documents.
        /// </summary>
        public void insereAviso(Enums.DestinationType aiTipoDestino, Enums.WarningType ai_retorno_site = Enums.WarningType.None, Boolean ab_erro = false, String as_mensagem = "", Boolean ab_aviso_publicacao_documents = true)
        {
            Enums.WarningType li_tipo;

            StringBuilder lsbSql = new StringBuilder();

            String lsTabela = Selects.getNomeTabelaAvisos(aiTipoDestino);
            String lsNomeCampoIdentificador;
            String lsValorIdentificador;
            // For these two destinations iDadosAcao is cast to AtendimentoOnvio.DadosAcaoOnvio, so
            // it must really be that subtype; if it is not, the cast throws InvalidCastException
            // before any SQL runs.
            if (aiTipoDestino == Enums.DestinationType.AtendimentoOnvio ||
                aiTipoDestino == Enums.DestinationType.OnvioViaOperations)
            {
                lsNomeCampoIdentificador = "GUID_CONTABIL";
                lsValorIdentificador = ((AtendimentoOnvio.DadosAcaoOnvio)iDadosAcao).iGuidContabil.ToString();
            }
            else
            {
                lsNomeCampoIdentificador = "CLAUSULA_AVISO";
                lsValorIdentificador = iDadosAcao.isClausula;
            }

            // Example: with ab_erro false, the default ab_aviso_publicacao_documents true and
            // ai_retorno_site = ResendInformation, the type becomes AwaitingInformation and the
            // message is cleared. Any other ai_retorno_site in that branch gives InformationSend.
            // Only when both flags are false is ai_retorno_site stored unchanged and the caller's
            // message kept.
            if (ab_erro)
            {
                li_tipo = Enums.WarningType.GeneratedFromError;
            }
            else if (ab_aviso_publicacao_documents)
            {
                li_tipo = ai_retorno_site == Enums.WarningType.ResendInformation ? Enums.WarningType.AwaitingInformation : Enums.WarningType.InformationSend;
                as_mensagem = "";
            }
            else
            {
                li_tipo = ai_retorno_site;
            }

            String lsGCodiAcao = "";

            // An action code of 0 is written as the SQL literal NULL instead of 0. Any other value
            // goes in as its decimal text.
            if (iDadosAcao.ilCodigoAcao == 0)
            {
                lsGCodiAcao = "NULL";
            }
            else
            {
                lsGCodiAcao = iDadosAcao.ilCodigoAcao.ToString();
            }


            lsbSql.Append("INSERT INTO BETHADBA." + lsTabela + " (CODIGO_GRUPO, CODIGO_TABELA, CODIGO_ACAO, " + lsNomeCampoIdentificador + ", TIPO_AVISO, CODI_EMP, DATA_LOG, MOSTRAR_AVISO, MENSAGEM_ERRO) VALUES (");
            lsbSql.Append((int)iDadosAcao.iDadosTabela.iExecutionGroup + ",");
            lsbSql.Append((int)iDadosAcao.iDadosTabela.iTransferTables + ",");
            lsbSql.Append( lsGCodiAcao + ",");
            // A null identifier becomes an empty string, and each single quote is doubled so the
            // literal stays closed; for example a'b is written as 'a''b'.
            lsbSql.Append("'" + (lsValorIdentificador ?? "").Replace("'", "''") + "',");
            lsbSql.Append((int)li_tipo + ",");
            lsbSql.Append(iDadosAcao.ilCodigoEmpresa + ",");
            lsbSql.Append("CURRENT TIMESTAMP,");
            // Convert.ToInt32(true) is 1, so every row inserted here has MOSTRAR_AVISO = 1.
            lsbSql.Append(Convert.ToInt32(true).ToString() + ",");
            lsbSql.Append("'" + (as_mensagem ?? "").Replace("'", "''") + "')");

            iConexao.executaSQL(lsbSql.ToString());
        }

        /// <summary>
        /// Reads the contract JSON from the JSON_CONTRATO column of the row and takes the process
        /// code from it. It then updates the action's status and records a fixed duplicate-document
        /// message in the error table. Invalid JSON or a missing column throws before any SQL runs.
        /// </summary>
        public void insereAvisoChatbot(DataRow aDataRow, Int64 alSituacao, Int64 alDependeEscritorio)
        {
            String lsJson;
            Boolean lbExisteErro;

            //Formata o comando SQL
            StringBuilder lsbSql = new StringBuilder();
            StringBuilder lsbSqlErro = new StringBuilder();

            lsJson = aDataRow["JSON_CONTRATO"].ToString();
            AtendimentoOnvio.Publicacao.Util.ContratoPublicacao<Chatbot.DocumentoPublicar> foContrato = JsonConvert.DeserializeObject<AtendimentoOnvio.Publicacao.Util.ContratoPublicacao<Chatbot.DocumentoPublicar>>(lsJson);

            // The process code is used as a bare numeric literal in the WHERE clause, so it must
            // be numeric for the statement to be valid.
            lsbSql.Append("UPDATE BETHADBA.GECHATBOT_ACOES SET SITUACAO = " + alSituacao + ", DEPENDE_ESCRITORIO = " + alDependeEscritorio + " WHERE CODIGO = " + foContrato.contrato.codigoProcesso);
            iConexao.executaSQL(lsbSql.ToString());

            // Counting first decides between UPDATE and INSERT, so each process code keeps at most
            // one error row from this method. A repeated call refreshes DATA_HORA and the message
            // rather than adding another row.
            using (DataTable ltExisteErroGravado = iConexao.getDadosSelect("SELECT COUNT() AS TOTAL FROM BETHADBA.GECHATBOT_ACOES_ERRO WHERE CODIGO = " + foContrato.contrato.codigoProcesso, "existeErro"))
            {
                lbExisteErro = Convert.ToInt64(ltExisteErroGravado.Rows[0]["total"]) > 0;

                if (lbExisteErro)
                {
                    lsbSqlErro.Append("UPDATE BETHADBA.GECHATBOT_ACOES_ERRO SET DATA_HORA = CURRENT TIMESTAMP, MENSAGEM_MOTIVO = '" + "Já existe um documento com mesmo nome na mesma pasta que já foi lido. Para republicar, por favor exclua o documento e clique em 'Repetir'.".Replace("'", "''") + "' WHERE CODIGO = " + foContrato.contrato.codigoProcesso);
                }
                else
                {
                    lsbSqlErro.Append("INSERT INTO BETHADBA.GECHATBOT_ACOES_ERRO (CODIGO, DATA_HORA, MENSAGEM_MOTIVO) VALUES (" + foContrato.contrato.codigoProcesso + ", CURRENT TIMESTAMP, '" + "Já existe um documento com mesmo nome na mesma pasta que já foi lido. Para republicar, por favor exclua o documento e clique em 'Repetir'.".Replace("'", "''") + "')");
                }
                iConexao.executaSQL(lsbSqlErro.ToString());
            }
        }

        /// <summary>
        /// 1-Sim, 0-Não
        /// </summary>
        /// <returns></returns>
        public Boolean isAtendimentoOnvio()
        {
            // Only a true answer is effectively cached. When the database returns anything other
            // than 1, the flag stays false and every later call runs the query again.
            if (!ibAtendimentoOnvio)
            {
                using (DataTable lrConsultaAtendimento = iConexao.getDadosSelect("SELECT DSDBA.FG_IS_ATENDIMENTO_ONVIO() FROM DSDBA.DUMMY", "isAtendimentoOnvio"))
                {
                    ibAtendimentoOnvio = Convert.ToInt16(lrConsultaAtendimento.Rows[0][0]) == 1;
                }
            }

            return ibAtendimentoOnvio;
        }

        /// <summary>
        /// Uses the same cache pattern as isAtendimentoOnvio, with its own static flag. A false
        /// result is queried again on every call.
        /// </summary>
        public Boolean isAtendimentoOnvioUsuarioGerente()
        {
            if (!ibAtendimentoOnvioUsuarioGerente)
            {
                using (DataTable lrConsultaAtendimentoUsuarioGerente = iConexao.getDadosSelect("SELECT DSDBA.FG_IS_ATENDIMENTO_ONVIO(), DSDBA.FG_IS_USUARIO_GERENTE_CONFIGURADO_ONVIO() FROM DSDBA.DUMMY", "isAtendimentoOnvioUsuarioGerente"))
                {
                    // True when either database function returns 1, so a configured manager user
                    // alone is enough even if the first function returns something other than 1.
                    ibAtendimentoOnvioUsuarioGerente = (Convert.ToInt16(lrConsultaAtendimentoUsuarioGerente.Rows[0][0]) == 1 || Convert.ToInt16(lrConsultaAtendimentoUsuarioGerente.Rows[0][1]) == 1);
                }
            }

            return ibAtendimentoOnvioUsuarioGerente;
        }

        /// <summary>
        /// Returns 0 without querying when isAtendimentoOnvioUsuarioGerente is false. Otherwise it
        /// asks the database function for the sequence code of the given company GUID.
        /// </summary>
        public Int32 getCodiSeqOnvioEmpresa(Guid aGUIDEmpresa)
        {
            /* 
                Esta função deve ser chamada apenas em chamadas onde obrigatoriamente saiba que o processo é atendimento Onvio ou não.
                Para outros Atendimentos que não sejam Onvio isso gerará um erro (Esta tratado)
             */
            Int32 liIdentificadorOnvio = 0;
            if (isAtendimentoOnvioUsuarioGerente())
            {
                try
                {
                    // The GUID is formatted with Guid.ToString(), the default hyphenated form, and
                    // quoted directly into the function call.
                    using (DataTable lrConsultaIdentificadorOnvio = iConexao.getDadosSelect("SELECT DSDBA.FG_GET_CODI_SEQ_ONVIO_EMPRESA('" + aGUIDEmpresa.ToString() + "') FROM DSDBA.DUMMY", "getCodiSeqOnvioEmpresa"))
                    {
                        liIdentificadorOnvio = Convert.ToInt32(lrConsultaIdentificadorOnvio.Rows[0][0]);
                    }
                }
                catch
                {
                    // Any failure, such as an exception from the function or a value that does not
                    // convert, is reported as 0, the same value as the not-applicable case.
                    liIdentificadorOnvio = 0;
                }
            }

            return liIdentificadorOnvio;
        }

        /// <summary>
        /// 1-Sim, 0-Não
        /// </summary>
        /// <returns></returns>
        public Boolean isAtendimentoOnvioMigradoComDados()
        {
            Boolean lbRetorno;
            // The table is read only when isAtendimentoOnvio is true. The answer is true when at
            // least one office-data row has SITUACAO equal to the numeric value of
            // DadosEscritorio.Situacao.MigradoOnvioComDados.
            if (isAtendimentoOnvio())
            {
                String lsSQL = "SELECT 1 FROM BETHADBA.GEATENDIMENTO_DADOS_ESCRITORIO WHERE SITUACAO = " + Convert.ToInt16(DadosEscritorio.Situacao.MigradoOnvioComDados);
                using (DataTable lrMigracaoComDados = iConexao.getDadosSelect(lsSQL, "isAtendimentoOnvioMigradoComDados"))
                {
                    lbRetorno = lrMigracaoComDados.Rows.Count > 0;
                }
            }
            else
            {
                lbRetorno = false;
            }
            return lbRetorno;
        }

        /// <summary>
        /// Asks the connection whether the user _userupdate is connected. isPermiteConsultarBanco
        /// refuses database access while that is true.
        /// </summary>
        private Boolean isUserUpdateConectado()
        {
            Boolean lbUserUpdateConectado = iConexao.verificaUsuarioConectado("_userupdate");
            return lbUserUpdateConectado;
        }

        /// <summary>
        /// Reports whether an audit initialization is still running. It reads the first row of the
        /// status table, confirms that the recorded session is still alive, and resets the flag
        /// when the session is gone. A missing table or a SITUACAO other than 1 means not
        /// processing.
        /// </summary>
        public Boolean isAuditoriaProcessando()
        {
            String lsSql = "SELECT SITUACAO, USUARIO, CONNECTION_ID FROM BETHADBA.AUSITUACAO_INICIALIZACAO";
            Boolean lbProcessando = false;
            // Any exception from the table check or the reads is caught, and the method then
            // returns true, which makes isPermiteConsultarBanco return false.
            try
            {
                // The table is checked first so that databases without it return false instead of
                // failing the SELECT.
                if (isExisteTabela("AUSITUACAO_INICIALIZACAO"))
                {
                    using (DataTable ldtRetornoDBAusitutuacaoInicializacao = iConexao.getDadosSelect(lsSql, "Processamento da auditoria"))
                    {
                        if (ldtRetornoDBAusitutuacaoInicializacao.Rows.Count > 0)
                        {
                            // Only the first row is examined, and only the exact text 1 counts as
                            // active.
                            Boolean lbSituacao = ldtRetornoDBAusitutuacaoInicializacao.Rows[0]["SITUACAO"].ToString().Equals("1");
                            if (lbSituacao)
                            {
                                String lsUsuario = ldtRetornoDBAusitutuacaoInicializacao.Rows[0]["USUARIO"].ToString();
                                String lsConnectionId = ldtRetornoDBAusitutuacaoInicializacao.Rows[0]["CONNECTION_ID"].ToString();

                                // A CONNECTION_ID of -1 is treated as processing without looking
                                // up any connection. For any other value, processing is confirmed
                                // only if a live connection has that number and that user id.
                                if (!lsConnectionId.Trim().Equals("-1"))
                                {
                                    // Queries the server's connection list for a connection that
                                    // matches both the stored number and the stored user id. Any
                                    // match means the audit is still running.
                                    using (DataTable ldtRetornoIDConexao = iConexao.getDadosSelect("select Number as Number,connection_property('Userid', Number) as UserID from sa_conn_list() as conn where Number = " + lsConnectionId.Replace("'", "''") + " and UserID = '" + lsUsuario.Replace("'", "''") + "'", "sa_conn_list()"))
                                    {
                                        if (ldtRetornoIDConexao.Rows.Count > 0)
                                        {
                                            lbProcessando = true;
                                        }
                                        else
                                        {
                                            lbProcessando = false;
                                        }
                                    }
                                }
                                else
                                {
                                    lbProcessando = true;
                                }

                                // When the flagged session no longer exists, SITUACAO is reset to
                                // 0 so that later calls do not look up the connection again. A
                                // failed UPDATE is ignored and the result stays false.
                                if (!lbProcessando)
                                {
                                    try
                                    {
                                        iConexao.executaSQL("UPDATE BETHADBA.AUSITUACAO_INICIALIZACAO SET SITUACAO = 0");
                                    }
                                    catch
                                    {
                                        //Atendimento sem permissão de update na tabela BETHADBA.AUSITUACAO_INICIALIZACAO
                                        lbProcessando = false;
                                    }
                                }
                            }
                        }
                        else
                        {
                            lbProcessando = false;
                        }
                    }
                }
            }
            catch
            {
                //Problema com o select, retornar como processado
                lbProcessando = true;
            }
            return lbProcessando;
        }

        /// <summary>
        /// Returns true only when the database function returns the text 1. A null name becomes an
        /// empty string, and an empty result set gives false.
        /// </summary>
        public Boolean isExisteTabela(String asTabela)
        {
            String lsSql;
            Boolean lbExisteTabela = false;

            lsSql = "SELECT DSDBA.FG_EXISTETABELA('" + (asTabela ?? "").Replace("'", "''") + "') AS EXISTE_TABELA FROM DSDBA.DUMMY";
            using (DataTable ldtRetorno = iConexao.getDadosSelect(lsSql, "Existe tabela"))
            {
                if (ldtRetorno.Rows.Count > 0)
                {
                    lbExisteTabela = ldtRetorno.Rows[0]["EXISTE_TABELA"].ToString().Equals("1");
                }
            }

            return lbExisteTabela;
        }

        public Boolean isPermiteConsultarBanco()
        {
            Boolean lbPermite = false;

            // && short-circuits, so the checks run in order and stop at the first one that blocks.
            // The audit check, which may reset SITUACAO, runs only when _userupdate is not
            // connected. The version check runs only when both earlier checks pass.
            lbPermite = !isUserUpdateConectado() && !isAuditoriaProcessando() && !isVersaoBancoDiferente();
            return lbPermite;
        }

        /// <summary>
        /// Creates a ControleVersao on the same connection and runs the agent version checks with
        /// false as the first argument. The output message is discarded.
        /// </summary>
        private Boolean isVersaoBancoDiferente()
        {
            Int32 liRetorno;
            String lsMensagem;
            Boolean lbRetorno = false;

            ControleVersao loControleVersao = new ControleVersao(iConexao);
            liRetorno = loControleVersao.realizaVerificacoesVersaoAgente(false, out lsMensagem);

            // Any return code other than 1 counts as a differing version and blocks database
            // access.
            lbRetorno = liRetorno != 1;

            return lbRetorno;
        }

        /// <summary>
        /// Unlike isAtendimentoOnvio, this result is not cached. Every call runs the function, and
        /// only the text 1 in the first column gives true.
        /// </summary>
        public Boolean isEmMigracaoComDados()
        {
            Boolean lbMigracaoComDados;
            String lsSQL;
            lbMigracaoComDados = false;

            lsSQL = "SELECT DSDBA.FG_IS_ATENDIMENTO_EM_MIGRACAO_COM_DADOS() FROM DSDBA.DUMMY";
            using (DataTable lrMigracaoComDados = iConexao.getDadosSelect(lsSQL, "isEmMigracaoComDados"))
            {
                if (lrMigracaoComDados.Rows.Count > 0)
                {
                    lbMigracaoComDados = lrMigracaoComDados.Rows[0][0].ToString().Equals("1");
                }
            }

            return lbMigracaoComDados;
        }

        /// <summary>
        /// Returns false without querying when isAtendimentoOnvio is false. Otherwise it returns
        /// true if the company has a row in the web-module table with USA_DOMINIO_WEB = 1.
        /// </summary>
        public Boolean isEmpresaUsaPortalDoCliente(Int64 alCodigoEmpresa)
        {
            StringBuilder lsbSql = new StringBuilder();
            Boolean lbRetorno = false;

            if (isAtendimentoOnvio())
            {
                lsbSql.Append("SELECT 1 ");
                lsbSql.Append("  FROM BETHADBA.GEEMPRESAS_MODULOWEB AS GEEMPRESAS_MODULOWEB ");
                lsbSql.Append(" WHERE GEEMPRESAS_MODULOWEB.USA_DOMINIO_WEB = 1 ");
                lsbSql.Append("   AND GEEMPRESAS_MODULOWEB.CODI_EMP = " + alCodigoEmpresa);

                using (DataTable ltUsaModuloWeb = iConexao.getDadosSelect(lsbSql.ToString(), "isEmpresaUsaModuloWeb"))
                {
                    lbRetorno = ltUsaModuloWeb.Rows.Count > 0;
                }
            }

            return lbRetorno;
        }

        /// <summary>
        /// Uses the same gate as isEmpresaUsaPortalDoCliente, but checks the USA_PORTAL_EMPREGADO
        /// column of the company table.
        /// </summary>
        public Boolean isEmpresaUsaPortalDoEmpregado(Int64 alCodigoEmpresa)
        {
            StringBuilder lsbSql = new StringBuilder();
            Boolean lbRetorno = false;

            if (isAtendimentoOnvio())
            {
                lsbSql.Append("SELECT 1 ");
                lsbSql.Append("  FROM BETHADBA.GEEMPRE AS GEEMPRE ");
                lsbSql.Append(" WHERE GEEMPRE.USA_PORTAL_EMPREGADO = 1 ");
                lsbSql.Append("   AND GEEMPRE.CODI_EMP = " + alCodigoEmpresa);

                using (DataTable ltUsaPortalEmpregado = iConexao.getDadosSelect(lsbSql.ToString(), "isEmpresaUsaPortalDoEmpregado"))
                {
                    lbRetorno = ltUsaPortalEmpregado.Rows.Count > 0;
                }
            }

            return lbRetorno;
        }

        /// <summary>
        /// Upserts the ignored-company record keyed by the accounting GUID through a DataTable
        /// round trip. It returns true when updateDataTable completes. Any exception is written to
        /// the action's log and the method returns false.
        /// </summary>
        public Boolean registraEmpresaOnvioErroIgnorado(AtendimentoOnvio.DadosAcaoOnvio aDadosAcaoOnvio)
        {
            Boolean lbRetorno, lbExiste;
            StringBuilder lsbSql = new StringBuilder();
            try
            {
                lsbSql.Append("SELECT CODIGO, CODIGO_ACAO, GUID_CONTABIL, CODI_EMP, MENSAGEM, VERSAO_AGENTE");
                lsbSql.Append(" FROM BETHADBA.GEATENDIMENTO_ONVIO_EMPRESAS_IGNORADAS");
                lsbSql.Append(" WHERE GUID_CONTABIL = '" + aDadosAcaoOnvio.iGuidContabil.ToString() + "'");
                DataRow lrErroIgnorado;
                // The same SELECT text is passed to updateDataTable later, so the column list here
                // is also the set of columns that the update can write.
                using (DataTable ltErroIgnorado = iConexao.getDadosSelect(lsbSql.ToString(), "EMPRESAS_IGNORADAS"))
                {
                    lbExiste = ltErroIgnorado.Rows.Count > 0;
                    if (lbExiste)
                    {
                        lrErroIgnorado = ltErroIgnorado.Rows[0];
                    }
                    else
                    {
                        // When no row exists for the GUID, a new detached row is created with the
                        // table's schema. It is attached to the table only after its fields are
                        // filled.
                        lrErroIgnorado = ltErroIgnorado.NewRow();
                    }

                    // These fields are overwritten on both paths, so an existing row takes the
                    // current action code, company, error message and the agent-version literal.
                    lrErroIgnorado["CODIGO_ACAO"] = aDadosAcaoOnvio.ilCodigoAcao;
                    lrErroIgnorado["GUID_CONTABIL"] = aDadosAcaoOnvio.iGuidContabil;
                    lrErroIgnorado["CODI_EMP"] = aDadosAcaoOnvio.ilCodigoEmpresa;
                    lrErroIgnorado["MENSAGEM"] = aDadosAcaoOnvio.isErro;
                    lrErroIgnorado["VERSAO_AGENTE"] = "9.21";

                    if (!lbExiste)
                    {
                        ltErroIgnorado.Rows.Add(lrErroIgnorado);
                    }

                    // Writes the changes back through the connection: the modified row when it
                    // already existed, or the added row when it did not.
                    iConexao.updateDataTable(ltErroIgnorado, lsbSql.ToString());
                    lbRetorno = true;
                }
            }
            catch (Exception ex)
            {
                aDadosAcaoOnvio.gravaLog("Erro ao registrar a empresa ignorada com erro:" + ex.Message + " - " + ex.StackTrace);
                lbRetorno = false;
            }

            return lbRetorno;
        }
        #endregion

        /// <summary>
        /// Builds the SELECT through the DAO, reads the first row back through ReadDataRow and
        /// returns CodigoCliente. The result is 0 when the query returns no rows.
        /// </summary>
        public int getCodigoClienteEscritorio()
        {
            int liCodigoEscritorio = 0;
            string lsSql;
            atendimento.Solbenor.Contabil.Models.AtendimentoEscritorioDao loAtendimentoEscritorioDao = new atendimento.Solbenor.Contabil.Models.AtendimentoEscritorioDao();

            // This select-expression template makes the DAO query ask for MAX of the client-code
            // column under the column's own name, so the single row read back holds the highest
            // code.
            loAtendimentoEscritorioDao.CodigoCliente.SelectExpression = "MAX({0}) AS {0}";

            lsSql = loAtendimentoEscritorioDao.GetSelectSQL();

            using (DataTable dt = iConexao.getDadosSelect(lsSql, "AtendimentoEscritorio"))
            {
                if (dt.Rows.Count > 0)
                {
                    loAtendimentoEscritorioDao.ReadDataRow(dt.Rows[0]);
                    liCodigoEscritorio = loAtendimentoEscritorioDao.CodigoCliente.Value;
                }
            }

            return liCodigoEscritorio;
        }

        /// <summary>
        /// Any exception makes the result false, including the IndexOutOfRange thrown by Rows[0]
        /// when no row matches. The result is true only when the first column of the first row
        /// converts to 1.
        /// </summary>
        public bool isExisteGrupoOnvioAtivo()
        {
            bool lbRetorno = false;
            try
            {
                // Filters groups by the literal TIPO_DESTINO 5 and ATIVO = 1.
                using (DataTable ldtDados = iConexao.getDadosSelect("SELECT FIRST 1 FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO WHERE TIPO_DESTINO = " + 5 + " AND ATIVO = 1", "isExisteGrupoOnvioAtivo"))
                {
                    lbRetorno = Convert.ToInt16(ldtDados.Rows[0][0]) == 1;
                }
            }
            catch
            {
                lbRetorno = false;
            }
            return lbRetorno;
        }

        /// <summary>
        /// Reads the server's CURRENT TIMESTAMP and adds aiSegundosIncrementar seconds to it; for
        /// example, 30 returns the database time plus 30 seconds, and a negative value moves it
        /// back.
        /// </summary>
        public DateTime GetDatabaseDateTime(int aiSegundosIncrementar = 0)
        {
            DateTime ldtBanco;
            try
            {
                using (DataTable ldtDados = iConexao.getDadosSelect("SELECT CURRENT TIMESTAMP FROM DSDBA.DUMMY", "isDataAtual"))
                {
                    ldtBanco = ((DateTime)ldtDados.Rows[0][0]);
                    ldtBanco = ldtBanco.AddSeconds(aiSegundosIncrementar);
                }
            }
            catch
            {
                // On any failure, such as a query error or a value that is not a DateTime, the
                // default DateTime (DateTime.MinValue) is returned. Callers must compare against
                // it to detect the failure.
                ldtBanco = new DateTime();
            }
            return ldtBanco;
        }
    }

    /// <summary>
    /// Holds the result of one native request or upload. The properties have private setters, so
    /// the values are fixed once a constructor runs.
    /// </summary>
    public class RequisicaoRESTFulResposta
    {
        public HttpStatusCode StatusCode { get; private set; }
        public string Conteudo { get; private set; }
        public string Mensagem { get; private set; }
        public Dictionary<string, object> Headers { get; private set; }

        /// <summary>
        /// This overload leaves Headers null. Callers that read Headers must handle null as well as
        /// an empty dictionary.
        /// </summary>
        public RequisicaoRESTFulResposta(HttpStatusCode StatusCode, string Conteudo, string Mensagem)
        {
            this.StatusCode = StatusCode;
            this.Conteudo = Conteudo;
            this.Mensagem = Mensagem;
        }

        /// <summary>
        /// WebHeaderCollection derives from NameValueCollection, so its headers are copied through
        /// NvcToDictionary. A null collection gives an empty dictionary.
        /// </summary>
        public RequisicaoRESTFulResposta(HttpStatusCode StatusCode, string Conteudo, string Mensagem, WebHeaderCollection Headers)
        {
            this.StatusCode = StatusCode;
            this.Conteudo = Conteudo;
            this.Mensagem = Mensagem;
            this.Headers = NvcToDictionary(Headers);
        }

        public RequisicaoRESTFulResposta(HttpStatusCode StatusCode, string Conteudo, string Mensagem, Dictionary<string, object> Headers)
        {
            this.StatusCode = StatusCode;
            this.Conteudo = Conteudo;
            this.Mensagem = Mensagem;
            this.Headers = Headers;
        }

        /// <summary>
        /// Copies each key with the collection's indexer value. For a key with several values, the
        /// indexer returns them joined by commas, so every dictionary entry holds a single string.
        /// Keys in the source are unique, so Add cannot collide.
        /// </summary>
        private Dictionary<string, object> NvcToDictionary(System.Collections.Specialized.NameValueCollection aNameValueCollection)
        {
            Dictionary<string, object> lDic = new Dictionary<string, object>();

            if (aNameValueCollection != null)
            {
                foreach (string lstr in aNameValueCollection.Keys)
                {
                    lDic.Add(lstr, aNameValueCollection[lstr]);
                }
            }

            return lDic;

        }
    }

    /// <summary>
    /// Wraps one HTTP call made through a native DLL. Properties configure the endpoint, method,
    /// body and headers, and ExecutaRequisicao or uploadArquivoHeaderConteudo sends the request.
    /// Both send methods add Accept and User-Agent to the instance's Headers collection.
    /// </summary>
    public class RequisicaoRESTFul
    {
        /// <summary>
        /// getHeaderFormatado uses these separators to serialize headers. Each header becomes name,
        /// a tab, a colon, a tab and the value, followed by CR LF.
        /// </summary>
        private static String SEPARADOR_HEADER_VALOR = "\t:\t";
        private static String SEPARADOR_HEADERS = "\r\n";

        public enum EMethod { GET, POST, PUT, DELETE }

        //Constantes
        public const int TIMEOUT_PADRAO = 120000;

        //Separadores
        public const String SEPARADOR_PARAMETROS_INTERROGACAO = "?";
        public const String SEPARADOR_PARAMETROS_BARRA = "/";

        /// <summary>
        /// Sets the proxy used by later native calls. Both send methods call it before every
        /// request with the static DadosProxy values.
        /// </summary>
        [DllImport("InternetExports452.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        public extern static void setDadosProxy(bool abUtilizaProxy, string asEndereco, int aiPorta, string asUsuario, string asSenha);

        /// <summary>
        /// Performs the request and returns a JSON envelope. The send methods read its StatusCode,
        /// Conteudo, Mensagem and Headers fields with getValorJSON.
        /// </summary>
        [DllImport("InternetExports452.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern static string enviarRequisicao(string asUrl, string asMetodo, string asConteudo, string asHeaders, string asEncodingPost = "iso-8859-1", int aiTempoTimeout = 120000);

        /// <summary>
        /// Reads one named property from a JSON string through the native library. Every field of
        /// the response envelope is read this way.
        /// </summary>
        [DllImport("InternetExports452.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern static string getValorJSON(string asJson, string asPropriedade);

        [DllImport("InternetExports452.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern static string getValorJSONByPath(string asJson, string asPath);

        [DllImport("InternetExports452.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern static string uploadArquivoAddHeadersConteudoCampos(string asUrl, string asArquivo, string asHeaders, bool abMostrarProgressao, string asHeaderConteudo, string asHeadersCampos, string asEncodingBody = "us-ascii");

        /// <summary>
        /// Upload variant with an explicit HTTP method. uploadArquivoHeaderConteudo calls this one
        /// and passes false for the progress display.
        /// </summary>
        [DllImport("InternetExports452.dll", CallingConvention = CallingConvention.Winapi, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern static string uploadArquivoAddHeadersConteudoCamposMetodo(string asUrl, string asArquivo, string asHeaders, bool abMostrarProgressao, string asHeaderConteudo, string asHeadersCampos, string asEncodingBody = "us-ascii", string asMetodo = "POST");

        public static class Encodings
        {
            public const string ASCII = "us-ascii";
        }

        public static class HeaderName
        {
            public const string ContentType = "Content-Type";
            public const string Accept = "Accept";
            public const string UserAgent = "User-Agent";
            public const string ContentDisposition = "Content-Disposition";
        }

        public static class MediaType
        {
            public const string AppXml = "application/xml";
            public const string TextXml = "text/xml";
            public const string Iso88591 = "iso-8859-1";
            public const string UTF8 = "utf-8";
            public const string TextPlain = "text/plain";
            public const string AppPDF = "application/pdf";
            public const string AppJson = "application/json";
            public const string AppFormUrlEncoded = "application/x-www-form-urlencoded";

        }

        /// <summary>
        /// The base URL. When parameters are given, they are appended after SeparadorParametros.
        /// </summary>
        public string EndPoint { get; set; }
        public EMethod Method { get; set; }
        public string ContentType { get; set; }
        public string PostData { get; set; }
        public String EncodingPost { get; set; }
        public WebHeaderCollection Headers { get; set; }
        public string Accept { get; set; }
        public string UserAgent { get; set; }
        public string SeparadorParametros { get; set; }

        /// <summary>
        /// Construtor da classe
        /// </summary>
        /// <param name="endPoint">Endereço Base para a requisição</param>
        public RequisicaoRESTFul(string endPoint)
        {
            // Defaults: GET, text/xml content type, empty body, ISO-8859-1 body encoding and / as
            // the parameter separator. The other two constructors set the same defaults apart from
            // the method and the body.
            this.EndPoint = endPoint;
            this.Method = EMethod.GET;
            this.ContentType = MediaType.TextXml;
            this.PostData = "";
            this.EncodingPost = MediaType.Iso88591;
            this.SeparadorParametros = SEPARADOR_PARAMETROS_BARRA;
            this.Headers = new WebHeaderCollection();
        }

        /// <summary>
        /// Construtor da classe
        /// </summary>
        /// <param name="endPoint">Endereço Base para a requisição</param>
        /// <param name="method">Método de requisição</param>
        public RequisicaoRESTFul(string endPoint, EMethod method)
        {
            this.EndPoint = endPoint;
            this.Method = method;
            this.ContentType = MediaType.TextXml;
            this.PostData = "";
            this.EncodingPost = MediaType.Iso88591;
            this.SeparadorParametros = SEPARADOR_PARAMETROS_BARRA;
            this.Headers = new WebHeaderCollection();
        }

        public RequisicaoRESTFul(string endPoint, EMethod method, String postData)
        {
            this.EndPoint = endPoint;
            this.Method = method;
            this.ContentType = MediaType.TextXml;
            this.PostData = postData;
            this.EncodingPost = MediaType.Iso88591;
            this.SeparadorParametros = SEPARADOR_PARAMETROS_BARRA;
            this.Headers = new WebHeaderCollection();
        }

        /// <summary>
        /// Appends to Headers. Adding a name that is already present adds another value under it,
        /// but getHeaderFormatado sends only the first value.
        /// </summary>
        public void addHeader(string name,string value)
        {
            Headers.Add(name, value);
        }

        /// <summary>
        /// realizaRequisicao
        /// </summary>
        /// <param name="as_parametros">Endpoint append</param>
        /// <returns></returns>
        public string realizaRequisicao(string as_parametros = "")
        {
            // Returns only the response body. The status code, message and headers from
            // ExecutaRequisicao are discarded, and its exceptions propagate unchanged.
            RequisicaoRESTFulResposta lrResponse = ExecutaRequisicao(as_parametros);
            return lrResponse.Conteudo;
        }

        /// <summary>
        /// Serializes every header name with only its first value. For example, Content-Type set to
        /// text/xml becomes Content-Type, then tab colon tab, then text/xml and CR LF.
        /// </summary>
        public string getHeaderFormatado()
        {
            StringBuilder lb = new StringBuilder();
            for (int li_pos = 0; li_pos < Headers.Count; li_pos++)
            {
                string ls_header = Headers.GetKey(li_pos);
                string[] ls_value = Headers.GetValues(ls_header);
                if (ls_value.Length > 0)
                {
                    lb.Append(ls_header + SEPARADOR_HEADER_VALOR + ls_value[0] + SEPARADOR_HEADERS);
                }
            }
            return lb.ToString();
        }
        
        /// <summary>
        /// Sends the request through the native DLL and turns the JSON envelope into a
        /// RequisicaoRESTFulResposta. Failures are rethrown as TLSException, WebException or
        /// Exception. The status text is parsed into HttpStatusCode only after a successful call.
        /// </summary>
        public RequisicaoRESTFulResposta ExecutaRequisicao(string as_parametros = "")
        {
            string ls_json  = "";
            string ls_status = "";
            string ls_url = "";
            string ls_header = "";
            Boolean lb_erroConexao = false;
            string ls_conteudo = string.Empty;
            string ls_mensagem = string.Empty;
            Dictionary<string, object> loHeaders = null;

            lb_erroConexao = false;

            // These headers are added to the instance's Headers collection, so each call on the
            // same object adds them again. Content-Type is added even for GET.
            Headers.Add("Content-Type", ContentType);

            if (!string.IsNullOrEmpty(Accept))
                Headers.Add("Accept", Accept);


            if (!string.IsNullOrEmpty(UserAgent))
                Headers.Add("User-Agent", UserAgent);

            ls_header = getHeaderFormatado();

            // Example: EndPoint base with parameters 123 and the default separator gives base/123.
            // With SEPARADOR_PARAMETROS_INTERROGACAO and x=1, it gives base?x=1.
            if (string.IsNullOrEmpty(as_parametros))
            {
                ls_url = EndPoint;
            }
            else
            {
                ls_url = EndPoint + SeparadorParametros + as_parametros;
            }

            try
            {
                // The proxy is set again before every request, so changes to DadosProxy take
                // effect on the next call.
                setDadosProxy(DadosProxy.ibUtilizaProxy, DadosProxy.isEnderecoProxy, DadosProxy.iiPorta, DadosProxy.isUsuario, DadosProxy.isSenha);

                // TIMEOUT_PADRAO is 120000, which the native call receives as its timeout; read as
                // milliseconds, that is 120 seconds.
                ls_json = enviarRequisicao(ls_url, Method.ToString(), PostData, ls_header, EncodingPost, TIMEOUT_PADRAO);

                // The envelope's Headers field is itself deserialized from JSON into a dictionary.
                // If it is malformed, the call fails through the catch below as a plain Exception.
                ls_status = getValorJSON(ls_json, "StatusCode");
                ls_conteudo = getValorJSON(ls_json, "Conteudo");
                ls_mensagem = getValorJSON(ls_json, "Mensagem");
                loHeaders = JsonConvert.DeserializeObject<Dictionary<string, object>>(getValorJSON(ls_json, "Headers"));

                // A StatusCode of -1 marks a connection failure. The flag is set before throwing
                // so that the catch below rethrows it as a WebException instead of a generic
                // Exception.
                if (ls_status == "-1")
                {
                    lb_erroConexao = true;
                    throw new WebException(ls_mensagem);
                }
            }
            catch (Exception ex)
            {
                string lsMensagem = "";
                // Whatever the caught exception was, the TLS check runs first. When it reports an
                // environment problem, its explanatory message replaces the original error.
                if (isErroTLS1_2(out lsMensagem))
                {
                    throw new TLSException(lsMensagem);
                }
                else
                {
                    if (lb_erroConexao )
                    {
                        throw new WebException(ex.Message);
                    }
                    else
                    {
                        throw new Exception(ex.Message);
                    }
                }
            }
            
            // Enum.Parse accepts the numeric text returned by the DLL; for example, 404 gives
            // HttpStatusCode.NotFound. This runs outside the try, so a non-numeric status throws
            // directly to the caller.
            var code = (HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), ls_status);
            return new RequisicaoRESTFulResposta(code, ls_conteudo, ls_mensagem, loHeaders);

        }

        /// <summary>
        /// Uploads the file at asArquivo. Unlike ExecutaRequisicao, it adds no Content-Type header,
        /// and it passes asHeaderConteudo and asHeadersCampos through to the native upload
        /// unchanged.
        /// </summary>
        public RequisicaoRESTFulResposta uploadArquivoHeaderConteudo(String asArquivo, String asHeaderConteudo = "", String asParametros = "", String asHeadersCampos = "", String asMethod = "POST")
        {

            string ls_json = "";
            string ls_status = "";
            string ls_url = "";
            string ls_header = "";
            string ls_conteudo = string.Empty;
            string ls_mensagem = string.Empty;
            RequisicaoRESTFulResposta loRetorno;
            Dictionary<string, object> loHeaders = null;            

            // Like ExecutaRequisicao, this adds to the shared Headers collection, so repeated
            // calls on one instance keep adding these names.
            if (!string.IsNullOrEmpty(Accept))
                Headers.Add("Accept", Accept);


            if (!string.IsNullOrEmpty(UserAgent))
                Headers.Add("User-Agent", UserAgent);

            ls_header = getHeaderFormatado();

            if (string.IsNullOrEmpty(asParametros))
            {
                ls_url = EndPoint;
            }
            else
            {
                ls_url = EndPoint + SeparadorParametros + asParametros;
            }
            
            try
            {
                setDadosProxy(DadosProxy.ibUtilizaProxy, DadosProxy.isEnderecoProxy, DadosProxy.iiPorta, DadosProxy.isUsuario, DadosProxy.isSenha);

                // EncodingPost is used as the body encoding, so the ISO-8859-1 default from the
                // constructor applies here unless the caller changes it.
                ls_json = uploadArquivoAddHeadersConteudoCamposMetodo(ls_url,
                                                                      asArquivo,
                                                                      ls_header,
                                                                      false,
                                                                      asHeaderConteudo,
                                                                      asHeadersCampos,
                                                                      EncodingPost,
                                                                      asMethod);

                ls_status = getValorJSON(ls_json, "StatusCode");
                ls_conteudo = getValorJSON(ls_json, "Conteudo");
                ls_mensagem = getValorJSON(ls_json, "Mensagem");
                loHeaders = JsonConvert.DeserializeObject<Dictionary<string, object>>(getValorJSON(ls_json, "Headers"));

                // Here a -1 status ends up as a plain Exception, or a TLSException when the TLS
                // check matches, because this catch has no WebException branch.
                if (ls_status == "-1")
                {
                    throw new WebException(ls_mensagem);
                }

            }
            catch (Exception ex)
            {
                string lsMensagem = "";
                if (isErroTLS1_2(out lsMensagem))
                {
                    throw new TLSException(lsMensagem);
                }
                else
                {
                    throw new Exception(ex.Message);
                }
            }


            // As in ExecutaRequisicao, a non-numeric status makes Enum.Parse throw outside the
            // try.
            var code = (HttpStatusCode)Enum.Parse(typeof(HttpStatusCode), ls_status);
            loRetorno = new RequisicaoRESTFulResposta(code, ls_conteudo, ls_mensagem, loHeaders);
            return loRetorno;
        }

        /// <summary>
        /// Verifica se o erro obtido em uma transação REST é por causa da versão do framework não aceitar TLS 1.2
        /// </summary>
        /// <param name="asMensagem">Mensagem explicando a incompatibilidade com TLS 1.2, quando houver</param>
        /// <returns>True se o erro é relacionado a TLS 1.2 e o framework não aceita ou não possui a versão necessária</returns>
        public Boolean isErroTLS1_2(out String asMensagem)
        {
            Boolean lbSistemaPermiteTLS1_2 = false;
            Boolean lbFrameworkPermiteTLS1_2 = false;
            Boolean lbRetorno = false;
            asMensagem = "";

            // The exception is not inspected; only the machine is checked. When
            // ControleEventLog.ibDataCenter is true, the result is always false with an empty
            // message. Otherwise the checks run in order: operating-system support, then framework
            // support, then whether the machine restarted after installation.
            if (!ControleEventLog.ibDataCenter)
            {
                Windows loWindows = new Windows();
                lbSistemaPermiteTLS1_2 = loWindows.versaoWindowsPermiteTLS1_2();
                // An operating system that cannot use TLS 1.2 returns true with the
                // operating-system message. The framework and restart checks are skipped.
                if (lbSistemaPermiteTLS1_2)
                {
                    NETPlatform loNETPlatform = new NETPlatform();
                    lbFrameworkPermiteTLS1_2 = loNETPlatform.versaoNETPermiteTLS1_2();

                    // A framework that lacks TLS 1.2 is reported before the restart check. The
                    // message keeps the %mensagem_ambiente% token as it is for whoever shows it.
                    if (!lbFrameworkPermiteTLS1_2)
                    {
                        asMensagem = "%mensagem_ambiente% ou a versão do Microsoft .NET Framework não é mais compatível com as normas de segurança. O Agente de Comunicação foi atualizado conforme os novos protocolos de segurança, e o protocolo TLS 1.2 não é compatível com as versões do Microsoft .NET Framework anteriores a 4.5.2. Favor instalar o sistema Domínio Contábil e reiniciar o sistema operacional.";
                        lbRetorno = true;
                    }
                    else if (!isReiniciouDepoisInstalacao(loWindows))
                    {
                        asMensagem = "O Agente de Comunicação foi atualizado conforme os novos protocolos de segurança. Para que a comunicação continue sendo realizada é necessário reiniciar o computador.";
                        lbRetorno = true;
                    }
                    else
                    {
                        lbRetorno = false;
                    }
                }
                else
                {
                    lbRetorno = true;
                    asMensagem = "%mensagem_ambiente% ou esta versão do Windows não é mais compatível com as normas de segurança exigidas pelo protocolo TLS 1.2. O Agente de Comunicação foi atualizado conforme os novos protocolos de segurança e este protocolo não é compatível com o sistema operacional Windows XP, Windows Server 2003, Windows Vista ou Windows 7 sem Service Pack. Verifique a possibilidade de instalar o Agente de Comunicação em um computador que possua o Windows 8.1 ou posterior.";
                }
            }
            return lbRetorno;
        }


        /// <summary>
        /// Verifica se foi reinicializado antes ou depois da ultima versão ser instalada
        /// </summary>
        /// <param name="aWindows">Encapsulamento dos métodos de uso do windows</param>
        /// <returns></returns>
        /// 
        public Boolean isReiniciouDepoisInstalacao(Windows aWindows)
        {
            DateTime? ldDataInstalacao = new DateTime?();
            DateTime? ldDataReinicializacao = new DateTime?();

            Boolean lbRetorno = false;
            try
            {
                // Each OpenSubKey returns null when a key is missing, so the next call in the
                // chain throws NullReferenceException. That exception, like a date that will not
                // parse, is caught and leaves no install date, and the method then returns false.
                using (Microsoft.Win32.RegistryKey loKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE").OpenSubKey("Domínio Sistemas Ltda.").OpenSubKey("AgenteDorleVex"))
                {
                    if (loKey != null && loKey.GetValue("DataHoraUltimaInstalacao") != null)
                    {
                        ldDataInstalacao = new Nullable<DateTime>(DateTime.Parse(loKey.GetValue("DataHoraUltimaInstalacao").ToString()));
                    }
                }
            }
            catch
            {
                ldDataInstalacao = new DateTime?();
            }

            if (ldDataInstalacao != null)
            {
                // The last-boot string is parsed outside the try, so a value that does not parse
                // throws to the caller.
                ldDataReinicializacao = DateTime.Parse(aWindows.getLastInicializationWindows());
                if (ldDataReinicializacao != null)
                {
                    // True only when the last boot is strictly later than the recorded install
                    // time. A boot at exactly the install time counts as not restarted.
                    lbRetorno = ldDataReinicializacao > ldDataInstalacao;
                }
                else
                {
                    lbRetorno = false;
                }
            }
            else
            {
                lbRetorno = false;
            }

            return lbRetorno;
        }
    }
    /// <summary>
    /// Generic operation result. sucesso defaults to false and mensagem to null unless a
    /// constructor or setter assigns them.
    /// </summary>
    public class Retorno
    {
        ///<summary>
        ///Indica se houve sucesso na operação
        ///</summary>
        public Boolean sucesso { get; set; }
        /// <summary>
        ///Caso sucesso=false poderão ser consultados mensagens de erros nesta propriedade
        ///</summary>
        public string mensagem { get; set; }

        ///<summary>
        ///Código adicional informado em caso de erro, podendo ser utilizado para identificar com a equipe de desenvolvimento 
        ///qual problema específico de determinado erro
        ///</summary>
        public long codigoAdicional { get; set; }

        ///<summary>
        ///Caso aplicável, este campo poderá possuir algum objeto adicional. Exemplo: Caso esteja acessando a empresa MODELO, 
        ///este campo retornará um objeto do tipo EmpresaDTO com informações desta empresa
        ///</summary>
        public object objetoAdicional { get; set; }

        public Retorno()
        {
        }

        /// <summary>
        /// Sets only sucesso. mensagem stays null, codigoAdicional stays 0 and objetoAdicional
        /// stays null.
        /// </summary>
        public Retorno(bool sucesso)
        {
            this.sucesso = sucesso;
        }

        public Retorno(bool sucesso, string mensagem)
        {
            this.sucesso = sucesso;
            this.mensagem = mensagem;
        }
    }
}
