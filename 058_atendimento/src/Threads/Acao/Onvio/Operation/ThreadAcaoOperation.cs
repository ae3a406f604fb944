/*
 * Provides the shared cycle for Onvio operation threads. After initialization it stores whether
 * the database is in legacy mode. Each cycle checks that the thread may run (manager user, correct
 * version, login), marks the group Started, lets the subclass process its actions through
 * ProcessarAcao, then sleeps. Subclasses steer that sleep through ibAguardarSleep,
 * ibAguardarCustomizado and iiSegundosAguardarPersonalizado, which aguardar and aguardarQuandoMono
 * read. Helper methods turn a queue row into an action object, write the action's results back
 * into the row, and append records to the Onvio error table, including when an action reaches its
 * attempt limit.
 */
using atendimento.Enums;
using atendimento.Threads.Acao.Onvio;
using Criptografia;
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using System.Text;
using System.Threading;

namespace atendimento.Threads.Acao.Onvio.Operation
{
    public abstract class ThreadAcaoOperation : ThreadAcaoBase
    {
        /// <summary>
        /// True when the database does not report Onvio service; passed to every request
        /// controller.
        /// </summary>
        protected bool ibLegacy;
        /// <summary>
        /// When set, the post-cycle wait uses iiSegundosAguardarPersonalizado instead of the
        /// configured interval.
        /// </summary>
        protected bool ibAguardarCustomizado;
        /// <summary>
        /// Wait in seconds used when ibAguardarCustomizado is set.
        /// </summary>
        protected Int32 iiSegundosAguardarPersonalizado;

        /// <summary> 
        /// Processamento principal da Thread
        /// </summary>
        /// <returns> Indica se a thread terminou sem erros </returns> 
        protected abstract GeneralReturns ProcessarAcao();

        protected override void inicializa()
        {
            base.inicializa();
            // Evaluated once per initialization and reused for every cycle.
            ibLegacy = isLegacy();
        }

        private bool isLegacy()
        {
            InteracaoBanco iInteracaoBanco = new InteracaoBanco(iConexao);
            return !iInteracaoBanco.isAtendimentoOnvio();
        }

        #region Processamento

        /// <summary>
        /// Runs one cycle; any failed precondition goes to verificacaoAguardarNucleoProcessoThread
        /// instead of processing. Returns Success in every path except the deadlock case, whatever
        /// ProcessarAcao returned.
        /// </summary>
        protected override GeneralReturns nucleoProcessoThread()
        {
            GeneralReturns lrRetorno = GeneralReturns.Success;
            Boolean lbPodeExecutarEnvio = false;

            try
            {
                lbPodeExecutarEnvio = verificaThreadPodeLogar();

                if (lbPodeExecutarEnvio)
                {
                    if (verificaVersaoCorreta())
                    {
                        if (RealizaLogin())
                        {
                            /* primeiro verifica se grupo aguarda re-envio:
                            ** Caso seja o ultimo ciclo do atendimento (grupo aguarda re-envio) nao processa ação, pois acontecera processamento recursivo entre este e o ultimo cliclo do atendimento.
                            */
                            if (!iControleStatusGrupo.isGrupoAguardoReenvio())
                            {
                                iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);

                                ProcessarAcao();
                            }

                            // In single-user mode the thread does not sleep itself; it hands its
                            // sleep decision to the shared argument object.
                            if (!iArgumento.ibMonoUsuario)
                            {
                                aguardar();
                            }
                            else
                            {
                                //repassa conf esperar sleep
                                iArgumento.ibAguardarAcao = ibAguardarSleep;
                            }
                        }
                        else
                        {
                            verificacaoAguardarNucleoProcessoThread();
                        }
                    }
                    else
                    {
                        verificacaoAguardarNucleoProcessoThread();
                    }
                }
                else
                {
                    verificacaoAguardarNucleoProcessoThread();
                }
            }
            catch (OdbcException ex)
            {
                // The -306 native code is the one this handler logs as a deadlock. The cycle then
                // returns Error and waits, while any other ODBC error propagates.
                if (ex.Errors[0].NativeError == -306) //ocorre no Sql Anywhere mas nao no MySql
                {
                    lrRetorno = GeneralReturns.Error;
                    gravarLog("Ocorreu um erro DEADLOCK ao processar a Thread: " + ex.Message + " StackTrace: " + ex.StackTrace.ToString());
                    verificacaoAguardarNucleoProcessoThread();
                }
                else
                {
                    throw ex;
                }
            }

