/*
 * Carries out one queued action held in iDadosAcao, either sending local rows out (insert, delete,
 * deactivate, initial load) through processarLinhaAcao or pulling data back in through
 * processarRecebimento. Both entry points first call inicializa, which hands the shared
 * connection, action data and log to the helper objects; those helpers build the select, turn its
 * rows into XML or JSON, send it, and store any reply. The destination argument picks the handler,
 * and each handler returns a GeneralReturns. An Error result makes finaliza add a row to the error
 * table, except on the paths that skip finaliza.
 */
namespace atendimento
{
    using ConexoesDBODBC;
    using atendimento.Enums;
    using Internet;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Net;
    using System.Threading;

    public class ProcessarAcao
    {
        /// <summary>
        /// Marks a record that does not exist on the DorleVex side.
        /// </summary>
        public const long REGISTRO_INEXISTENTE_DA = -100L;
        /// <summary>
        /// Public fields set from outside. The constructor creates only iAcaoCargaInicial,
        /// iControleMontarSelect, iControleXml and iControleRecebimentoInformacoes, so the caller
        /// must assign iConexao, iControleRequisicao, iGravaLog and the rest before an entry point
        /// runs, because inicializa dereferences them.
        /// </summary>
        public DadosAcao iDadosAcao;
        public MultiConexaoSybase iConexao;
        public ControleRequisicao iControleRequisicao;
        public ControleStatusGrupos iControleStatusGrupo;
        public GravaLog iGravaLog;
        public ArgumentosThread iArgumento;
        public Integra iIntegra;
        public atendimento.Solbenor.Solbenor iOnvio;
        public ControleXml iControleXml;
        public AcaoCargaInicial iAcaoCargaInicial;

        public ControleMontarSelect iControleMontarSelect;
        public ControleRecebimentoInformacoes iControleRecebimentoInformacoes;
        public ProcessarAcao()
        {
            this.iAcaoCargaInicial = new AcaoCargaInicial();
            this.iControleMontarSelect = new ControleMontarSelect();
            this.iControleXml = new ControleXml();
            this.iControleRecebimentoInformacoes = new ControleRecebimentoInformacoes();
        }

        /// <summary>
        /// Initial load and delete-load actions go to the same handler whatever the destination.
        /// Any action type not matched below leaves the result at Error, so for a destination other
        /// than Garvelia it is logged as an error row.
        /// </summary>
        public virtual GeneralReturns processarLinhaAcao(DestinationType ai_tipo_destino)
        {
            GeneralReturns retorno = GeneralReturns.Error;
            // Must run before dispatch, because the helpers read the action and connection from
            // their own fields, not from this object.
            this.inicializa();
            switch (this.iDadosAcao.ilAcao)
            {
                case ActionType.InitialLoad:
                case ActionType.DeleteLoadOrQueryKeys:
                    retorno = this.processaCargaInicial();
                    break;

                case ActionType.Insert:
                    retorno = this.processaEnvio(ai_tipo_destino);
                    break;

                case ActionType.Delete:
                    retorno = this.processaExclusao(ai_tipo_destino);
                    break;

                case ActionType.Deactivate:
                    retorno = this.processaDesativacao();
                    break;
            }
            // Garvelia actions skip finaliza here, so no error row is written for them on this
            // path. The receive path for Garvelia calls finaliza itself.
            if (ai_tipo_destino != DestinationType.Garvelia)
            {
                this.finaliza(retorno);
            }
            return retorno;
        }

        /// <summary>
        /// Garvelia and AuditorAsis have their own receive paths. Every other destination uses the
        /// DorleVex receive.
        /// </summary>
        public virtual GeneralReturns processarRecebimento(DestinationType ai_tipo_destino)
        {
            GeneralReturns retorno = GeneralReturns.Error;
            // Unlike processarLinhaAcao, this method never calls finaliza itself. Only the
            // Garvelia receive path writes an error row.
            this.inicializa();
            if (ai_tipo_destino == DestinationType.Garvelia)
            {
                retorno = this.processarRecebimentoGarvelia();
                return retorno;
            }
            if (ai_tipo_destino != DestinationType.AuditorAsis)
            {
                retorno = this.processarRecebimentoDA();
                return retorno;
            }
            retorno = this.processarRecebimentoAuditor();
            return retorno;
        }

