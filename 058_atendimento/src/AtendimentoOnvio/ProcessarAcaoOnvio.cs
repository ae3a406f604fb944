/*
 * Carries out Onvio actions for one table: outbound sends, deletions, inactivations, error
 * recording and inbound receipt. Before a send, aguardarGrupoPrincipal asks the database whether
 * the action must be held back. If it need not be, a select is built, rendered to XML or JSON and
 * posted through the request controller, and for certain execution groups publication or note
 * download follows a success. Receipt builds a query parameter from the highest stored control
 * value, fetches the data, then updates the local table using the endpoint the request returns.
 * The typed properties cast the base class's shared fields to the Onvio types, so those fields
 * must hold Onvio instances.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using atendimento.AtendimentoOnvio.Publicacao;
using atendimento.Enums;

namespace atendimento.AtendimentoOnvio
{
  public  class ProcessarAcaoOnvio : ProcessarAcao
    {
        /// <summary>
        /// Casts the base action data; criarAcaoPadrao creates a DadosAcaoOnvio so that this cast
        /// succeeds.
        /// </summary>
        protected DadosAcaoOnvio iDadosAcaoOnvio
        {
            get { return (DadosAcaoOnvio)iDadosAcao; }
        }
        protected ControleRequisicaoOnvio iControleRequisicaoOnvio
        {
            get { return (ControleRequisicaoOnvio)iControleRequisicao; }
        }
        protected ControleMontarSelectOnvio iControleMontarSelectOnvio
        {
            get { return (ControleMontarSelectOnvio)iControleMontarSelect; }
        }
        public ProcessarAcaoOnvio()
        {
            // Installs the Onvio initial-load, select, XML and receipt components into the base
            // fields that the typed properties and processing methods read.
            iAcaoCargaInicial = new AcaoCargaInicialOnvio();
            iControleMontarSelect = new ControleMontarSelectOnvio();
            iControleXml = new ControleXmlOnvio();
            iControleRecebimentoInformacoes = new ControleRecebimentoInformacoesOnvio();
        }
        /// <summary>
        /// Returns true when the send must be held back. The database is queried only when no
        /// accounting GUID is known yet. In that case the GUIDs are loaded from the register, any
        /// that are found are stored in the action data, and DSDBA.FG_GET_STATUS_INSERIR_ACAO_ONVIO
        /// is asked for a status. When iGuidContabil is already set, the method returns false
        /// without querying.
        /// </summary>
        protected override bool aguardarGrupoPrincipal()
        {
            bool lbRetorno = true;
            StringBuilder loStb = new StringBuilder();
            Guid loGuidRetornoCadastro = Guid.Empty;
            Guid loGuidRetornoOnvio = Guid.Empty;
            string lsGuid = "";
            string lsGuidOnvio = "";
            if (iDadosAcaoOnvio.iGuidContabil == Guid.Empty)
            {
                iControleMontarSelectOnvio.buscarGuidsCadastro(out loGuidRetornoCadastro, out loGuidRetornoOnvio);
                if (loGuidRetornoCadastro != Guid.Empty)
                {
                    iDadosAcaoOnvio.iGuidContabil = loGuidRetornoCadastro;
                    // Each GUID is quoted and upper-cased to form an SQL literal; a GUID that is
                    // missing becomes the NULL keyword.
                    lsGuid = "'" + iDadosAcaoOnvio.iGuidContabil.ToString().ToUpper() + "'";
                }
                else
                {
                    lsGuid = "NULL";
                }
                // Without an Onvio GUID the accounting argument is passed again as the second one.
                lsGuidOnvio = lsGuid;
                if (loGuidRetornoOnvio != Guid.Empty)
                {
                    iDadosAcaoOnvio.iGuidOnvio = loGuidRetornoOnvio;
                    lsGuidOnvio = "'" + iDadosAcaoOnvio.iGuidOnvio.ToString().ToUpper() + "'";
                }
                loStb.Length = 0;
                loStb.Append("SELECT DSDBA.FG_GET_STATUS_INSERIR_ACAO_ONVIO(");
                loStb.Append((int)iDadosAcaoOnvio.iDadosTabela.iTransferTables);
                // The accounting GUID and the Onvio GUID are passed as the two GUID arguments of
                // the function.
                loStb.Append(", " + lsGuid);
                loStb.Append(", " + lsGuidOnvio);
                loStb.Append(", " + iDadosAcaoOnvio.ilCodigoEmpresa);
                loStb.Append(", " + iDadosAcaoOnvio.ilIFilial);
                loStb.Append(", " + iDadosAcaoOnvio.ilCodigoAcao);
                loStb.Append(") AS STATUS ");
                // DUMMY supplies the single row needed to evaluate the function.
                loStb.Append("FROM DSDBA.DUMMY");
                using (DataTable loDataTable = iConexao.getDadosSelect(loStb.ToString(), "get_status_acao"))
                {
                    // If there is no row or the status is NULL, lbRetorno stays true, so the
                    // caller aborts the send.
                    if ((loDataTable.Rows.Count > 0) && !(loDataTable.Rows[0]["STATUS"] is DBNull))
                    {
                        // For example, STATUS 0 gives false and the send proceeds, while STATUS 2
                        // gives true and the send waits.
                        lbRetorno = !(0 == Convert.ToInt32(loDataTable.Rows[0]["STATUS"]));
                    }
                }
            }
            else
            {
                lbRetorno = false;
            }
            return lbRetorno;
        }

        /// <summary>
        /// Only the AtendimentoOnvio destination is handled; any other destination yields Error.
        /// </summary>
        protected override GeneralReturns processaEnvio(DestinationType ai_tipo_destino)
        {
            GeneralReturns llRetorno = GeneralReturns.Error;
            if (ai_tipo_destino == DestinationType.AtendimentoOnvio)
            {
                llRetorno = processaEnvioDA();
            }
            return llRetorno;
        }

        /// <summary>
        /// Sends an empty body with an XML content type, but only when the action has an endpoint.
        /// Without an endpoint the result is RecordNotFound, and any destination other than
        /// AtendimentoOnvio gives Error.
        /// </summary>
        protected override GeneralReturns processaExclusao(DestinationType ai_tipo_destino)
        {
            GeneralReturns llRetorno = GeneralReturns.Error;
            if (ai_tipo_destino == DestinationType.AtendimentoOnvio)
            {
                if (!String.IsNullOrEmpty(iDadosAcaoOnvio.isEndPoint))
                {
                    llRetorno = iControleRequisicaoOnvio.enviarRequisicao("", "application/xml");
                }
                else
                {
                    llRetorno = GeneralReturns.RecordNotFound;
                }
            }
            return llRetorno;
        }

        /// <summary>
        /// Turns the action clause into a JSON body and sends it with PUT to the table's PUT
        /// endpoint with "/inactivate" appended. If the body cannot be built, the builder's result
        /// is returned unchanged. When the request fails, its codigoAdicional is mapped to a
        /// GeneralReturns, falling back to Error.
        /// </summary>
        protected override GeneralReturns processaDesativacao()
        {
            GeneralReturns llRetorno = GeneralReturns.Error;
            string lsEndpoint;
            string lsBody;
            Retorno loRetorno;
            ControleClausulas loClausula = new ControleClausulas();
            llRetorno = loClausula.montarJsonDadosClausula(iDadosAcaoOnvio.isClausula, out lsBody);
            if(llRetorno == GeneralReturns.Success)
            {
                lsEndpoint = iControleRequisicaoOnvio.getEndpointDadosTabela(RequisicaoRESTFul.EMethod.PUT) + "/inactivate";
                loRetorno = iControleRequisicaoOnvio.enviarRequisicaoJson(lsEndpoint, lsBody, RequisicaoRESTFul.EMethod.PUT);
                if (loRetorno.sucesso)
                {
                    llRetorno = GeneralReturns.Success;
                }
                else
                {
                    llRetorno = UtilGeneralReturns.TryParse(loRetorno.codigoAdicional, GeneralReturns.Error);
                }
            }
            return llRetorno;
        }

        /// <summary>
        /// Appends one row to the Onvio error table. The select gives the DataSet the table's
        /// columns so that NewRow has the right schema, and the same select text is passed to
        /// updateDataSet to write the new row back.
        /// </summary>
        public override void inserirErro()
        {
            StringBuilder loStb = new StringBuilder();
            DataRow loDR;
            loStb.Length = 0;
            loStb.Append("SELECT CODIGO, ");
            loStb.Append("CODIGO_GRUPO, CODIGO_TABELA, CODIGO_ACAO, CLAUSULA_ERRO, GUID_CONTABIL, CODI_EMP, MENSAGEM, VERSAO_AGENTE, PERMITE_REENVIO");
            loStb.Append(" FROM BETHADBA." + Selects.getNomeTabelaErros(DestinationType.AtendimentoOnvio));
            using (DataSet loDataSet = iConexao.getDataSetSelect(loStb.ToString(), "ERRO"))
            {
                loDR = loDataSet.Tables["ERRO"].NewRow();
                loDR["CODIGO_GRUPO"] = iDadosAcao.iDadosTabela.iExecutionGroup;
                loDR["CODIGO_TABELA"] = iDadosAcao.iDadosTabela.iTransferTables;
                loDR["CODIGO_ACAO"] = iDadosAcao.ilCodigoAcao;
                loDR["CODI_EMP"] = iDadosAcao.ilCodigoEmpresa;
                // Initial loads record the failing clause; every other action type records the
                // accounting GUID instead.
                if (iDadosAcao.ilAcao == ActionType.InitialLoad)
                {
                    loDR["CLAUSULA_ERRO"] = iDadosAcao.isClausula;
                }
                else
                {
                    loDR["GUID_CONTABIL"] = ((DadosAcaoOnvio)iDadosAcao).iGuidContabil;
                }
                loDR["MENSAGEM"] = iDadosAcao.isErro;
                loDR["VERSAO_AGENTE"] = "9.21";
                // The boolean resend flag is stored as 1 or 0.
                loDR["PERMITE_REENVIO"] = ((DadosAcaoOnvio)iDadosAcao).ibPermiteReenvio ? 1 : 0;
                loDataSet.Tables["ERRO"].Rows.Add(loDR);
                iConexao.updateDataSet(loDataSet, "ERRO", loStb.ToString());
            }
        }
        /// <summary>
        /// Sends the action as XML unless aguardarGrupoPrincipal asks to wait; in that case the
        /// message is recorded and AbortRequest is returned. MissingRequiredFields and NoRows map
        /// to their GeneralReturns equivalents. HasRows is sent, or is counted as Success without
        /// sending when the table uploads static files (iiUploadStaticFiles is 1). An exception is
        /// logged into isErro and the method returns Error.
        /// </summary>
        protected override GeneralReturns processaEnvioDA()
        {
            GeneralReturns llRetorno = GeneralReturns.Error;
            string lsXML, lsSelect, lsErro;
            try
            {
                if (!aguardarGrupoPrincipal())
                {
                    DateTime loDataInicio = DateTime.Now;
                    lsSelect = montarSelect(false);
                    // Any BuildXMLResult not listed here leaves the result at Error.
                    switch (montarXml(lsSelect, out lsXML))
                    {
                        case BuildXMLResult.MissingRequiredFields:
                            llRetorno = GeneralReturns.MissingRequiredFields;
                            break;
                        case BuildXMLResult.HasRows:
                            if (iDadosAcao.iDadosTabela.iiUploadStaticFiles == 1)
                            {
                                llRetorno = GeneralReturns.Success;
                            }
                            else
                            {
                                llRetorno = enviarXml(lsXML);
                            }
                            break;
                        case BuildXMLResult.NoRows:
                            llRetorno = GeneralReturns.RecordNotFound;
                            break;
                    }
                    if (llRetorno == GeneralReturns.Success)
                    {
                        // Publication tables reuse the same select to publish documents, and the
                        // result of that step replaces Success.
                        if (iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.OnvioPublication)
                        {
                            llRetorno = publicarDocumento(lsSelect);
                        }
                    }

                    DateTime loDataFim = DateTime.Now;
                    if ((loDataFim - loDataInicio).Seconds > 3)
                    {
                        iGravaLog.gravarLog("Tempo total de execução " + (loDataFim - loDataInicio), 1, 0);
                    }
                }
                else
                {
                    lsErro = "Transmissão interrompida enquanto aguardava tabela prioritária.";
                    iGravaLog.gravarLog(lsErro, 1, 0);
                    iDadosAcao.isErro = lsErro;
                    llRetorno = GeneralReturns.AbortRequest;
                }
            }
            catch (Exception e)
            {
                lsErro = "Erro montando dados : " + e.Message + " - " + e.StackTrace;
                iGravaLog.gravarLog(lsErro, 1, 0);
                iDadosAcaoOnvio.isErro = lsErro;
            }
            return llRetorno;
        }
        /// <summary>
        /// JSON counterpart of processaEnvioDA, with the same wait check, timing log and exception
        /// handling. A positive MontarJson result is posted. A non-positive result becomes
        /// RecordNotFound, except AbortRequestDontVerifyRetry, which is returned as is.
        /// </summary>
        protected GeneralReturns processaEnvioOnvio()
        {
            GeneralReturns llRetorno = GeneralReturns.Error;
            string lsJson;
            try
            {
                if (!aguardarGrupoPrincipal())
                {
                    DateTime loDataInicio = DateTime.Now;
                    string lsSelect = montarSelect(false);
                    llRetorno = iControleXml.MontarJson(lsSelect, out lsJson, false);

                    if (llRetorno > 0)
                    { 
                        llRetorno = iControleRequisicaoOnvio.enviarJson(lsJson);
                    }
                    else if (llRetorno != GeneralReturns.AbortRequestDontVerifyRetry)
                    {
                        llRetorno = GeneralReturns.RecordNotFound;
                    }
                    DateTime loDataFim = DateTime.Now;
                    if ((loDataFim - loDataInicio).Seconds > 3)
                    {
                        iGravaLog.gravarLog("Tempo total de execução " + (loDataFim - loDataInicio), 1, 0);
                    }
                }
                else
                {
                    string lsErro;
                    lsErro = "Transmissão interrompida enquanto aguardava tabela prioritária.";
                    iGravaLog.gravarLog(lsErro, 1, 0);
                    iDadosAcao.isErro = lsErro;
                    llRetorno = GeneralReturns.AbortRequest;
                }
            }
            catch (Exception e)
            {
                string lsErro;
                lsErro = "Erro montando dados : " + e.Message + " - " + e.StackTrace;
                iGravaLog.gravarLog(lsErro, 1, 0);
                iDadosAcaoOnvio.isErro = lsErro;
            }

            return llRetorno;
        }
        /// <summary>
        /// Calls inicializa before receiving; destinations other than AtendimentoOnvio return Error
        /// without initialising anything.
        /// </summary>
        public override GeneralReturns processarRecebimento(DestinationType ai_tipo_destino)
        {
            GeneralReturns llRetorno = GeneralReturns.Error;
            if (ai_tipo_destino == DestinationType.AtendimentoOnvio)
            {
                inicializa();
                llRetorno = processaRecebimentoMesmaTabela();
            }
            return llRetorno;
        }
        /// <summary>
        /// Downloads table data from Onvio and writes it locally. Tables with a control column
        /// request only newer records: the highest stored control value becomes the query parameter
        /// name=value. For example, if getNomeParametroColunaChaveAtendimento returns ultimo, a
        /// stored 1500 gives ultimo=1500. Without a control column the request carries no
        /// parameters.
        /// </summary>
        protected override GeneralReturns processaRecebimentoMesmaTabela()
        {
            GeneralReturns llRetorno;
            string lsParam = "";
            llRetorno = GeneralReturns.Success;
            string lsEndPoint;

                //vericar se tem campo de controle
                if (iDadosAcao.iDadosTabela.ibPossuiCampoControleDA)
                {
                    object loUltimoNSU = iControleMontarSelectOnvio.buscarMaiorValorColunaControle();
                    // When no value is stored for an OnvioInvoice table and the database reports a
                    // migration with data, the migration timestamp is used as the starting point
                    // instead.
                    if (((loUltimoNSU is DBNull) &&
                        (iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.OnvioInvoice)) &&
                        isAtendimentoOnvioMigradoComDados())
                    {
                        loUltimoNSU = getDataHoraMigracaoBOXe();
                    }
                    string lsValorUltimoProtocolo = formatarValor(loUltimoNSU);
                    // DBNull formats to an empty string, so a table with no stored value sends no
                    // parameter.
                    if (!String.IsNullOrEmpty(lsValorUltimoProtocolo))
                    {
                        lsParam = iDadosAcao.iDadosTabela.getNomeParametroColunaChaveAtendimento() + "=" + lsValorUltimoProtocolo;
                    }
                    if (iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.API)
                    {
                        iGravaLog.gravarLog("iniciando busca do catalogo de notas", 1, 0);
                    }
                    // The endpoint used by the request is returned and passed on to
                    // atualizarTabela.
                    llRetorno = iControleRequisicaoOnvio.enviarRequisicao(out lsEndPoint, lsParam, "application/xml");
                if (iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.API)
                {
                    iGravaLog.gravarLog("finalizando busca do catalogo de notas", 1, 0);
                }
                if (llRetorno == GeneralReturns.Success)
                    {
                        if (iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.API)
                        {
                            iGravaLog.gravarLog("iniciando atualização do catalogo de notas", 1, 0);
                        }
                        // A failed table update turns Success into Error and so skips the note
                        // download.
                        if (!iControleRecebimentoInformacoes.atualizarTabela(lsEndPoint))
                        {
                            llRetorno = atendimento.Enums.GeneralReturns.Error;
                        }
                        else
                        {
                            if (iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.API)
                            {
                                iGravaLog.gravarLog("finalizando atualização do catalogo de notas", 1, 0);
                            }
                        }
                        // Invoice and API groups then download the note XMLs, and the result of
                        // that download becomes the method's result.
                        if ((llRetorno == GeneralReturns.Success)
                             && ((iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.OnvioInvoice) || (iDadosAcao.iDadosTabela.iExecutionGroup == ExecutionGroup.API))
                            )
                        {
                            llRetorno = processaDownloadXMLNotas();
                        }
                    }
                }
                else
                {
                llRetorno = iControleRequisicaoOnvio.enviarRequisicao(out lsEndPoint, "","application/xml");

                    if (llRetorno == GeneralReturns.Success)
                    {
                    if (!iControleRecebimentoInformacoes.atualizarTabela(lsEndPoint))
                    {
                            llRetorno = atendimento.Enums.GeneralReturns.Error;
                        }
                    }
                }
            return llRetorno;
        }
        /// <summary>
        /// Creates the Onvio-specific action data that iDadosAcaoOnvio and the casts in inserirErro
        /// depend on.
        /// </summary>
        public override void criarAcaoPadrao()
        {
            iDadosAcao = new DadosAcaoOnvio();
        }

        /// <summary>
        /// Converts a control value to query text. A DateTime becomes ISO-8601 with milliseconds
        /// and a literal Z, formatted with the invariant culture; any other value uses ToString;
        /// null gives an empty string.
        /// </summary>
        private string formatarValor(object aoValor)
        {
            string lsRetorno = "";
            if (aoValor != null)
            {
                if (aoValor is DateTime)
                {
                    lsRetorno = ((DateTime)aoValor).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", System.Globalization.CultureInfo.InvariantCulture);
                }
                else 
            {
                    lsRetorno = aoValor.ToString();
                }
            }
            return lsRetorno;
        }

        /// <summary>
        /// Each call builds a new download controller that shares this action's connection, request
        /// controller, log and data.
        /// </summary>
        private GeneralReturns processaDownloadXMLNotas()
        {
            ControleDownloadNotas controleDownload = new ControleDownloadNotas(iArgumento, iConexao,
                (ControleRequisicaoOnvio)iControleRequisicao, iGravaLog, iDadosAcaoOnvio);
            return controleDownload.realizarDownloadXmls();
        }

        /// <summary>
        /// Publication is handed to a new controller, which receives the select that was used for
        /// the send.
        /// </summary>
        private GeneralReturns publicarDocumento(string asSelect)
        {
            ControlePublicacaoDocumentos controlePublicar = new ControlePublicacaoDocumentos(iArgumento, iConexao,
                iControleRequisicaoOnvio, iGravaLog, iDadosAcaoOnvio);
            return controlePublicar.publicarDocumento(asSelect);
        }

        private bool isAtendimentoOnvioMigradoComDados()
        {
            bool lbRetorno;
            InteracaoBanco interacaoBanco = new InteracaoBanco(iConexao);
            lbRetorno = interacaoBanco.isAtendimentoOnvioMigradoComDados();
            return lbRetorno;
        }

        /// <summary>
        /// A download controller is built only to read the migration timestamp; its value is then
        /// formatted by formatarValor like a stored control value.
        /// </summary>
        private object getDataHoraMigracaoBOXe()
        {
            ControleDownloadNotas controleDownload = new ControleDownloadNotas(iArgumento, iConexao,
                (ControleRequisicaoOnvio)iControleRequisicao, iGravaLog, iDadosAcaoOnvio);
            return controleDownload.getDataHoraMigracaoBOXe();
        }
    }
}