            return lrRetorno;
        }

        /// <summary>
        /// Maps one GEATENDIMENTOACOES_ONVIO row to an action object; a null GUID_CONTABIL leaves
        /// the object's default GUID. The Convert calls throw if CODIGO, ACAO or the other numeric
        /// columns hold DBNull.
        /// </summary>
        protected AtendimentoOnvio.DadosAcaoOnvio lerDadosAcao(DataRow aDataRow)
        {
            // pega dados gerais da ação
            AtendimentoOnvio.DadosAcaoOnvio lDadosAcao = new AtendimentoOnvio.DadosAcaoOnvio();
            lDadosAcao.iDadosTabela = getDadosTabela((TransferTables)Convert.ToInt32(aDataRow["CODIGO_TABELA"]));
            if (!(aDataRow["GUID_CONTABIL"] is DBNull))
                lDadosAcao.iGuidContabil = (Guid)aDataRow["GUID_CONTABIL"];
            lDadosAcao.isClausula = aDataRow["CLAUSULA"].ToString();
            lDadosAcao.ilCodigoAcao = Convert.ToInt64(aDataRow["CODIGO"]);
            lDadosAcao.ilAcao = (ActionType)Convert.ToInt64(aDataRow["ACAO"]);
            lDadosAcao.isEndPoint = aDataRow["ENDPOINT_EXCLUSAO"].ToString();
            lDadosAcao.ilCodigoEmpresa = Convert.ToInt64(aDataRow["CODI_EMP"]);
            lDadosAcao.ilIFilial = Convert.ToInt64(aDataRow["I_FILIAL"]);
            // Stored count plus one, so the value counts the attempt now being made; callers
            // compare it against the limit and write it back.
            lDadosAcao.ilNumeroTentativas = Convert.ToInt64(aDataRow["NUMERO_TENTATIVAS"]) + 1;
            lDadosAcao.iiCodigoUsuario = Convert.ToInt32(aDataRow["I_CONFUSUARIO"]);
            lDadosAcao.ilStatus = (ActionStatus)Convert.ToInt64(aDataRow["STATUS"]);
            lDadosAcao.ibRegistroConflitado = Convert.ToBoolean(aDataRow["REGISTRO_CONFLITADO"]);
            lDadosAcao.iOperationLocation = aDataRow["OPERATION_LOCATION"].ToString();

            lDadosAcao.ibAtualizacaoRegistro = Convert.ToBoolean(aDataRow["ATUALIZAR_REGISTRO"]);

            //caso ação atual seja para delete e endpoint nao estiver preenchido, buscar dados da ação de inclusao correspondente
            if (lDadosAcao.ilAcao == ActionType.Delete && string.IsNullOrEmpty(lDadosAcao.isEndPoint))
            {
                // Writing the found values into the row lets the caller's data set update persist
                // them, so later cycles read a filled endpoint.
                if (buscarDadosRetornadosOnvioAcaoInclusao(lDadosAcao))
                {
                    //caso encontre nova ação de inclusao, adiciona os campos do registro atual
                    aDataRow["GUID_ONVIO"] = lDadosAcao.iGuidOnvio;
                    aDataRow["ENDPOINT_EXCLUSAO"] = lDadosAcao.isEndPoint;
                    if (lDadosAcao.iOnvioCoreId != Guid.Empty)
                        aDataRow["CORE_ONVIO_ID"] = lDadosAcao.iOnvioCoreId;
                }
            }
            return lDadosAcao;
        }