        /// <summary>
        /// Tables flagged with an auxiliary table are fetched key by key. All others are refreshed
        /// in one request against the table itself.
        /// </summary>
        public virtual GeneralReturns processarRecebimentoDA()
        {
            GeneralReturns retorno = GeneralReturns.Error;
            if (this.iDadosAcao.iDadosTabela.ibPossuiTabelaAuxiliar)
            {
                retorno = this.processaRecebimentoTabelaAuxiliar();
                return retorno;
            }
            retorno = this.processaRecebimentoMesmaTabela();
            return retorno;
        }

        public GeneralReturns processarRecebimentoGarvelia()
        {
            GeneralReturns retorno = GeneralReturns.Error;
            // Success only when ConsultarDados returns true. Any false result is Error and is
            // recorded by the finaliza call below.
            if (this.iOnvio.ConsultarDados(this.iDadosAcao))
            {
                retorno = GeneralReturns.Success;
            }
            this.finaliza(retorno);
            return retorno;
        }

        /// <summary>
        /// Starts at Success, so an empty pending set returns Success. The result is overwritten
        /// for each row, so it reflects the last row handled, not the worst one.
        /// </summary>
        protected virtual GeneralReturns processaRecebimentoTabelaAuxiliar()
        {
            GeneralReturns retorno = GeneralReturns.Success;
            long num = 0L;
            long num2 = 0L;
            string xmlValues = "";
            string str2 = "";
            string selectQuandoLimitNumberRegisters = "";
            using (System.Data.DataSet set1 = this.iControleMontarSelect.buscaRegistrosPendentesCatalogo(out selectQuandoLimitNumberRegisters))
            {
                // For each pending row, the catalog receive request for the row's attendance key
                // is sent, and the reply is stored in the auxiliary table under the row's
                // auxiliary key.
                foreach (System.Data.DataRow row1 in set1.Tables["registros_pendente"].Rows)
                {
                    try
                    {
                        // A DBNull or non-numeric key makes Convert.ToInt64 throw. Only
                        // DBConcurrencyException is caught below, so this exception leaves the
                        // method, and the using block still disposes the data set.
                        num = Convert.ToInt64(row1[this.iDadosAcao.iDadosTabela.getNomeColunaChaveAtendimento()]);
                        num2 = Convert.ToInt64(row1[this.iDadosAcao.iDadosTabela.getNomeColunaChaveTabelaAuxiliar()]);
                        xmlValues = this.iControleXml.getXmlRecebimentoCatalogo(num);
                        retorno = this.iControleRequisicao.enviarXml(xmlValues, out str2);
                        // The && means the reply is stored only after a successful request. A
                        // request that succeeded but whose reply could not be stored becomes
                        // Error.
                        if ((retorno == GeneralReturns.Success) && !this.iControleRecebimentoInformacoes.inserirDadosTabelaAuxiliar(str2, num2, this.iDadosAcao.iDadosTabela.getNomeColunaChaveTabelaAuxiliar()))
                        {
                            retorno = GeneralReturns.Error;
                        }
                        // The stop flag is checked after a row finishes, so the current row is
                        // never cut off halfway.
                        if (this.iArgumento.ibParar)
                        {
                            break;
                        }
                    }
                    catch (DBConcurrencyException exception1)
                    {
                        // A concurrency conflict stops the whole loop and returns AbortRequest
                        // instead of going on to the next row.
                        this.iGravaLog.gravarLog("Abortar processaRecebimentoTabelaAuxiliar -> DBConcurrencyException " + exception1.Message, 1L, 0L);
                        retorno = GeneralReturns.AbortRequest;
                        break;
                    }
                }
                return retorno;
            }
        }