        /// <summary>
        /// Looks up the most recent finished insert of the same table and accounting GUID.
        /// </summary>
        protected bool buscarDadosRetornadosOnvioAcaoInclusao(AtendimentoOnvio.DadosAcaoOnvio aDadosAcaoOnvio)
        {
            StringBuilder lSB = new StringBuilder();
            Boolean lbEncontrou = false;

            lSB.Append(" SELECT GUID_ONVIO, ENDPOINT_EXCLUSAO, CORE_ONVIO_ID");
            lSB.Append("  FROM BETHADBA.GEATENDIMENTOACOES_ONVIO");
            lSB.Append(" WHERE CODIGO_TABELA = " + (int)aDadosAcaoOnvio.iDadosTabela.iTransferTables);
            lSB.Append("   AND GUID_CONTABIL = '" + aDadosAcaoOnvio.iGuidContabil + "'");
            lSB.Append("   AND ACAO = 1"); //Insert
            lSB.Append("   AND STATUS = " + (int)ActionStatus.Finished);
            lSB.Append("   AND ENDPOINT_EXCLUSAO IS NOT NULL");
            lSB.Append("   AND GUID_ONVIO IS NOT NULL");
            lSB.Append(" ORDER BY CODIGO DESC");

            //busca guid e endpoint da ação de inclusão correspondente já processada
            using (DataTable lACOES = iConexao.getDadosSelect(lSB.ToString(), "ACOES_INCLUSAO_CORRESPONDENTES"))
            {
                // Only the first row, the one with the highest CODIGO, is used; with no rows the
                // action is left unchanged and false is returned.
                if (lACOES.Rows.Count > 0)
                {
                    aDadosAcaoOnvio.iGuidOnvio = (Guid)lACOES.Rows[0]["GUID_ONVIO"];
                    aDadosAcaoOnvio.isEndPoint = lACOES.Rows[0]["ENDPOINT_EXCLUSAO"].ToString();
                    if (!(lACOES.Rows[0]["CORE_ONVIO_ID"] is DBNull))
                        aDadosAcaoOnvio.iOnvioCoreId = (Guid)lACOES.Rows[0]["CORE_ONVIO_ID"];
                    lbEncontrou = true;
                }
            }

            return lbEncontrou;
        }
        #endregion

        #region Controles

        /// <summary>
        /// Processing only starts when the database reports an Onvio manager user.
        /// </summary>
        protected bool verificaThreadPodeLogar()
        {
            return iInteracaoBanco.isAtendimentoOnvioUsuarioGerente();
        }

        /// <summary>
        /// Sleeps one second per loop. Example: with ilMinutosAguardar = 5 and no custom wait, the
        /// limit is 300 seconds.
        /// </summary>
        protected override void aguardar()
        {
            Int64 llSegundos;
            Int64 llSegundosAguardados = 0;
            if (!ibAguardarCustomizado)
                llSegundos = iArgumento.ilMinutosAguardar * 60;
            else
                llSegundos = iiSegundosAguardarPersonalizado;   //seta o tempo a ser aguardado pela seção onvio caso esteja preenchido
            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WaitingSleep);
            while (true)
            {
                // The wait can end when the limit is reached, a stop is requested or sleeping is
                // turned off. It ends only on a stop request or when Onvio communication is not
                // paused; while communication is paused, the counter restarts and a full new
                // period is waited.
                if (llSegundosAguardados >= llSegundos || iArgumento.ibParar || ibAguardarSleep == false)
                {
                    if (iArgumento.ibParar || !iArgumento.ibPararComunicacaoOnvio)
                        break;
                    llSegundosAguardados = 0;
                }
                llSegundosAguardados++;
                Thread.Sleep(1000);
            }

            // The group goes back to Started however the wait ended.
            iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);
        }

        /// <summary>
        /// Overwrites GUID, endpoint, next-query time and operation location only when the action
        /// holds a value, so an empty field never erases what the row already has. The timestamp
        /// and ATUALIZAR_REGISTRO are always written.
        /// </summary>
        protected void preencherDadosResultantes(DataRow aDataRow, AtendimentoOnvio.DadosAcaoOnvio aDadosAcaoOnvio)
        {
            aDataRow["DATA_HORA_ULTIMO_PROCESSAMENTO"] = DateTime.Now;

            if (aDadosAcaoOnvio.iGuidChain != Guid.Empty)
                aDataRow["GUID_CHAIN"] = aDadosAcaoOnvio.iGuidChain;

            if (aDadosAcaoOnvio.iGuidContabil != Guid.Empty)
                aDataRow["GUID_CONTABIL"] = aDadosAcaoOnvio.iGuidContabil;

            if (aDadosAcaoOnvio.iGuidOnvio != Guid.Empty)
                aDataRow["GUID_ONVIO"] = aDadosAcaoOnvio.iGuidOnvio;

            if (!string.IsNullOrEmpty(aDadosAcaoOnvio.isEndPoint))
                aDataRow["ENDPOINT_EXCLUSAO"] = aDadosAcaoOnvio.isEndPoint;

            if (aDadosAcaoOnvio.iDataHoraProximaConsultaOperation != null && aDadosAcaoOnvio.iDataHoraProximaConsultaOperation != new DateTime())
                aDataRow["DATA_HORA_PROXIMA_CONSULTA_OPERATION"] = aDadosAcaoOnvio.iDataHoraProximaConsultaOperation;
            if (!string.IsNullOrEmpty(aDadosAcaoOnvio.iOperationLocation))
                aDataRow["OPERATION_LOCATION"] = aDadosAcaoOnvio.iOperationLocation;

            aDataRow["ATUALIZAR_REGISTRO"] = aDadosAcaoOnvio.ibAtualizacaoRegistro ? 1 : 0;
        }

        /// <summary>
        /// Loads the error table's rows to get its schema, appends one row for this action, and
        /// saves it through updateDataSet with the same query; CODIGO and CLAUSULA_ERRO are not set
        /// here.
        /// </summary>
        protected virtual void InsertError(AtendimentoOnvio.DadosAcaoOnvio aDadosAcaoOnvio)
        {
            const string VERSAO_AGENTE = "9.21";

            StringBuilder lSB = new StringBuilder();
            lSB.Length = 0;
            lSB.Append("SELECT CODIGO, CODIGO_GRUPO, CODIGO_TABELA, CODIGO_ACAO, CLAUSULA_ERRO, GUID_CONTABIL, CODI_EMP, MENSAGEM, VERSAO_AGENTE, PERMITE_REENVIO");
            lSB.Append(" FROM BETHADBA." + Selects.getNomeTabelaErros(DestinationType.OnvioViaOperations));
            using (DataSet lERROGERAL = iConexao.getDataSetSelect(lSB.ToString(), "ERRO"))
            {
                DataRow linha = lERROGERAL.Tables["ERRO"].NewRow();
                linha["CODIGO_GRUPO"] = aDadosAcaoOnvio.iDadosTabela.iExecutionGroup;
                linha["CODIGO_TABELA"] = aDadosAcaoOnvio.iDadosTabela.iTransferTables;
                linha["CODIGO_ACAO"] = aDadosAcaoOnvio.ilCodigoAcao;
                linha["CODI_EMP"] = aDadosAcaoOnvio.ilCodigoEmpresa;
                linha["GUID_CONTABIL"] = aDadosAcaoOnvio.iGuidContabil;
                String lsErro = GetErrorString(aDadosAcaoOnvio);
                linha["MENSAGEM"] = lsErro;
                linha["VERSAO_AGENTE"] = VERSAO_AGENTE;
                linha["PERMITE_REENVIO"] = aDadosAcaoOnvio.ibPermiteReenvio ? 1 : 0;

                lERROGERAL.Tables["ERRO"].Rows.Add(linha);
                iConexao.updateDataSet(lERROGERAL, "ERRO", lSB.ToString());
            }
        }

        /// <summary>
        /// Turns an action that hit the attempt limit into an error: a custom limit message wins
        /// over the default text, which appends the underlying error. The row is set to Error, the
        /// error record is inserted and the stored attempt count goes back to 0; the result is
        /// always Error.
        /// </summary>
        protected GeneralReturns insereAvisoErroNumeroTentativas(DataRow aDataRow, AtendimentoOnvio.DadosAcaoOnvio aDadosAcao)
        {
            StringBuilder lsMensagem = new StringBuilder();
            GeneralReturns lRetorno = GeneralReturns.Success;
            if (string.IsNullOrEmpty(aDadosAcao.isMensagemPersolizadaLimiteRequisicoes))
            {
                lsMensagem.Append("Número máximo de tentativas de envio da ação atingido, favor entrar em contato com suporte.");
                lsMensagem.Append(" Erro origem: " + GetErrorString(aDadosAcao));
            }
            else
                lsMensagem.Append(aDadosAcao.isMensagemPersolizadaLimiteRequisicoes);

            aDadosAcao.isErro = lsMensagem.ToString();
            aDataRow["STATUS"] = ActionStatus.Error;
            lRetorno = GeneralReturns.Error;
            InsertError(aDadosAcao);
            aDataRow["NUMERO_TENTATIVAS"] = 0;
            return lRetorno;
        }

        /// <summary>
        /// Chooses the error text in this order: isErro, then the top-level message from the Onvio
        /// error data, then the first non-empty message in its error list. An error list with no
        /// non-empty message gives an empty string.
        /// </summary>
        private string GetErrorString(AtendimentoOnvio.DadosAcaoOnvio aDadosAcaoOnvio)
        {
            string lsErro = "";
            if (string.IsNullOrEmpty(aDadosAcaoOnvio.isErro))
            {
                try
                {
                    if (string.IsNullOrEmpty(aDadosAcaoOnvio.iDadosErroOnvio.error.message))
                    {
                        foreach (AtendimentoOnvio.DadosErroOnvio.Errors ls in aDadosAcaoOnvio.iDadosErroOnvio.error.errors)
                        {
                            if (!string.IsNullOrEmpty(ls.message))
                            {
                                lsErro = ls.message;
                                break;
                            }
                        }

                    }
                    else
                        lsErro = aDadosAcaoOnvio.iDadosErroOnvio.error.message;
                }
                catch
                {
                    // Any exception while reading the error data, such as a missing error object,
                    // falls back to a message naming the action type and table.
                    lsErro = "Erro a realizar requição de envio do registro " + ((ActionType)aDadosAcaoOnvio.ilAcao) + " Pertencente a tabela " + aDadosAcaoOnvio.iDadosTabela.iTransferTables;
                }
            }
            else
                lsErro = aDadosAcaoOnvio.isErro;

            return lsErro;
        }

        #endregion

        #region Acesso a dados

        protected bool RealizaLogin()
        {
            return true;
        }
        #endregion

        #region Métodos da Thread

        /// <summary>
        /// Same loop as aguardar, but the limit is DadosSessao.ilTempoEsperaMono taken as a count
        /// of seconds, and the group status is not changed.
        /// </summary>
        protected override void aguardarQuandoMono()
        {
            Int64 llSegundos;
            Int64 llSegundosAguardados = 0;
            if (!ibAguardarCustomizado)
                llSegundos = DadosSessao.ilTempoEsperaMono;
            else
                llSegundos = iiSegundosAguardarPersonalizado;
            while (true)
            {
                if (llSegundosAguardados >= llSegundos || iArgumento.ibParar || ibAguardarSleep == false)
                {
                    if (iArgumento.ibParar || !iArgumento.ibPararComunicacaoOnvio)
                        break;
                    llSegundosAguardados = 0;
                }
                llSegundosAguardados++;
                Thread.Sleep(1000);
            }
        }

        protected override void finaliza(GeneralReturns aRetorno)
        {
        }

        #endregion
    }
}