        /// <summary>
        /// Two modes. If the table has the DA control field, the largest catalog value found
        /// locally goes into a catalog request and the reply is inserted. If not, an update request
        /// is sent and the reply updates the table. In both modes a failed request keeps the
        /// request's own status.
        /// </summary>
        protected virtual GeneralReturns processaRecebimentoMesmaTabela()
        {
            GeneralReturns retorno = GeneralReturns.Success;
            long num = 0L;
            string str;
            string str2;
            if (this.iDadosAcao.iDadosTabela.ibPossuiCampoControleDA)
            {
                num = this.iControleMontarSelect.buscaMaiorValorCatalogo();
                str = this.iControleXml.getXmlRecebimentoCatalogo(num);
                retorno = this.iControleRequisicao.enviarXml(str, out str2);
                if ((retorno == GeneralReturns.Success) && !this.iControleRecebimentoInformacoes.inserirDadosCatalogo(str2))
                {
                    retorno = GeneralReturns.Error;
                }
                return retorno;
            }
            str = this.iControleXml.getXmlAtualizacaoRegistro();
            retorno = this.iControleRequisicao.enviarXml(str, out str2);
            if ((retorno == GeneralReturns.Success) && !this.iControleRecebimentoInformacoes.atualizarTabela(str2))
            {
                retorno = GeneralReturns.Error;
            }
            return retorno;
        }

        /// <summary>
        /// Gets the record's keys, wraps them in a deactivation XML and sends it. The destination
        /// is not consulted here, so every destination goes through the same request sender.
        /// </summary>
        protected virtual GeneralReturns processaDesativacao()
        {
            GeneralReturns errorGeneral = GeneralReturns.Error;
            string str = "";
            string textoXml = "";
            str = this.iControleMontarSelect.buscarChavesRegitro();
            textoXml = this.iControleXml.getXmlDesativacao(str);

            errorGeneral = this.enviarXml(textoXml);
            return errorGeneral;
        }

        /// <summary>
        /// AcaoCargaInicial gets its connection and log in inicializa, and gets the action data
        /// here as an argument.
        /// </summary>
        private GeneralReturns processaCargaInicial()
        {
            GeneralReturns retorno = GeneralReturns.Error;

            retorno = this.iAcaoCargaInicial.executar(iDadosAcao);
            return retorno;
        }

        /// <summary>
        /// Same shape as deactivation but with the exclusion XML. The detailed XmlReturns code is
        /// requested and then not passed on.
        /// </summary>
        protected virtual GeneralReturns processaExclusaoDA()
        {
            GeneralReturns retorno = GeneralReturns.Error;
            XmlReturns codigoRetorno = XmlReturns.RequestOk;
            string selectExcluir = "";
            string strXml = "";
            selectExcluir = this.iControleMontarSelect.buscarChavesRegitro();
            strXml = iControleXml.getXmlExclusao(selectExcluir);
            
            retorno = this.enviarXml(strXml, out codigoRetorno);
            return retorno;
        }

        /// <summary>
        /// Uses ExecutionGroup.Global as the priority group.
        /// </summary>
        protected virtual bool aguardarGrupoPrincipal()
        {
            return this.aguardarGrupoPrincipal(ExecutionGroup.Global);
        }

        /// <summary>
        /// Returns true only when a stop was requested while waiting. The priority group itself and
        /// the Monitoring group never wait. Other groups poll every 2 seconds while the priority
        /// table has pending data. For example, data pending for about 5 seconds gives three polls,
        /// each re-marking the group as WaitingPriorityTable, and then the status returns to
        /// Started. Started is also set after a stop.
        /// </summary>
        protected bool aguardarGrupoPrincipal(ExecutionGroup alCodigoGrupoPrioritario)
        {
            bool bRetorno = false;

            if ((this.iDadosAcao.iDadosTabela.iExecutionGroup != alCodigoGrupoPrioritario) && (this.iDadosAcao.iDadosTabela.iExecutionGroup != ExecutionGroup.Monitoring))
            {
                while (iControleMontarSelect.possuiDadosPendenteTabelaPrioritaria())
                {
                    this.iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WaitingPriorityTable);
                    Thread.Sleep(2000);
                    if (this.iArgumento.ibParar)
                    {
                        bRetorno = true;
                        break;
                    }
                }
                this.iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.Started);
            }
            return bRetorno;
        }

        /// <summary>
        /// A destination not listed returns None. Because finaliza acts only on Error, no error row
        /// is written for it.
        /// </summary>
        protected virtual GeneralReturns processaEnvio(DestinationType ai_tipo_destino)
        {
            GeneralReturns retorno = GeneralReturns.None;
            switch (ai_tipo_destino)
            {
                case DestinationType.DorleVex:
                    retorno = this.processaEnvioDA();
                    break;
                case DestinationType.Integra:
                    retorno = this.processaEnvioIntegra();
                    break;
                case DestinationType.Garvelia:
                    retorno = this.processaEnvioGarvelia();
                    break;
                case DestinationType.AuditorAsis:
                    retorno = this.processaEnvioAuditorASIS();
                    break;
            }
            return retorno;
        }

        /// <summary>
        /// Returns false when company data must not be sent to Garvelia yet.
        /// </summary>
        private bool isPermiteEnvioGarveLia()
        {
            long num = 0;
            bool enviaGarveLia = true;
            bool flag1 = false;
            num = this.iDadosAcao.ilCodigoEmpresa;
            if (this.iDadosAcao.iDadosTabela.iTransferTables == TransferTables.SimplesNacionalAliquota)
            {
                try
                {
                    string selectEFCALCULANDO = "SELECT CODI_EMP, USUARIO, CONNECTION_ID FROM BETHADBA.EFCALCULANDO WHERE CODI_EMP=" + num.ToString();
                    using (DataSet set1 = iConexao.getDataSetSelect(selectEFCALCULANDO, "EFCALCULANDO"))
                    {
                        using (DataTable dtEFCALCULANDO = set1.Tables["EFCALCULANDO"])
                        {
                            if (dtEFCALCULANDO.Rows.Count > 0)
                            {
                                string usuario = dtEFCALCULANDO.Rows[0]["USUARIO"].ToString();
                                string connectionId = dtEFCALCULANDO.Rows[0]["CONNECTION_ID"].ToString();

                                // Single quotes in the user name are doubled so the name fits
                                // inside the string literal of the connection-list query.
                                string selectSA_CONN_LIST = $"select Number as Number,connection_property('Userid', Number) as UserID from sa_conn_list() as conn where Number = {Convert.ToInt64(connectionId)} and UserID = '{usuario.Replace("'", "''")}'";
                                DataTable dtSA_CONN_LIST = iConexao.getDadosSelect(selectSA_CONN_LIST, "sa_conn_list");
                                try
                                {
                                    if (dtSA_CONN_LIST.Rows.Count > 0)
                                        flag1 = true;
                                }
                                finally
                                {
                                    if (dtSA_CONN_LIST != null) dtSA_CONN_LIST.Dispose();
                                }
                            }
                        }
                    }
                    // No EFCALCULANDO row, or no matching live connection, leaves flag1 false and
                    // allows sending.
                    enviaGarveLia = !flag1;
                }
                catch
                {
                    enviaGarveLia = false;
                }
            }
            return enviaGarveLia;
        }

        /// <summary>
        /// The listed status codes become IgnoreAction and every other code becomes Error. For
        /// example, 404 gives IgnoreAction, while 401 and 500 give Error.
        /// </summary>
        private GeneralReturns definirRetornoStatus(System.Net.HttpStatusCode aResponseStatusCode)
        {
            GeneralReturns retornoEnvio;

            switch (aResponseStatusCode)
            {
                case System.Net.HttpStatusCode.BadRequest:
                case System.Net.HttpStatusCode.PaymentRequired:
                case System.Net.HttpStatusCode.NotFound:
                case System.Net.HttpStatusCode.MethodNotAllowed:
                case System.Net.HttpStatusCode.NotAcceptable:
                case System.Net.HttpStatusCode.LengthRequired:
                case System.Net.HttpStatusCode.RequestUriTooLong:
                case System.Net.HttpStatusCode.NotImplemented:
                case System.Net.HttpStatusCode.HttpVersionNotSupported:
                    retornoEnvio = GeneralReturns.IgnoreAction;
                    break;
                default:
                    retornoEnvio = GeneralReturns.Error;
                    break;
            }

            return retornoEnvio;
        }

        private GeneralReturns processaEnvioGarvelia()
        {
            GeneralReturns retorno = GeneralReturns.Error, retornoMontaJson;
            string selectDct = "";
            string strJSon = "";
            bool ignoraQuebralinha = false;
            bool envioOk = false;
            System.Net.HttpStatusCode statusResposta;

            // The table name is compared in upper case, so any casing of EFPRODUTOS sets the flag
            // passed to montarSelect.
            if (iDadosAcao.iDadosTabela.isNomeTabela.ToUpper().Equals("EFPRODUTOS")) ignoraQuebralinha = true;

            // The select is built before the permission check, so it is built even when sending is
            // then refused.
            selectDct = this.montarSelect(ignoraQuebralinha);
            if (this.isPermiteEnvioGarveLia())
            {
                retornoMontaJson = iControleXml.MontarJson(selectDct, out strJSon, false);
                // RecordNotFound counts as Success, because there is nothing to send. A failed
                // send is mapped from the HTTP status returned through the out parameter.
                switch (retornoMontaJson)
                {
                    case GeneralReturns.Success:
                        envioOk = iOnvio.EnviarDadosGarvelia(strJSon, this.iDadosAcao, out statusResposta);
                        if (envioOk) retorno = GeneralReturns.Success;
                        else retorno = definirRetornoStatus(statusResposta);
                        break;
                    case GeneralReturns.RecordNotFound:
                        retorno = GeneralReturns.Success;
                        break;
                    default:
                        retorno = GeneralReturns.Error;
                        break;
                }
            }
            else
            {
                // Refused permission is reported as Error.
                retorno = GeneralReturns.Error;
            }
            return retorno;
        }

        /// <summary>
        /// Waits for the priority table, then builds the select and the XML, and sends only when
        /// the XML builder reports rows. With no rows it returns Success without a request. A stop
        /// during the wait returns AbortRequest and stores the message in isErro. finaliza does not
        /// act on AbortRequest, so no error row is written for it.
        /// </summary>
        protected virtual GeneralReturns processaEnvioDA()
        {
            GeneralReturns retorno = GeneralReturns.Error;
            string xmlValues = "";
            string selectDct = "";
            try
            {
                string mensagerm;

                if (!this.aguardarGrupoPrincipal())
                {
                    // The timer covers building the select, building the XML and sending. A run of
                    // 4.5 seconds is logged; a run of 2 seconds is not.
                    DateTime inicioMontaSelect = DateTime.Now;
                    selectDct = this.montarSelect();
                    if (this.montarXml(selectDct, out xmlValues) == BuildXMLResult.HasRows)
                    {
                        retorno = enviarXml(xmlValues);
                    }
                    else
                    {
                        retorno = GeneralReturns.Success;
                    }

                    DateTime fim = DateTime.Now;
                    if ((fim - inicioMontaSelect).TotalSeconds > 3)
                    {
                        this.iGravaLog.gravarLog("Tempo total de execução " + (fim - inicioMontaSelect).ToString(), 1L, 0L);
                    }
                }
                else
                {
                    mensagerm = "Transmissão interrompida enquanto aguardava tabela prioritária.";
                    this.iGravaLog.gravarLog(mensagerm, 1L, 0L);
                    this.iDadosAcao.isErro = mensagerm;
                    retorno = GeneralReturns.AbortRequest;
                }

            }
            catch (OutOfMemoryException erroMemoria)
            {
                // Only the Publications group turns an out-of-memory failure into Warning with a
                // message for the user. Every other group stays at Error.
                if (iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.Publications)
                {
                    retorno = GeneralReturns.Warning;
                    iDadosAcao.isMensagemPersolizadaLimiteRequisicoes = "Não foi possível publicar este documento. Reinicie o computador em que está instalado o Agente de Comunicação e tente republicar. Caso o problema persistir tente iniciar o Agente em uma máquina com maior capacidade de memória.";               
                }
                iGravaLog.gravarLog("Memoria insuficiente para montar dados : " + erroMemoria.Message, 1, 0L);
            }
            catch (Exception exception1)
            {
                // Any other failure is logged and leaves the result at Error.
                this.iGravaLog.gravarLog("Erro montando dados : " + exception1.Message, 1L, 0L);
            }
            return retorno;
        }

        /// <summary>
        /// The action data and its table and action codes are copied into iIntegra and its log
        /// before building. The payload is sent only when the builder returns a count above zero;
        /// otherwise the result is Success with no request.
        /// </summary>
        private GeneralReturns processaEnvioIntegra()
        {
            GeneralReturns retorno = GeneralReturns.Error;
            string selectDct = "";
            string xmlValues = "";
            iIntegra.iDadosAcao = iDadosAcao;
            this.iIntegra.iGravaLog.iiTabela = this.iDadosAcao.iDadosTabela.iTransferTables;
            this.iIntegra.iGravaLog.ilCodigoAcao = this.iDadosAcao.ilCodigoAcao;
            try
            {
                DateTime inicioMontaSelect = DateTime.Now;
                selectDct = this.montarSelect();
                if (this.montarXmlIntegra(selectDct, out xmlValues) > 0L)
                {
                    retorno = this.enviarXmlIntegra(xmlValues);
                }
                else
                {
                    retorno = GeneralReturns.Success;
                }

                DateTime fim = DateTime.Now;

                if ((fim - inicioMontaSelect).TotalSeconds > 3)
                {
                    this.iGravaLog.gravarLog("Tempo total de execução " + (fim-inicioMontaSelect).ToString(), 1L, 0L);
                }
            }
            catch (Exception exception1)
            {
                this.iGravaLog.gravarLog("Erro montando dados : " + exception1.Message, 1L, 0L);
            }
            return retorno;
        }

        /// <summary>
        /// Only Error writes a row. Success, Warning, AbortRequest, IgnoreAction and None write
        /// nothing.
        /// </summary>
        protected void finaliza(GeneralReturns alStatus)
        {
            if (alStatus == GeneralReturns.Error)
            {
                this.inserirErro();
            }
        }

        public virtual void inserirErro()
        {
            DataRow row;
            // The error table is always the DorleVex one, whatever the destination. The
            // empty selection gives the schema for NewRow, and updateDataSet inserts the added
            // row.
            string selectErro = "SELECT CODIGO,CODIGO_TABELA,CODIGO_ACAO,CLAUSULA_ERRO,CODIGO_GRUPO, CODI_EMP, MENSAGEM, VERSAO_AGENTE FROM BETHADBA." + Selects.getNomeTabelaErros(DestinationType.DorleVex);
            using (System.Data.DataSet dtErro = iConexao.getDataSetSelect(selectErro, "ERRO"))
            {
                // CODIGO is not filled here. The row carries the table, action, clause, group,
                // company, the message from isErro and a fixed agent version text.
                row = dtErro.Tables["ERRO"].NewRow();
                row["CODIGO_TABELA"] = this.iDadosAcao.iDadosTabela.iTransferTables;
                row["CODIGO_ACAO"] = this.iDadosAcao.ilCodigoAcao;
                row["CLAUSULA_ERRO"] = this.iDadosAcao.isClausula;
                row["CODIGO_GRUPO"] = this.iDadosAcao.iDadosTabela.iExecutionGroup;
                row["CODI_EMP"] = this.iDadosAcao.ilCodigoEmpresa;
                row["MENSAGEM"] = this.iDadosAcao.isErro;
                row["VERSAO_AGENTE"] = "9.21";

                dtErro.Tables["ERRO"].Rows.Add(row);

                iConexao.updateDataSet(dtErro, "ERRO", selectErro);
            }
        }

        /// <summary>
        /// Only assigns references and creates nothing. It has to run again after iDadosAcao or
        /// iConexao is replaced, or the helpers keep using the old objects.
        /// </summary>
        protected void inicializa()
        {
            this.iControleMontarSelect.iConexao = this.iConexao;
            this.iControleMontarSelect.iDadosAcao = this.iDadosAcao;
            this.iControleXml.iConexao = this.iConexao;
            this.iControleXml.iDadosAcao = this.iDadosAcao;
            this.iControleRecebimentoInformacoes.iDadosAcao = this.iDadosAcao;
            this.iControleRecebimentoInformacoes.iConexao = this.iConexao;
            this.iControleRecebimentoInformacoes.iControleMontasSelect = this.iControleMontarSelect;
            this.iAcaoCargaInicial.iConexao = this.iConexao;
            this.iAcaoCargaInicial.iGravaLog = this.iGravaLog;
            this.iControleRequisicao.iGravaLog = this.iGravaLog;
            this.iControleRequisicao.iControleStatusGrupo = this.iControleStatusGrupo;
            this.iControleRequisicao.iDadosAcao = this.iDadosAcao;
        }

        protected string montarSelect(bool abFirst = false)
        {
            // abFirst is passed straight through. Only the Garvelia send path sets it, and only
            // for EFPRODUTOS.
            string strSelect = this.iControleMontarSelect.montarSelect(abFirst);
            return strSelect;
        }

        protected BuildXMLResult montarXml(string asSelect, out string asRetorno)
        {
            return iControleXml.MontarXml(asSelect, out asRetorno);
        }

        /// <summary>
        /// The returned count decides whether anything is sent. Zero or less means nothing to send.
        /// </summary>
        private long montarXmlIntegra(string asSelect, out string asRetorno)
        {
            long outrosResultados = 0L;

            outrosResultados = this.iControleXml.MontarXmlIntegra(asSelect, out asRetorno);
            return outrosResultados;
        }

        /// <summary>
        /// Keeps only the overall result and drops the detailed XmlReturns code and the reply text.
        /// </summary>
        protected GeneralReturns enviarXml(string asXml)
        {
            XmlReturns codigoRetorno;
            return this.enviarXml(asXml, out codigoRetorno);
        }

        private GeneralReturns enviarXml(string asXml, out XmlReturns alCodigoRetorno)
        {
            return this.iControleRequisicao.enviarXml(asXml, out string asRetorno, out alCodigoRetorno);
        }

        private GeneralReturns enviarXmlIntegra(string asXml)
        {
            // An Error from the Integra send also marks the group status WithError, as well as
            // returning Error.
            GeneralReturns retornoEnvio = this.iControleRequisicao.enviarXmlIntegra(asXml);
            if (retornoEnvio == GeneralReturns.Error)
            {
                this.iControleStatusGrupo.atualizaStatusGrupo(ExecutionGroupStatus.WithError);
            }
            return retornoEnvio;
        }

        /// <summary>
        /// The helpers still point to the previous DadosAcao until the next entry point calls
        /// inicializa.
        /// </summary>
        public virtual void criarAcaoPadrao()
        {
            this.iDadosAcao = new DadosAcao();
        }

        protected virtual GeneralReturns processaExclusaoGarveLia()
        {
            GeneralReturns retorno = GeneralReturns.Error;
            bool excluidoOk;
            System.Net.HttpStatusCode statusResposta;
            string clausula = "";

            // Quotes the value inside the clause text so it is parsed as a string. For example,
            // {"clausula":[{"valor":123}]} becomes {"clausula":[{"valor":"123"}]}, and then
            // clausula[0].valor gives "123". The clause must hold that path; otherwise parsing or
            // the ToString call throws and the exception leaves this method.
            string strClausulaAux = iDadosAcao.isClausula.Replace("valor\":", "valor\":\"").Replace("}]}", "\"}]}");
            JObject jClausulaAux = JObject.Parse(strClausulaAux);
            var wSelect = jClausulaAux.SelectToken("clausula[0].valor");
            clausula = wSelect.ToString();

            // A failed delete is mapped from the HTTP status in the same way as a failed send.
            excluidoOk = iOnvio.ExcluirDadosGarveLia(clausula, this.iDadosAcao, out statusResposta);
            if (excluidoOk)
            { 
                retorno = GeneralReturns.Success;
            }
            else
            {
                retorno = definirRetornoStatus(statusResposta);
            }

            return retorno;
        }


        /// <summary>
        /// Only DorleVex and Garvelia deletes are handled. Every other destination returns None, so
        /// no error row is written.
        /// </summary>
        protected virtual GeneralReturns processaExclusao(DestinationType ai_tipo_destino)
        {
            GeneralReturns retorno = GeneralReturns.None;
            switch (ai_tipo_destino)
            {
                case DestinationType.DorleVex:
                    retorno = this.processaExclusaoDA();
                    break;
                case DestinationType.Garvelia:
                    retorno = this.processaExclusaoGarveLia();
                    break;
            }
            return retorno;
        }

        private GeneralReturns processarRecebimentoAuditor()
        {
            GeneralReturns retorno = GeneralReturns.Error;
            return retorno;
        }

        private GeneralReturns processaEnvioAuditorASIS()
        {
            GeneralReturns retorno = GeneralReturns.Error;
            return retorno;
        }

    }
}
