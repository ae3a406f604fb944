/*
 * Applies the eSocial service's answer for a sent batch to the local database and queues whatever
 * must be generated next. gerenciarRetornoEventos walks each returned event answer, or each local
 * event when the batch carries a simulated, converted or imported response. processarEvento
 * records the response code, receipt and occurrences for each event. setEventoValidado switches an
 * event between validated and awaiting adjustment, and any rejection forces the batch status to 3.
 * gerenciarLoteComEventoValidado or gerenciarLoteComEventoInvalidado then handles successor
 * queues, exclusions and XML archiving. processarEventosManualmente replays the same path for
 * events validated by hand, with one transaction per event; the class also signs event XML through
 * two native entry points.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;
using System.Text;
using System.IO;
using ConexoesDBODBC;
using System.Runtime.InteropServices;

namespace atendimento
{
    /// <summary>
    /// The only state kept across calls is ibTemEventoValidado. gerenciarRetornoEventos resets it
    /// and setEventoValidado raises it, so one instance should not process two batches at the same
    /// time.
    /// </summary>
    class ESocialControleEventos
    {

        #region "DLL Assinatura A3"

        /// <summary>
        /// Native signer used by assinarEvento when tipoCertificadoDigital is 2. The certificate is
        /// chosen by its friendly name. The returned string is either the signed XML or an error
        /// text.
        /// </summary>
        [DllImport("TalbeRel.dll", EntryPoint = "AssinarXmlA3")]
        public static extern String AssinarXmlA3(
            String asnome_amigavel,
            String asTag,
            String asXml,
            String asDigest,
            String asSignature,
            String asCanonicalization);

        #endregion

        #region "DLL Assinatura A1"

        /// <summary>
        /// Native signer used by assinarEvento when tipoCertificadoDigital is 1. The certificate
        /// comes from a file path and password. It returns the signed XML or an error text in the
        /// same way as AssinarXmlA3.
        /// </summary>
        [DllImport("TalbeRel.dll", EntryPoint = "AssinarXml")]
        public static extern String AssinarXml(
            String lsCaminho,
            String senha,
            String asTag,
            String asXml,
            String asDigest,
            String asSignature,
            String asCanonicalization);
        #endregion

        /// <summary>
        /// Raised by setEventoValidado whenever an event is validated. gerenciarRetornoEventos
        /// clears it first and reads it afterwards to choose between the validated and invalidated
        /// batch follow-up.
        /// </summary>
        bool ibTemEventoValidado;
        /// <summary>
        /// Batch controller. Its parameters, current company data and loaders are read by
        /// salvarXML, processarEventosManualmente, carregarDadosLote and carregarDadosEvento.
        /// </summary>
        ESocialControleLote iESocialControleLote;

        #region "Propriedades"

        public MultiConexaoSybase iConexao { get; set; }
        public ESocialSQL iESocialSQL { get; set; }
        /// <summary>
        /// In every call in this file, the final argument to inserirLog is true for failure
        /// messages and false for progress messages. The overloads that take a batch or an event
        /// attach the message to it.
        /// </summary>
        public ESocialLog eSocialLog { get; set; }

        #endregion

        #region "Construtor"

        /// <summary>
        /// Leaves iESocialControleLote null. Any path that reaches salvarXML or the
        /// manual-validation members needs an instance built with the four-argument constructor.
        /// </summary>
        public ESocialControleEventos(MultiConexaoSybase aiConexao, ESocialSQL aESocialSQL, ESocialLog aeSocialLog)
        {
            iConexao = aiConexao;
            iESocialSQL = aESocialSQL;
            eSocialLog = aeSocialLog;
        }

        /// <summary>
        /// The only constructor that wires the batch controller, which the XML archiving and
        /// manual-validation paths depend on.
        /// </summary>
        public ESocialControleEventos(MultiConexaoSybase aiConexao, ESocialSQL aESocialSQL, ESocialLog aeSocialLog, ESocialControleLote aeSocialControleLote)
        {
            iConexao = aiConexao;
            iESocialSQL = aESocialSQL;
            eSocialLog = aeSocialLog;
            iESocialControleLote = aeSocialControleLote;
        }

        #endregion

        #region "Gerenciar Retorno"

        /// <summary>
        /// Returns the batch status to store. It starts from aoDadosLote.status, and
        /// setEventoValidado forces it to 3 through the ref on any rejection. It becomes 4 when no
        /// processed event left it at 3. Example: three events where the second is rejected give 3,
        /// and three accepted events give 4. A batch whose IDs match none of the returned nodes
        /// also ends as 4, because nothing cleared the flag.
        /// </summary>
        public int gerenciarRetornoEventos(ESocialDadosLote aoDadosLote, XmlDocument aXMLRetorno) 
        {
            int liRetorno = aoDadosLote.status;
            bool lbEventosValidados = true;

            // Reset for each batch, so the choice of follow-up below reflects only events handled
            // in this call.
            this.ibTemEventoValidado = false;

            // Zero means a real service answer to parse. Any other value is a response code
            // applied to every event without reading XML.
            if (aoDadosLote.retornoSimulacao == 0)
            {
                // Only the first retornoEventos element is read. Each of its children is one event
                // answer whose Id attribute is matched to a local event.
                XmlNodeList lNodeListRetornoEventos = aXMLRetorno.GetElementsByTagName("retornoEventos");
                if (lNodeListRetornoEventos[0].ChildNodes.Count > 0)
                {
                    eSocialLog.inserirLog(aoDadosLote, "Iniciando processamento do retorno de " + lNodeListRetornoEventos[0].ChildNodes.Count + " evento(s)", false);
                    for (int i = 0; i < lNodeListRetornoEventos[0].ChildNodes.Count; i++)
                    {
                        XmlNode lXmlNodeEvento = lNodeListRetornoEventos[0].ChildNodes[i];
                        if (lXmlNodeEvento != null)
                        {
                            string lsId = lXmlNodeEvento.Attributes["Id"].Value;
                            // An answer whose Id matches no event in the batch is skipped without
                            // logging.
                            ESocialDadosEventos leESocialDadosEventos = getDadosEventosByID(aoDadosLote, lsId);
                            if (leESocialDadosEventos != null)
                            {
                                processarEvento(leESocialDadosEventos, lXmlNodeEvento, ref liRetorno, aoDadosLote);
                                if (leESocialDadosEventos.validado == 1)
                                {
                                    // Calculation queues are added per validated event, before the
                                    // batch-level handling runs.
                                    verificaGerarFilaCalculos(leESocialDadosEventos);
                                }
                                // Nothing in this loop lowers liRetorno once it is 3. A single
                                // rejection therefore keeps the flag false for the rest of the
                                // batch, and a batch that arrived with status 3 also ends false
                                // once any event is processed.
                                lbEventosValidados = lbEventosValidados && !(liRetorno == 3);
                            }
                        }
                    }
                }
            }
            else 
            {
                foreach (ESocialDadosEventos leESocialDadosEventos in aoDadosLote.listaDadosLotesEventos) 
                {
                    if (leESocialDadosEventos != null)
                    {
                        // A null node is acceptable here only because processarEvento takes its
                        // non-XML branch whenever retornoSimulacao is non-zero.
                        processarEvento(leESocialDadosEventos, null, ref liRetorno, aoDadosLote);
                        if (leESocialDadosEventos.validado == 1)
                        {
                            verificaGerarFilaCalculos(leESocialDadosEventos);
                        }
                        
                        lbEventosValidados = lbEventosValidados && !(liRetorno == 3);
                    }
                }
            }


            // Status 4 replaces the incoming status whatever it was, as long as no processed event
            // set 3.
            if (lbEventosValidados)
            {
                liRetorno = 4;
            }

            

            // With at least one validated event, the batch goes through successor queues,
            // exclusion handling and XML archiving. Otherwise only exclusion batches of event 3000
            // get any handling.
            if (this.ibTemEventoValidado)
            {
                gerenciarLoteComEventoValidado(aoDadosLote);
            }
            else 
            {
                gerenciarLoteComEventoInvalidado(aoDadosLote);
            }

            return liRetorno;
        }

        /// <summary>
        /// Non-exclusion batches queue their successor events. Exclusion batches are dispatched by
        /// event code, and both kinds then archive the sent XML, plus the returned XML for real
        /// answers. Several branches read listaDadosLotesEventos[0], so the batch must contain at
        /// least one event.
        /// </summary>
        private void gerenciarLoteComEventoValidado(ESocialDadosLote aoDadosLote)
        {
            if (aoDadosLote.exclusao == 0)
            {
                gerarRegistrosFilaEventosSucessores(aoDadosLote);
            }
            else
            {
                switch (aoDadosLote.codigoEventoESocial)
                {
                    case 1000:
                        // For 1000, the exclusion cleanup and re-queue happen only when the first
                        // event has gerarLimpezaDadosESocial 0. With the flag set, only the
                        // archiving below runs.
                        if (aoDadosLote.listaDadosLotesEventos[0].gerarLimpezaDadosESocial == 0)
                        {
                            gerenciarEventoExclusaoTabela(aoDadosLote);
                            // The trailing 1 is passed as aiExclusao to the queue insert.
                            inserirRegitrosFilaEventosGerar(aoDadosLote.codigoEmpresa, aoDadosLote.codigoEventoESocial, 1);
                        }
                        break;
                    case 3000:
                        // Each 3000 event's own validado value decides what its excluded event
                        // gets, and then an exclusion generation of 3000 is queued.
                        gerenciarEventoExclusao3000(aoDadosLote);
                        inserirRegitrosFilaEventosGerar(aoDadosLote.codigoEmpresa, aoDadosLote.codigoEventoESocial, 1);
                        break;
                    case 1005:
                    case 1010:
                    case 1020:
                    case 1030:
                    case 1040:
                    case 1050:
                    case 1060:
                    case 1070:
                        gerenciarEventoExclusaoTabela(aoDadosLote);
                        inserirRegitrosFilaEventosGerar(aoDadosLote.codigoEmpresa, aoDadosLote.codigoEventoESocial, 1);
                        break;
                    default:
                        // Any other code clears only the first event's data record, passing
                        // aiEnviarESocial 1.
                        limparDadosRegistro(aoDadosLote.listaDadosLotesEventos[0].codigoEmpresa, aoDadosLote.listaDadosLotesEventos[0].codigoDadosEventos, 1);
                        break;
                }

            }

            // Type 1 archives dadosLoteEnvio.xmlEnvio. Type 2, the consulted return, is skipped
            // for simulated batches because no service answer was read.
            salvarXML(aoDadosLote, 1);

            if (aoDadosLote.retornoSimulacao == 0)
            {
                salvarXML(aoDadosLote, 2);
            }
        }

        /// <summary>
        /// Only exclusion batches of event 3000 are handled here, through the same per-event
        /// routine. That routine acts only on events whose validado is 1.
        /// </summary>
        private void gerenciarLoteComEventoInvalidado(ESocialDadosLote aoDadosLote)
        {
            if (aoDadosLote.exclusao == 1)
            {
                switch (aoDadosLote.codigoEventoESocial)
                {
                    case 3000:
                        gerenciarEventoExclusao3000(aoDadosLote);
                        break;
                }
            }
        }

        /// <summary>
        /// Each 3000 event carries the event it excluded in dadosEventosExcluidos3000, and events
        /// without it are skipped. The excluded event's code selects the cleanup. Every branch acts
        /// only when the 3000 event itself was validated; the employee group checks that flag
        /// inside its helper.
        /// </summary>
        private void gerenciarEventoExclusao3000(ESocialDadosLote aoDadosLote)
        {
            bool lbValidado;

            foreach(ESocialDadosEventos leEventoESocial in aoDadosLote.listaDadosLotesEventos)
            {
                if (leEventoESocial.dadosEventosExcluidos3000 != null)
                {
                    lbValidado = (leEventoESocial.validado == 1);

                    switch (leEventoESocial.dadosEventosExcluidos3000.eventoESocial)
                    {
                        case 2190:
                        case 2200:
                        case 2205:
                        case 2298:
                        case 2300:
                        case 2306:
                            gerenciarDadosEventoExcluidoEmpregadoByEvento3000(leEventoESocial.dadosEventosExcluidos3000, lbValidado, leEventoESocial);
                            break;
                        case 2206:
                            gerenciarDadosEventoExcluidoEmpregadoByEvento3000(leEventoESocial.dadosEventosExcluidos3000, lbValidado, leEventoESocial);
                            break;
                        // For these codes the excluded record is cleared rather than deleted, and
                        // its own enviarESocial flag is passed along.
                        case 2299:
                        case 2250:
                        case 2399:
                            if (lbValidado)
                            {
                                limparDadosRegistro(leEventoESocial.dadosEventosExcluidos3000.codigoEmpresa, leEventoESocial.dadosEventosExcluidos3000.codigoDadosEventos, leEventoESocial.dadosEventosExcluidos3000.enviarESocial);
                            }
                            break;  
                        default:
                            // Any other excluded code deletes its data event with
                            // aiLimparDadosTabela 1 and its own enviarESocial flag.
                            if (lbValidado)
                            {
                                excluirDadosEventos(leEventoESocial.dadosEventosExcluidos3000.codigoEmpresa, leEventoESocial.dadosEventosExcluidos3000.codigoDadosEventos, 1, leEventoESocial.dadosEventosExcluidos3000.enviarESocial);
                            }
                            break;
                    }


                    // A validated exclusion flagged for resend queues a new generation of the
                    // excluded event's code for that event's company.
                    if (lbValidado && leEventoESocial.dadosEventosExcluidos3000.reenviarDadosEventosExclusao == 1)
                    {
                        inserirRegitrosFilaEventosGerar(leEventoESocial.dadosEventosExcluidos3000.codigoEmpresa, leEventoESocial.dadosEventosExcluidos3000.eventoESocial);
                    }
                }
            }


        }

        /// <summary>
        /// Maps a table event code to the XML element whose iniValid child gives the start of
        /// validity. Any unlisted code returns an empty string, which makes
        /// gerenciarEventoExclusaoTabela skip the competence lookup for that event.
        /// </summary>
        private string getIdentificadorEventoExclusaoTabela(ESocialDadosEventos aoEsocialDadosEventos)
        {
            string lsRetorno = "";
            switch (aoEsocialDadosEventos.codigoEventoESocial)
            {
                case 1000:
                    lsRetorno = "idePeriodo";
                    break;
                case 1010:
                    lsRetorno = "ideRubrica";
                    break;
                case 1040:
                    lsRetorno = "ideFuncao";
                    break;
                case 1030:
                    lsRetorno = "ideCargo";
                    break;
                case 1050:
                    lsRetorno = "ideHorContratual";
                    break;
                case 1005:
                    lsRetorno = "ideEstab";
                    break;
                case 1020:
                    lsRetorno = "ideLotacao";
                    break;
                case 1070:
                    lsRetorno = "ideProcesso";
                    break;
                case 1060:
                    lsRetorno = "ideAmbiente";
                    break;
            }

            return lsRetorno;

        }

        /// <summary>
        /// For each validated event, adds its codigoDadosEventos to a comma list. When the event
        /// XML yields an iniValid value, it also deletes every data event the competence query
        /// returns. Example: validated events 10 and 12 give lsChaves "10,12", and rejected events
        /// are left out of both steps.
        /// </summary>
        private void gerenciarEventoExclusaoTabela(ESocialDadosLote aoDadosLote)
        {
            string lsChaves = string.Empty;
            foreach (ESocialDadosEventos leEventoESocial in aoDadosLote.listaDadosLotesEventos)
            {
                if (leEventoESocial.validado == 1)
                {
                    if (lsChaves == "")
                    {
                        lsChaves = leEventoESocial.codigoDadosEventos.ToString();
                    }
                    else
                    {
                        lsChaves = lsChaves + "," + leEventoESocial.codigoDadosEventos;
                    }

                    string lsData = string.Empty;

                    string lsIdentificadorEvento = getIdentificadorEventoExclusaoTabela(leEventoESocial);

                    if (!string.IsNullOrEmpty(lsIdentificadorEvento))
                    {
                        XmlDocument lXmlDocument = new XmlDocument();

                        if (!string.IsNullOrEmpty(leEventoESocial.xmlEvento))
                        {
                            // LoadXml throws on malformed XML. That exception is not caught in
                            // this method, so it reaches the caller.
                            lXmlDocument.LoadXml(leEventoESocial.xmlEvento);

                            XmlNodeList lXmlNodeListEvento = lXmlDocument.GetElementsByTagName(lsIdentificadorEvento);

                            if (lXmlNodeListEvento != null)
                            {
                                // Only the first element with the mapped tag is read. getTextoNode
                                // returns its iniValid child text, or an empty string when that
                                // child is absent.
                                lsData = getTextoNode(lXmlNodeListEvento[0], "iniValid", string.Empty);
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(lsData))
                    {
                        string lsSQL = iESocialSQL.getSQLSelectEventoTabelaExcluirCompetencia(leEventoESocial);

                        try
                        {
                            using (DataTable ldataTable = iConexao.getDadosSelectWithTransaction(lsSQL, "SELECT_EVENTOS_TABELA_EXCLUIDOS" + leEventoESocial.codigoEmpresa + leEventoESocial.codigoDadosEventos))
                            {
                                foreach (DataRow ldataRow in ldataTable.Rows)
                                {
                                    int liCodigoDadosEventos = Convert.ToInt32(ldataRow["I_DADOS_EVENTOS"]);
                                    // Deleted with aiLimparDadosTabela 0 and aiEnviarESocial 0,
                                    // unlike the 3000 exclusion path.
                                    excluirDadosEventos(leEventoESocial.codigoEmpresa, liCodigoDadosEventos, 0, 0);
                                }
                            }
                        }
                        catch (Exception leErro)
                        {
                            // A failed query is logged and the loop continues with the next event,
                            // so one bad event does not stop the others.
                            this.eSocialLog.inserirLog("Erro ao selecionar evento a ser excluído: " + leErro.Message + ". ESocial ST:" + leErro.StackTrace.ToString(), true);
                        }
                    }
                }

                
            }

            // Only 1010 batches queue their validated keys, through the dedicated list insert,
            // because inserirRegitrosFilaEventosGerar never writes anything for 1010.
            if (aoDadosLote.codigoEventoESocial == 1010 && !string.IsNullOrEmpty(lsChaves))
            {
                inserirFilaEventosGerar1010(aoDadosLote.codigoEmpresa, lsChaves);
            }
        }

        /// <summary>
        /// Queues all comma-separated data-event keys for company aiEmpresa in one statement. A
        /// failure is logged and reported as false instead of thrown.
        /// </summary>
        private bool inserirFilaEventosGerar1010(int aiEmpresa, string asListaDadosEventos)
        {
            bool lbRetorno = true;
            string lsSQL = iESocialSQL.getSQLInserirFilaEventosGerar1010(aiEmpresa, asListaDadosEventos);
            try
            {
                iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                this.eSocialLog.inserirLog("Erro ao inserir fila de exclusão do evento S-1010 da empresa " + aiEmpresa + ": " + leErro.Message, true);
            }

            return lbRetorno;
        }

        /// <summary>
        /// Does nothing unless the 3000 event was validated. The excluded event's code then chooses
        /// between deleting the record and updating the employee first.
        /// </summary>
        private void gerenciarDadosEventoExcluidoEmpregadoByEvento3000(ESocialDadosEventosExcluidos3000 aDadosEventosExcluido3000, bool abValidado, ESocialDadosEventos aDadosEventos3000)
        {
            if (abValidado)
            {
                int liEnviarESocial = 0;
                bool lbEnviadoESocial = false;

                switch (aDadosEventosExcluido3000.eventoESocial)
                {
                    case 2190://Admissão Preliminar
                    case 2200://Admissão
                        // enviarESocial is passed to the deletion and also decides whether 2200
                        // and 2300 are queued again for the company. A value of 0 deletes without
                        // re-queueing.
                        liEnviarESocial = aDadosEventosExcluido3000.enviarESocial;
                        lbEnviadoESocial = (liEnviarESocial == 1);

                        excluirDadosEventos(aDadosEventosExcluido3000.codigoEmpresa, aDadosEventosExcluido3000.codigoDadosEventos, 1, liEnviarESocial);
                        if (lbEnviadoESocial)
                        {
                            inserirRegitrosFilaEventosGerar(aDadosEventosExcluido3000.codigoEmpresa, 2200);
                            inserirRegitrosFilaEventosGerar(aDadosEventosExcluido3000.codigoEmpresa, 2300);
                        }
                        break;
                    case 2205:/*Alteração de Dados Cadastrais */
                        // The employee is updated through chaveTabelaDados first. The data event
                        // is then deleted without clearing the table (0) and with aiEnviarESocial
                        // fixed at 1.
                        setUpdateExcluirEventoRetificacaoEmpregado(aDadosEventosExcluido3000.chaveTabelaDados, 2205);
                        excluirDadosEventos(aDadosEventosExcluido3000.codigoEmpresa, aDadosEventosExcluido3000.codigoDadosEventos, 0, 1);
                        break;
                    case 2206:
                    case 2306:
                        // 2306 is handled exactly like 2206, including passing 2206 to the
                        // employee update.
                        setUpdateExcluirEventoRetificacaoEmpregado(aDadosEventosExcluido3000.chaveTabelaDados, 2206);
                        excluirDadosEventos(aDadosEventosExcluido3000.codigoEmpresa, aDadosEventosExcluido3000.codigoDadosEventos, 0, 1);
                        break;
                    case 2298:
                    case 2300:
                        // Same handling as 2190 and 2200: delete with the original send flag, and
                        // re-queue 2200 and 2300 when that flag is 1.
                        liEnviarESocial = aDadosEventosExcluido3000.enviarESocial;
                        lbEnviadoESocial = (liEnviarESocial == 1);

                        excluirDadosEventos(aDadosEventosExcluido3000.codigoEmpresa, aDadosEventosExcluido3000.codigoDadosEventos, 1, liEnviarESocial);
                        if (lbEnviadoESocial)
                        {
                            inserirRegitrosFilaEventosGerar(aDadosEventosExcluido3000.codigoEmpresa, 2200);
                            inserirRegitrosFilaEventosGerar(aDadosEventosExcluido3000.codigoEmpresa, 2300);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Archives one XML of the batch to disk when a folder is configured, neither data-center
        /// flag is set, and the batch controller reports enough disk space. Every failure,
        /// including a missing folder or a malformed XML, is logged and never thrown.
        /// </summary>
        private void salvarXML(ESocialDadosLote aoDadosLote, int aiTipo)
        {
            if (ESocialConstantes.CAMINHO_SALVAR_XML != "" && !ControleEventLog.ibDataCenter && !iConexao.ibDataCenter)
            {
                try
                {
                    if (iESocialControleLote.ieSocialParametros.ibEspacoDiscoDisponivel)
                    {
                        XmlDocument lXMLPasso = new XmlDocument();
                        StringBuilder lsNomeArquivo = new StringBuilder();
                        lsNomeArquivo.Append(ESocialConstantes.CAMINHO_SALVAR_XML);

                        // A trailing backslash is added so the file name can be appended directly.
                        if (!lsNomeArquivo.ToString().EndsWith(@"\")) lsNomeArquivo.Append(@"\");

                        if (Directory.Exists(lsNomeArquivo.ToString()))
                        {
                            // aiTipo is 1 or 2 here, so the Replace calls turn it into "Envio-" or
                            // "Retorno-". Example: company 7, batch 15 and type 2 produce
                            // "7-15-Retorno-" followed by the send time as ddMMyyyyHHmmssffff and
                            // ".xml".
                            lsNomeArquivo.Append(aoDadosLote.codigoEmpresa.ToString() + "-" + aoDadosLote.codigoLote.ToString() + "-" + aiTipo.ToString().Replace(@"1", "Envio-").Replace(@"2", "Retorno-") + aoDadosLote.dadosLoteEnvio.dataHoraEnvio.ToString("ddMMyyyyHHmmssffff") + ".xml");

                            string lsXML = "";

                            switch (aiTipo)
                            {
                                case 1:
                                    lsXML = aoDadosLote.dadosLoteEnvio.xmlEnvio;
                                    break;
                                case 2:
                                    lsXML = aoDadosLote.dadosLoteEnvio.xmlRetornoConsulta;
                                    break;
                            }

                            // An empty XML string writes no file.
                            if (!string.IsNullOrEmpty(lsXML))
                            {
                                // Loading before saving means malformed text throws here and is
                                // logged by the catch instead of being written.
                                lXMLPasso.LoadXml(lsXML);

                                lXMLPasso.Save(lsNomeArquivo.ToString());
                            }                            
                        }
                        else 
                        {
                            eSocialLog.inserirLog(aoDadosLote, "Caminho para salvar o XML não encontrado.", true);
                        }
                    }
                    else
                    {
                        eSocialLog.inserirLog(aoDadosLote, "Não há espaço suficiente na máquina para salvar os XMLs na pasta indicada.", true);
                    }

                }
                catch (Exception ex)
                {
                    eSocialLog.inserirLog(aoDadosLote, "Erro ao salvar o XML: " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
                }
            }
        }

        /// <summary>
        /// Queues every successor event of the batch for the batch company. For a 1000 batch it
        /// also covers the centralized companies listed in dadosEmpresa. Example: company 5 with
        /// centralized companies 8 and 9 gives the loop 8, 9 and then 5.
        /// </summary>
        private void gerarRegistrosFilaEventosSucessores(ESocialDadosLote aoDadosLote)
        {
            bool lbEmpresaCentralizada = false;
            List<int> llistaEmpresas = new List<int>();

            if (aoDadosLote.codigoEventoESocial == 1000)
            {
                llistaEmpresas = aoDadosLote.dadosEmpresa.listaEmpresasCentralizadas;
            }

            llistaEmpresas.Add(aoDadosLote.codigoEmpresa);

            foreach (int liEmpresa in llistaEmpresas)
            {
                // Any entry other than the batch company is treated as centralized.
                lbEmpresaCentralizada = (liEmpresa != aoDadosLote.codigoEmpresa);

                if (lbEmpresaCentralizada)
                {
                    // A centralized company gets its initial-registration flag set and every
                    // successor except 1000 and 1010. Its rubric flag and queue are handled only
                    // when its rubric codes are not repeated.
                    setCadastramentoInicialEmpresaCentralizadaEnviado(liEmpresa);

                    foreach (int liEvento in aoDadosLote.listaEventosSucessores)
                    {
                        switch (liEvento)
                        {
                            case 1000:
                            case 1010:
                                break;
                            default:
                                inserirRegitrosFilaEventosGerar(liEmpresa, liEvento);
                                break;
                        }

                    }

                    //Inserir fila 1010
                    if (!existeCodigoRepetidoRubricas(liEmpresa))
                    {
                        //Marcar campo Cadastramento Inicial Rubricas Enviado como S
                        setCadastramentoInicialRubricasEnviado(liEmpresa);

                        inserirRegitrosFilaEventosGerar(liEmpresa, 1010);

                    } 
                }
                else
                {
                    foreach (int liEvento in aoDadosLote.listaEventosSucessores)
                    {
                        // The batch company itself gets every successor, with no exceptions.
                        inserirRegitrosFilaEventosGerar(liEmpresa, liEvento);
                    }
                }
            }



        }

        /// <summary>
        /// Only a competenciaReenviarCalculo later than the floor parsed on the next line queues
        /// events 1200 and 1210 for that competence. A default DateTime never passes the check.
        /// </summary>
        private void verificaGerarFilaCalculos(ESocialDadosEventos aeSocialDadosEventos)
        {

            if (aeSocialDadosEventos.competenciaReenviarCalculo > Convert.ToDateTime("1900-01-01"))
            {
                inserirRegitrosFilaEventosGerar(aeSocialDadosEventos.codigoEmpresa, 1200, 0, aeSocialDadosEventos.competenciaReenviarCalculo, new DateTime(), 0);
                inserirRegitrosFilaEventosGerar(aeSocialDadosEventos.codigoEmpresa, 1210, 0, aeSocialDadosEventos.competenciaReenviarCalculo, new DateTime(), 0);
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive ID. Returns the first match, or null when none
        /// matches.
        /// </summary>
        private ESocialDadosEventos getDadosEventosByID(ESocialDadosLote aoDadosLote, string asID) 
        {
            foreach (ESocialDadosEventos leeESocialDadosEvento in aoDadosLote.listaDadosLotesEventos) 
            {
                if(leeESocialDadosEvento.ID == asID) return leeESocialDadosEvento;
            }

            return null;
        }

        /// <summary>
        /// Fills in the response code, description and receipt, replaces the stored occurrences,
        /// decides validity, and then saves the event through gerenciarGravacaoDadosEventos. Real
        /// answers are read from the XML node. Simulated, converted or imported batches take
        /// retornoSimulacao as the response code.
        /// </summary>
        private void processarEvento(ESocialDadosEventos aeSocialDadosEventos, XmlNode aXMLNodeEvento, ref int aiStatusLote, ESocialDadosLote aoDadosLote)
        {
            

            if (aoDadosLote.retornoSimulacao == 0)
            {
                // The answer is found purely by position: the third child three levels below the
                // event node. Its cdResposta and descResposta children must exist, or the indexing
                // or conversion throws.
                XmlNode lNodeRetorno = aXMLNodeEvento.ChildNodes[0].ChildNodes[0].ChildNodes[0].ChildNodes[2];
                if (lNodeRetorno != null)
                {
                    aeSocialDadosEventos.codigoResposta = Convert.ToInt32(lNodeRetorno["cdResposta"].InnerText);
                    aeSocialDadosEventos.descricaoResposta = lNodeRetorno["descResposta"].InnerText;

                    // Old occurrences are removed before new ones are inserted, so the stored list
                    // reflects only this answer.
                    excluirTodasOcorrenciaEvento(aeSocialDadosEventos);

                    eSocialLog.inserirLog(aeSocialDadosEventos, "Processando evento. Resposta = " + aeSocialDadosEventos.codigoResposta, false);

                    switch (aeSocialDadosEventos.codigoResposta)
                    {
                        // 201 validates the event with the receipt read from the sibling node that
                        // follows the answer.
                        case 201:
                            aeSocialDadosEventos.numeroRecibo = getNumeroRecibo(aXMLNodeEvento);
                            setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, aoDadosLote.dadosLoteEnvio.dataHoraEnvio, true);

                            break;
                        // 202 also validates with a receipt, but its occurrences are still stored.
                        // processarOcorrenciasEvento makes no validity decision for 202.
                        case 202:

                            aeSocialDadosEventos.numeroRecibo = getNumeroRecibo(aXMLNodeEvento);
                            setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, aoDadosLote.dadosLoteEnvio.dataHoraEnvio, true);

                            XmlNode lXMLNodeRetornoOlocorrencias = lNodeRetorno["ocorrencias"];
                            if (lXMLNodeRetornoOlocorrencias != null)
                            {
                                processarOcorrenciasEvento(lXMLNodeRetornoOlocorrencias, aeSocialDadosEventos, ref aiStatusLote, aoDadosLote.dadosLoteEnvio.dataHoraEnvio, aoDadosLote.exclusao);
                            }
                            break;
                        // Any other code with occurrences lets them decide validity. Without
                        // occurrences, the description itself is stored as a single occurrence and
                        // the event is rejected.
                        default:
                            XmlNode lXMLNodeOlocorrencias = lNodeRetorno["ocorrencias"];
                            if (lXMLNodeOlocorrencias != null)
                            {
                                processarOcorrenciasEvento(lXMLNodeOlocorrencias, aeSocialDadosEventos, ref aiStatusLote, aoDadosLote.dadosLoteEnvio.dataHoraEnvio, aoDadosLote.exclusao);
                            }
                            else
                            {
                                // Apostrophes are doubled and the text quoted, matching the form
                                // occurrence texts take when they come through getTextoNode.
                                inserirOcorrenciaEvento(aeSocialDadosEventos, aeSocialDadosEventos.codigoResposta, "'" + aeSocialDadosEventos.descricaoResposta.Replace("'", "''") + "'", "''");
                                setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, aoDadosLote.dadosLoteEnvio.dataHoraEnvio, false);
                            }
                            break;
                    }

                    // Runs only when the answer node was found. A missing node leaves the event
                    // neither changed nor saved.
                    gerenciarGravacaoDadosEventos(aeSocialDadosEventos);
                }
            }
            else
            {

                aeSocialDadosEventos.codigoResposta = aoDadosLote.retornoSimulacao;

                // With utilitarioConversao 1 the answer is labeled as import or conversion
                // success. Otherwise the code is mapped to a simulation label: 201 becomes
                // "Sucesso (simulação)" and 401 becomes "Invalidado (simulação)", while other
                // codes stay as digits.
                if (aeSocialDadosEventos.utilitarioConversao == 1)
                {
                    if (aeSocialDadosEventos.importacaoESocial)
                    {
                        aeSocialDadosEventos.descricaoResposta = "Sucesso (importação)";
                        eSocialLog.inserirLog(aeSocialDadosEventos, "(Importarção) Processando evento. Resposta = " + aeSocialDadosEventos.codigoResposta, false);
                    }
                    else
                    {
                        aeSocialDadosEventos.descricaoResposta = "Sucesso (conversão)";
                        eSocialLog.inserirLog(aeSocialDadosEventos, "(Conversão) Processando evento. Resposta = " + aeSocialDadosEventos.codigoResposta, false);
                    }
                }
                else
                {
                    aeSocialDadosEventos.descricaoResposta = aoDadosLote.retornoSimulacao.ToString().Replace("201", "Sucesso (simulação)").Replace("401", "Invalidado (simulação)");
                    eSocialLog.inserirLog(aeSocialDadosEventos, "(Simulação) Processando evento. Resposta = " + aeSocialDadosEventos.codigoResposta, false);
                }

                excluirTodasOcorrenciaEvento(aeSocialDadosEventos);


                // Only 201 validates in this branch. Every other code is stored as an occurrence
                // and the event is rejected.
                if (aeSocialDadosEventos.codigoResposta == 201)
                {

                    if (aeSocialDadosEventos.utilitarioConversao == 1)
                    {
                        if (aeSocialDadosEventos.importacaoESocial)
                        {
                            aeSocialDadosEventos.numeroRecibo = "1.0 Importação";
                        }
                        else
                        {
                            aeSocialDadosEventos.numeroRecibo = "1.0 Conversão";
                        }

                        // For these codes, a receipt kept from the conversion replaces the generic
                        // label when it is present.
                        switch (aeSocialDadosEventos.codigoEventoESocial)
                        {
                            case 1005:
                            case 2190:
                            case 2200:
                            case 2205:
                            case 2206:
                            case 2298:
                            case 2300:
                            case 2306:
                                if (!String.IsNullOrEmpty(aeSocialDadosEventos.numeroReciboConversao))
                                {
                                    aeSocialDadosEventos.numeroRecibo = aeSocialDadosEventos.numeroReciboConversao;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // Builds a synthetic receipt from "1.", the company, the data-event code
                        // and the current time. Once the dashes are removed the time is twelve
                        // digits, yyMMddHHmmss. Example: company 7 and event 42 give "1.7.42."
                        // followed by those digits.
                        aeSocialDadosEventos.numeroRecibo = "1." + aeSocialDadosEventos.codigoEmpresa + "." + aeSocialDadosEventos.codigoDadosEventos + "." + DateTime.Now.ToString("yy-MM-ddHH-mm-ss").Replace(@"-", "").Replace(":", "");
                    }
                    setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, aoDadosLote.dadosLoteEnvio.dataHoraEnvio, true);
                }
                else
                {
                    // The labels set above contain no apostrophes, so the description is only
                    // quoted here.
                    inserirOcorrenciaEvento(aeSocialDadosEventos, aeSocialDadosEventos.codigoResposta, "'" + aeSocialDadosEventos.descricaoResposta + "'", "''");
                    setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, aoDadosLote.dadosLoteEnvio.dataHoraEnvio, false);
                }

                gerenciarGravacaoDadosEventos(aeSocialDadosEventos);
            }
        }

        /// <summary>
        /// Processes each event that the SQL layer lists as validated by hand and still pending,
        /// for the configured web-service type and A3 company. Each row gets its own transaction
        /// and a GUID that tags its log lines. A row is marked 2 on success and -1 when its event
        /// or batch cannot be loaded. Any failure rolls back everything the row did. The loop stops
        /// early when the batch controller says execution should not continue.
        /// </summary>
        public void processarEventosManualmente()
        {
            int liEmpresaLote;
            int liDadosEvento;
            int lintStatusLote;
            bool lbTransacaoOK = false;
            int liResultado = 0;
            int liStatusLoteRetificacao = 0;
            string lsSQL;
            string lsNumeroRecibo;
            string lsUID;
            DateTime ldDataValidado;
            ESocialDadosEventos eventoEsocial = null;
            ESocialDadosLote loteEsocial;

            bool lbTemEventosNaoValidadosLoteAguardandoRetificacao = false;
            bool lbTemEventosAguardandoRetificacaoNaoAguardandoRetificacao = false;

            try
            {
                lsSQL = iESocialSQL.getSQLSelectDadosEventosValidadosManualmentePendentes(iESocialControleLote.ieSocialParametros.iiTipoWebService, iESocialControleLote.ieSocialParametros.iiEmpresaA3);

                // The pending list is read outside any transaction; each row then opens its own.
                using (DataTable datatable = iConexao.getDadosSelect(lsSQL, "SELECT_VALIDADOS_MANUALMENTE"))
                {
                    foreach (DataRow datarow in datatable.Rows)
                    {
                        lsUID = Guid.NewGuid().ToString();

                        liEmpresaLote = Convert.ToInt32(datarow["CODI_EMP"]);
                        lsNumeroRecibo = datarow["NUMERO_RECIBO"].ToString();
                        liDadosEvento = Convert.ToInt32(datarow["I_DADOS_EVENTOS"]);
                        ldDataValidado = Convert.ToDateTime(datarow["DATA_VALIDADO"].ToString());
                        // carregarDadosEvento returns null when no row exists. carregarDadosLote
                        // also returns null while an S-1000 exclusion exists, and either null
                        // sends the row to the -1 path.
                        eventoEsocial = carregarDadosEvento(liEmpresaLote, liDadosEvento);
                        

                        if (eventoEsocial != null)
                        {
                            loteEsocial = carregarDadosLote(liEmpresaLote, eventoEsocial.codigoLote);

                            if (loteEsocial != null)
                            {
                                // The loaded batch keeps only this event, so the batch-level
                                // handling below acts on it alone.
                                loteEsocial.listaDadosLotesEventos.Clear();
                                loteEsocial.listaDadosLotesEventos.Add(eventoEsocial);

                                iConexao.BeginTransaction();

                                eSocialLog.inserirLog("Inicio transaçao validar manualmente: " + lsUID, false);
                                try
                                {
                                    // Set before the work starts, so only an explicit failure or
                                    // an exception below switches the outcome to rollback.
                                    lbTransacaoOK = true;
                                    excluirTodasOcorrenciaEvento(eventoEsocial);

                                    eSocialLog.inserirLog(eventoEsocial, "Processando evento validado manualmente.", false);

                                    // The manual validation row supplies the receipt and the date,
                                    // and tipoValidacao 2 is stored with the event.
                                    eventoEsocial.codigoResposta = 201;
                                    eventoEsocial.descricaoResposta = "Sucesso";
                                    eventoEsocial.numeroRecibo = lsNumeroRecibo;
                                    eventoEsocial.tipoValidacao = 2;

                                    // A throwaway status is passed because setEventoValidado with
                                    // true never changes it. The real batch status is recomputed
                                    // from the other events below.
                                    lintStatusLote = 0;

                                    setEventoValidado(eventoEsocial, ref lintStatusLote, ldDataValidado, true);

                                    if (gerenciarGravacaoDadosEventos(eventoEsocial))
                                    {
                                        lsSQL = iESocialSQL.getSQLBuscarDadosEventosMesmoLote(loteEsocial.codigoEmpresa, loteEsocial.codigoLote, eventoEsocial.codigoDadosEventos);

                                        lbTemEventosNaoValidadosLoteAguardandoRetificacao = false;
                                        lbTemEventosAguardandoRetificacaoNaoAguardandoRetificacao = false;

                                        // Only the first not-validated event returned decides the
                                        // batch status. If it is awaiting adjustment the status is
                                        // 3; otherwise the certificate type picks 5 for type 2 and
                                        // 1 for any other type. When no such event exists the
                                        // status is 4. Row order from the query therefore matters
                                        // when both kinds exist.
                                        using (DataTable ldataTableAux = iConexao.getDadosSelectWithTransaction(lsSQL, "SELECT_DADOS_EVENTOS_MESMO_LOTE_VALIDAR_MANUALMENTE"))
                                        {
                                            foreach (DataRow ldataRowAux in ldataTableAux.Rows)
                                            {
                                                int liValidadoAux = Convert.ToInt32(ldataRowAux["VALIDADO"]);
                                                int liAguardandoAjusteAux = Convert.ToInt32(ldataRowAux["AGUARDANDO_AJUSTE"]);

                                                if ((liAguardandoAjusteAux == 1 && liValidadoAux == 0))
                                                {
                                                    lbTemEventosNaoValidadosLoteAguardandoRetificacao = true;
                                                    break;
                                                }
                                                else if ((liAguardandoAjusteAux == 0 && liValidadoAux == 0))
                                                {
                                                    lbTemEventosAguardandoRetificacaoNaoAguardandoRetificacao = true;
                                                    break;
                                                }
                                            }
                                        }
                                        if (lbTemEventosNaoValidadosLoteAguardandoRetificacao)
                                        {
                                            loteEsocial.status = 3;
                                        }
                                        else if (lbTemEventosAguardandoRetificacaoNaoAguardandoRetificacao)
                                        {
                                            lsSQL = iESocialSQL.getSQLSelectDadosCertificado(liEmpresaLote);

                                            using (DataTable ldataTableCertificado = iConexao.getDadosSelectWithTransaction(lsSQL, "SELECT_CERTIFICADO_VALIDAR_MANUALMENTE"))
                                            {
                                                // Rows[0] is read directly, so a missing certificate
                                                // row throws and the inner catch rolls the
                                                // transaction back.
                                                liStatusLoteRetificacao = Convert.ToInt32(ldataTableCertificado.Rows[0]["TIPO_CERTIFICADO"]);

                                                if (liStatusLoteRetificacao == 2)
                                                {
                                                    loteEsocial.status = 5;
                                                }
                                                else
                                                {
                                                    loteEsocial.status = 1;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            loteEsocial.status = 4; //Finalizado
                                        }

                                        // The follow-up handling and the deletion of repeated
                                        // rejected copies run only after the batch update
                                        // succeeds, inside the same transaction.
                                        if (iESocialControleLote.atualizarLote(loteEsocial, loteEsocial.status))
                                        {
                                            gerenciarLoteComEventoValidado(loteEsocial);
                                            excluirEventosRepetidosInvalidados(eventoEsocial);

                                            liResultado = 2;
                                        }
                                        else
                                        {
                                            lbTransacaoOK = false;
                                        }
                                        
                                    }
                                    else 
                                    {
                                        lbTransacaoOK = false;
                                    }
                                }
                                catch (Exception leErro)
                                {
                                    eSocialLog.inserirLog("Erro ao processar registros de eventos validados manualmente: " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
                                    lbTransacaoOK = false;
                                }
                            }
                            else
                            {
                                // A transaction is still opened, so the -1 update below and the
                                // commit follow the same path as a success.
                                iConexao.BeginTransaction();
                                lbTransacaoOK = true;
                                liResultado = -1;
                            }
                        }
                        else
                        {
                            iConexao.BeginTransaction();
                            lbTransacaoOK = true;
                            liResultado = -1;
                        }


                        // liResultado is not reset per row, but it is read only when lbTransacaoOK
                        // is true. Every path that leaves that flag true has just set a new
                        // result.
                        if (lbTransacaoOK)
                        {
                            try
                            {
                                switch (liResultado)
                                {
                                    case -1:
                                        lsSQL = iESocialSQL.getSQLUpdateDadosEventoValidadoManualmente(liEmpresaLote, liDadosEvento, DateTime.Now, liResultado);
                                        iConexao.executaSQLWithTransaction(lsSQL);
                                        eSocialLog.inserirLog("Processamento de evento validados manualmente concluído com erro.", false);
                                        break;
                                    case 2:
                                        lsSQL = iESocialSQL.getSQLUpdateDadosEventoValidadoManualmente(liEmpresaLote, liDadosEvento, DateTime.Now, liResultado);
                                        iConexao.executaSQLWithTransaction(lsSQL);
                                        eSocialLog.inserirLog(eventoEsocial, "Processamento de evento validados manualmente concluído.", false);
                                        break;
                                }
                            }
                            catch (Exception leErro)
                            {
                                this.eSocialLog.inserirLog("Erro ao concluir eventos validados manualmente: " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
                                lbTransacaoOK = false;
                            }
                        }

                        // A failure in the final status update also rolls back everything the row
                        // did before it.
                        if (lbTransacaoOK)
                        {
                            iConexao.CommitTransaction();

                            eSocialLog.inserirLog("COMMIT transaçao validar manualmente: " + lsUID, false);
                        }
                        else
                        {
                            iConexao.RollbackTransaction();

                            eSocialLog.inserirLog("ROLLBACK transação validar manualmente: " + lsUID, false);
                        }

                        // Checked after the commit or rollback, so stopping never leaves a
                        // transaction open.
                        if (!iESocialControleLote.isContinuarExecucao())
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception leErro)
            {
                this.eSocialLog.inserirLog("Erro ao processar registros de eventos validados manualmente: " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }
        }
        

        /// <summary>
        /// Deletes each repeated, rejected copy that the SQL layer finds for this event, by calling
        /// the database procedure with the company, the copy's code and 1. It uses the open
        /// transaction and has no catch, so a failure reaches the caller; in
        /// processarEventosManualmente that causes a rollback.
        /// </summary>
        public void excluirEventosRepetidosInvalidados(ESocialDadosEventos aeSocialDadosEventos)
        {
            int liDadosEventos;
            
            string lsSQL = iESocialSQL.getSQLSelectEventosRepetidosInvalidados(aeSocialDadosEventos);
            bool lbExcluir;
            string lsSqlVerificarMesmoTipoEnvio;

            using (DataTable ldataTable = iConexao.getDadosSelectWithTransaction(lsSQL, "SELECT_REPETIDOS"))
            {
                foreach (DataRow ldataRow in ldataTable.Rows)
                {
                    liDadosEventos = Convert.ToInt32(ldataRow["I_DADOS_EVENTOS"]);

                    lbExcluir = true;

                    // For 2230, a copy is kept when the same-send-type check returns more than one
                    // row.
                    if (aeSocialDadosEventos.codigoEventoESocial == 2230)
                    {
                        lsSqlVerificarMesmoTipoEnvio = iESocialSQL.getSQLSelectVerificarMesmoTipoEnvioAfastamento(aeSocialDadosEventos.codigoEmpresa, aeSocialDadosEventos.codigoDadosEventos, liDadosEventos);

                        using (DataTable dataTableEnvioAfastamento = iConexao.getDadosSelectWithTransaction(lsSqlVerificarMesmoTipoEnvio, "SELECT_TIPO_ENVIO_AFASTAMENTO"))
                        {
                            if (dataTableEnvioAfastamento.Rows.Count > 1)
                            {
                                lbExcluir = false;
                            }
                        }

                    }

                    if (lbExcluir)
                    {
                        lsSQL = "CALL DSDBA.FG_FO_ESOCIAL_EXCLUIR_DADOS_EVENTOS(" + aeSocialDadosEventos.codigoEmpresa + ", " + liDadosEventos + ", 1);";
                        iConexao.executaSQLWithTransaction(lsSQL);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the batch row is missing or while the controller reports an S-1000
        /// exclusion. Otherwise it builds the batch from the first row with its events, send data,
        /// successor list and the controller's current company data.
        /// </summary>
        public ESocialDadosLote carregarDadosLote(int aiCodigoEmpresa, int aiCodigoLote)
        {
            bool lbContinuar = true;
            ESocialDadosLote loteEsocial = null;

            eSocialLog.inserirLog("Carregando lote da empresa " + aiCodigoEmpresa + " para validação manual.", false);

            string lsSQL = iESocialSQL.getSQLSelectLote(aiCodigoEmpresa, aiCodigoLote);

            using (DataTable datatable = iConexao.getDadosSelect(lsSQL, "SELECT_LOTE"))
            {
                lbContinuar = !this.iESocialControleLote.existeExclusaoEventoS1000();

                if (lbContinuar)
                {
                    if (datatable.Rows.Count > 0)
                    {
                        int liCodigoEmpresa = Convert.ToInt32(datatable.Rows[0]["CODI_EMP"]);
                        int liCodigoLote = Convert.ToInt32(datatable.Rows[0]["I_LOTE"]);
                        int liCodigoEventoESocial = Convert.ToInt32(datatable.Rows[0]["I_EVENTO_ESOCIAL"]);

                        loteEsocial = new ESocialDadosLote()
                        {
                            codigoEmpresa = liCodigoEmpresa,
                            codigoLote = liCodigoLote,
                            codigoEventoESocial = liCodigoEventoESocial,
                            grupoEventoESocial = Convert.ToInt32(datatable.Rows[0]["GRUPO"]),
                            status = Convert.ToInt32(datatable.Rows[0]["STATUS"]),
                            listaDadosLotesEventos = iESocialControleLote.carregarDadosEventos(liCodigoEmpresa, liCodigoLote),
                            dadosLoteEnvio = iESocialControleLote.carregarDadosLoteEnvio(liCodigoEmpresa, liCodigoLote),
                            listaEventosSucessores = iESocialControleLote.carregarListaEventosESocialSucessores(liCodigoEventoESocial, liCodigoEmpresa),
                            dadosEmpresa = iESocialControleLote.ieSocialDadosEmpresa,
                            exclusao = Convert.ToInt32(datatable.Rows[0]["LOTE_EXCLUSAO"])
                        };
                    }
                }
                
            }

            return loteEsocial;
        }

        /// <summary>
        /// Builds one event from the first row, or returns null when there is no row. A DBNull in
        /// any column passed to Convert.ToInt32 or Convert.ToDateTime throws. The excluded-event
        /// data is derived from the stored XML and the event code.
        /// </summary>
        private ESocialDadosEventos carregarDadosEvento(int aiCodigoEmpresa, int aiCodigoDadosEvento)
        {
            string lsSQL = "";
            ESocialDadosEventos dadosEvento = null;

            lsSQL = iESocialSQL.getSQLSelectDadosEvento(aiCodigoEmpresa, aiCodigoDadosEvento);

            eSocialLog.inserirLog("Carregando dados evento de código " + aiCodigoDadosEvento + " da empresa " + aiCodigoEmpresa + " para validação manual.", false);

            using (DataTable ldataTable = iConexao.getDadosSelect(lsSQL, "SELECT_DADOS_EVENTO"))
            {
                if (ldataTable.Rows.Count > 0)
                {
                    int liCodigoEmpresa = Convert.ToInt32(ldataTable.Rows[0]["CODI_EMP"]);
                    int liCodigoDadosEventos = Convert.ToInt32(ldataTable.Rows[0]["I_DADOS_EVENTOS"]);
                    int liCodigoEventoESocial = Convert.ToInt32(ldataTable.Rows[0]["I_EVENTO_ESOCIAL"]);
                    string lsXMLEvento = ldataTable.Rows[0]["XML_EVENTO"].ToString();

                    dadosEvento = new ESocialDadosEventos
                    {
                        codigoEmpresa = liCodigoEmpresa,
                        codigoDadosEventos = liCodigoDadosEventos,
                        codigoESocial = ldataTable.Rows[0]["CODIGO_ESOCIAL"].ToString(),
                        codigoEventoESocial = liCodigoEventoESocial,
                        tipoEnvio = Convert.ToInt32(ldataTable.Rows[0]["TIPO_ENVIO"]),
                        tabelaDados = ldataTable.Rows[0]["TABELA_DADOS"].ToString(),
                        chaveTabelaDados = ldataTable.Rows[0]["CHAVE_TABELA_DADOS"].ToString(),
                        ID = ldataTable.Rows[0]["ID"].ToString(),
                        xmlEvento = lsXMLEvento,
                        numeroRecibo = ldataTable.Rows[0]["NUMERO_RECIBO"].ToString(),
                        codigoResposta = Convert.ToInt32(ldataTable.Rows[0]["I_RESPOSTA"]),
                        descricaoResposta = ldataTable.Rows[0]["DESCRICAO_RESPOSTA"].ToString(),
                        validado = Convert.ToInt32(ldataTable.Rows[0]["VALIDADO"]),
                        aguardandoAjuste = Convert.ToInt32(ldataTable.Rows[0]["AGUARDANDO_AJUSTE"]),
                        codigoLote = Convert.ToInt32(ldataTable.Rows[0]["I_LOTE"]),
                        listaTabelasRelacionadas = iESocialControleLote.carregarDadosEventosTabelasRelacionadas(liCodigoEmpresa, liCodigoDadosEventos),
                        dadosEventosExcluidos3000 = iESocialControleLote.getDadosEventosExcluido3000(lsXMLEvento, liCodigoEventoESocial),
                        competenciaReenviarCalculo = Convert.ToDateTime(ldataTable.Rows[0]["COMPETENCIA_REENVIAR_CALCULO"]),
                        validarSemRecibo = Convert.ToInt32(ldataTable.Rows[0]["VALIDAR_SEM_RECIBO"]),
                        gerarLimpezaDadosESocial = Convert.ToInt32(ldataTable.Rows[0]["GERAR_LIMPEZA_DADOS_ESOCIAL"]),
                        competenciaInicioValidade = Convert.ToDateTime(ldataTable.Rows[0]["COMPETENCIA_INICIO_VALIDADE"])
                    };
                }
            }

            return dadosEvento;
        }

        #endregion

        #region "Gerenciar Ocorrências"

        /// <summary>
        /// Removes all stored occurrences of the event. A failure is logged and returns false;
        /// processarEvento carries on either way.
        /// </summary>
        private bool excluirTodasOcorrenciaEvento(ESocialDadosEventos aESocialDadosEventos)
        {

            bool lbRetorno = true;

            string lsSQL = iESocialSQL.getSQLDeleteOcorrenciaEventos(aESocialDadosEventos);

            try
            {
                iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                eSocialLog.inserirLog(aESocialDadosEventos, "Erro ao excluír as ocorrências do evento " + aESocialDadosEventos.codigoEventoESocial + " da empresa " + aESocialDadosEventos.codigoEmpresa + " : " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }




            return lbRetorno;
        }

        /// <summary>
        /// Stores each occurrence and, unless the response was 202, decides validity: a single
        /// occurrence goes to validarEventoByOcorrencia and several always reject.
        /// lbExclusaoEmpresa marks a 1000 event that requests data cleanup. In exclusion batches
        /// its occurrences are not stored; instead the first occurrence adds a fixed message once
        /// the batch is at status 3.
        /// </summary>
        private void processarOcorrenciasEvento(XmlNode aXMLNodeOcorrencias, ESocialDadosEventos aeSocialDadosEventos, ref int aiStatusLote, DateTime adDataConclusao, int aiExclusao)
        {
            bool lbExclusaoEmpresa = aeSocialDadosEventos.codigoEventoESocial == 1000 && aeSocialDadosEventos.gerarLimpezaDadosESocial == 1;

            eSocialLog.inserirLog(aeSocialDadosEventos, "Processando ocorrências do evento.", false);
            int liControleOcorrencia = 0;
            foreach (XmlNode node in aXMLNodeOcorrencias.ChildNodes)
            {
                // A missing codigo becomes 0 and missing text becomes the empty quoted string ''.
                // Texts keep the apostrophes doubled by getTextoNode.
                int liCodigoOcorrencia = Convert.ToInt32(getTextoNode(node, "codigo", "0"));
                string lsDescricao =  "'" + getTextoNode(node, "descricao", "") + "'";
                string lsLocalizacao = "'" + getTextoNode(node, "localizacao", "") + "'";

                liControleOcorrencia++;

                // The occurrence is stored except in an exclusion batch for a company cleanup.
                if (aiExclusao == 0 || (aiExclusao == 1 && !lbExclusaoEmpresa)) 
                {
                    inserirOcorrenciaEvento(aeSocialDadosEventos, liCodigoOcorrencia, lsDescricao, lsLocalizacao);
                }

                if (aeSocialDadosEventos.codigoResposta != 202)
                {
                    if (aXMLNodeOcorrencias.ChildNodes.Count == 1)
                    {
                        // With several occurrences the event is rejected on every pass, and the
                        // repeated calls leave the same state.
                        validarEventoByOcorrencia(aeSocialDadosEventos, liCodigoOcorrencia, lsDescricao, adDataConclusao, ref aiStatusLote);
                    }
                    else
                    {
                        setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, adDataConclusao, false);
                    }
                }


                if (aiExclusao == 1)
                {
                    // Checked after the first occurrence's validity decision, so it reflects that
                    // decision or an earlier rejection in the batch.
                    if (lbExclusaoEmpresa && liControleOcorrencia == 1 && aiStatusLote == 3)
                    {
                        inserirOcorrenciaEvento(aeSocialDadosEventos, liCodigoOcorrencia, "'Não foi possível excluir a empresa do ambiente de testes no eSocial.'", "''");
                    }
                }
            }
        }

        /// <summary>
        /// Only a 401 response with occurrence 543, 537 or 1012 can still validate. Any other
        /// response or occurrence rejects the event.
        /// </summary>
        private void validarEventoByOcorrencia(ESocialDadosEventos aeSocialDadosEventos, int aiCodigoOcorrencia, string asDescricao, DateTime adDataConclusao, ref int aiStatusLote)
        {
            if (aeSocialDadosEventos.codigoResposta == 401)
            {
                switch (aiCodigoOcorrencia)
                {
                    case 543:
                        // asDescricao arrives wrapped in quotes. The receipt is the 23 characters
                        // right after the 9-character marker "(Recibo: ". If fewer than 23
                        // characters follow the marker, Substring throws, and nothing in
                        // processarEvento catches it. Without the marker, the event is validated
                        // with whatever receipt it already holds.
                        if (asDescricao.Contains("(Recibo: "))
                        {
                            aeSocialDadosEventos.numeroRecibo = asDescricao.Substring(asDescricao.IndexOf("(Recibo: ") + 9, 23);
                        }

                        setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, adDataConclusao, true);
                        eSocialLog.inserirLog(aeSocialDadosEventos, "Evento com chave duplicada. Validado com numero de recibo da base nacional.", false);

                        break;
                    // 537 validates with a fixed text only when validarSemRecibo is 1. Otherwise
                    // the event is rejected and marked with inclusaoDuplicada.
                    case 537:
                        if (aeSocialDadosEventos.validarSemRecibo == 1)
                        {
                            aeSocialDadosEventos.numeroRecibo = "Validado sem recibo.";
                            setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, adDataConclusao, true);
                            eSocialLog.inserirLog(aeSocialDadosEventos, "Evento com chave duplicada. Validado sem recibo.", false);
                        }
                        else 
                        {
                            aeSocialDadosEventos.inclusaoDuplicada = 1;
                            setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, adDataConclusao, false);
                            eSocialLog.inserirLog(aeSocialDadosEventos, "Evento com chave duplicada.", false);
                        }

                        break;
                    case 1012:
                        setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, adDataConclusao, true);
                        eSocialLog.inserirLog(aeSocialDadosEventos, "Empregador removido com sucesso.", false);
                        break;
                    default:
                        setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, adDataConclusao, false);
                        break;
                }
            }
            else
            {
                setEventoValidado(aeSocialDadosEventos, ref aiStatusLote, adDataConclusao, false);

            }
        }

        /// <summary>
        /// Validation stamps the completion date, clears aguardandoAjuste and raises the class
        /// flag. Rejection sets aguardandoAjuste to 1 and validado to 0, and forces the batch
        /// status to 3. A valid call never lowers the status, so one rejection keeps the batch at
        /// 3.
        /// </summary>
        private void setEventoValidado(ESocialDadosEventos aeSocialDadosEventos, ref int aiStatusLote, DateTime adDataConclusao, bool abValido)
        {
            if (abValido)
            {
                aeSocialDadosEventos.dataHoraConclusao = adDataConclusao;
                aeSocialDadosEventos.aguardandoAjuste = 0;
                aeSocialDadosEventos.validado = 1;

                if (!this.ibTemEventoValidado)
                {
                    this.ibTemEventoValidado = true;
                }
            }
            else
            {
                
                aeSocialDadosEventos.aguardandoAjuste = 1;
                aeSocialDadosEventos.validado = 0;
                aiStatusLote = 3;
            }
        }

        /// <summary>
        /// Reads nrRecibo from the fourth child at the same depth as the answer node. An absent
        /// node gives an empty string, but a present node without nrRecibo throws.
        /// </summary>
        private string getNumeroRecibo(XmlNode aXMLNodeEvento)
        {
            string lsNumeroRecibo = "";

            XmlNode xmlNodeRetorno = aXMLNodeEvento.ChildNodes[0].ChildNodes[0].ChildNodes[0].ChildNodes[3];

            if (xmlNodeRetorno != null)
            {
                lsNumeroRecibo = xmlNodeRetorno["nrRecibo"].InnerText;
            }
            return lsNumeroRecibo;
        }

        /// <summary>
        /// Saves the event and, only when saving worked and the event is validated, queues
        /// follow-ups by event code. Returns the save result, or for 3000 the related-table result.
        /// </summary>
        private bool gerenciarGravacaoDadosEventos(ESocialDadosEventos aESocialDadosEventos)
        {
            bool lbRetorno = atualizarDadosEventos(aESocialDadosEventos);

            if (lbRetorno && aESocialDadosEventos.validado == 1)
            {
                switch (aESocialDadosEventos.codigoEventoESocial)
                {
                    case 3000:
                        lbRetorno = gerenciarTabelasRelacionadasEventoValidado(aESocialDadosEventos);
                        break;
                    case 2300:
                        // Converted 2300 and 2200 events re-queue their own code with the
                        // conversion argument set to 1.
                        if (aESocialDadosEventos.utilitarioConversao == 1)
                        {
                            inserirRegitrosFilaEventosGerar(aESocialDadosEventos.codigoEmpresa, aESocialDadosEventos.codigoEventoESocial, 0, new DateTime(), new DateTime(), 1);
                        }
                        break;
                    case 2200:
                        // 2200 always checks for employees transferred within the group, whether
                        // or not it came from a conversion.
                        inserirFila2200EmpregadosTrasferidoMesmoGrupoEmpresa(aESocialDadosEventos);
                        if (aESocialDadosEventos.utilitarioConversao == 1)
                        {
                            inserirRegitrosFilaEventosGerar(aESocialDadosEventos.codigoEmpresa, aESocialDadosEventos.codigoEventoESocial, 0, new DateTime(), new DateTime(), 1);
                        }
                        break;
                    case 2230:
                        if (aESocialDadosEventos.utilitarioConversao == 1)
                        {
                            inserirFilaEventoDataFimAfastamento(aESocialDadosEventos.codigoEmpresa, aESocialDadosEventos.chaveTabelaDados);
                        }
                        break;
                    case 1210:
                        if (aESocialDadosEventos.utilitarioConversao == 1)
                        {
                            inserirRegitrosFilaEventosGerar(aESocialDadosEventos.codigoEmpresa, aESocialDadosEventos.codigoEventoESocial, 0, aESocialDadosEventos.competenciaCalculo, new DateTime(), 1);
                        }
                        break;
                    case 1200:
                        // A converted 1200 re-queues itself for its competence. A normal 1200
                        // queues 1210 for the same competence only if a 1210 was already sent for
                        // it.
                        if (aESocialDadosEventos.utilitarioConversao == 1)
                        {
                            inserirRegitrosFilaEventosGerar(aESocialDadosEventos.codigoEmpresa, aESocialDadosEventos.codigoEventoESocial, 0, aESocialDadosEventos.competenciaCalculo, new DateTime(), 1);
                        }
                        else if (evento1210EnviadoCompetencia(aESocialDadosEventos))
                        {
                            inserirRegitrosFilaEventosGerar(aESocialDadosEventos.codigoEmpresa, 1210, 0, aESocialDadosEventos.competenciaCalculo);
                        }
                        break;
                }
            }

            return lbRetorno;
        }

        /// <summary>
        /// For each row from the transfer query whose employee is not dismissed (EMPREGADO_DEMITIDO
        /// 0 or less), compares the origin company and employee with the key columns. When both
        /// match, it queues 2200, 2205, 2206 and 2306 for that row's company.
        /// </summary>
        private void inserirFila2200EmpregadosTrasferidoMesmoGrupoEmpresa(ESocialDadosEventos aESocialDadosEventos)
        {
            int liCodigoEmpresa;
            int liCodigoEmpresaChave;
            int liCodigoRegistro;
            int liCodigoEmpresaOrigem;
            int liCodigoRegistroOrigem;
            int liEmpregadoDemitido;

            string lsSQL = iESocialSQL.getSQLEmpregadoTrasferidoMesmoGrupoEmpresa(aESocialDadosEventos.chaveTabelaDados);

            using (DataTable ldataTable = iConexao.getDadosSelectWithTransaction(lsSQL, "EMPREGADOS_TRANSFERIDOS_MES_GRUPO_EMPRESA" + aESocialDadosEventos.codigoDadosEventos.ToString()))
            {
                foreach (DataRow ldataRow in ldataTable.Rows)
                {
                    liEmpregadoDemitido = Convert.ToInt32(ldataRow["EMPREGADO_DEMITIDO"]);

                    if (liEmpregadoDemitido <= 0)
                    {
                        liCodigoEmpresa = Convert.ToInt32(ldataRow["CODI_EMP"]);
                        liCodigoEmpresaOrigem = Convert.ToInt32(ldataRow["EMPRESA_ORIGEM"]);
                        liCodigoRegistroOrigem = Convert.ToInt32(ldataRow["EMPREGADO_ORIGEM"]);
                        liCodigoEmpresaChave = Convert.ToInt32(ldataRow["CODI_EMP_CHAVE"]);
                        liCodigoRegistro = Convert.ToInt32(ldataRow["I_EMPREGADOS_CHAVE"]);

                        if (liCodigoEmpresaOrigem == liCodigoEmpresaChave && liCodigoRegistroOrigem == liCodigoRegistro)
                        {
                            inserirRegitrosFilaEventosGerar(liCodigoEmpresa, 2200);
                            inserirRegitrosFilaEventosGerar(liCodigoEmpresa, 2205);
                            inserirRegitrosFilaEventosGerar(liCodigoEmpresa, 2206);
                            inserirRegitrosFilaEventosGerar(liCodigoEmpresa, 2306);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches only direct child names, ignoring case. The last match wins, and its text is
        /// returned with apostrophes doubled. Example: a child &lt;Codigo&gt;O'1&lt;/Codigo&gt;
        /// with campoBuscar "codigo" returns O''1. With no match, asDefault is returned unchanged.
        /// </summary>
        private string getTextoNode(XmlNode aoNodePai, string campoBuscar, string asDefault)
        {
            string lsValorCampo = asDefault;
            foreach (XmlNode lXmlNode in aoNodePai.ChildNodes)
            {
                if (lXmlNode.Name.ToLower().ToString() == campoBuscar.ToLower())
                {
                    lsValorCampo = lXmlNode.InnerText.Replace("'", "''");
                }
            }
            return lsValorCampo;

        }

        /// <summary>
        /// Writes the event's current fields. A failure is logged and returns false, which stops
        /// the follow-up queues in gerenciarGravacaoDadosEventos.
        /// </summary>
        private bool atualizarDadosEventos(ESocialDadosEventos aESocialDadosEventos)
        {
            bool lbRetorno = true;
            string lsSQL = iESocialSQL.getSQLUpdateEventos(aESocialDadosEventos);
            try
            {
                iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                eSocialLog.inserirLog(aESocialDadosEventos, "Erro ao atualizar o evento " + aESocialDadosEventos.codigoEventoESocial + " da empresa " + aESocialDadosEventos.codigoEmpresa + " : " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }

            return lbRetorno;
        }

        /// <summary>
        /// Descriptions and locations must already be quoted, as every caller here does. A failure
        /// is logged and returns false.
        /// </summary>
        private bool inserirOcorrenciaEvento(ESocialDadosEventos aESocialDadosEventos, int aiCodigoResposta, string asDescricao, string asLocalizacao)
        {

            bool lbRetorno = true;

            string lsSQL = iESocialSQL.getSQLInsertOcorrenciaEventos(aESocialDadosEventos, aiCodigoResposta, asDescricao, asLocalizacao);

            try
            {
                iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                eSocialLog.inserirLog(aESocialDadosEventos, "Erro ao inserir ocorrência do evento " + aESocialDadosEventos.codigoEventoESocial + " da empresa " + aESocialDadosEventos.codigoEmpresa + " : " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }


            return lbRetorno;
        }

        /// <summary>
        /// Only 2200 and 2300 events touch related rows. For each FOAFASTAMENTOS row the table is
        /// updated with flag 1, and the end-of-absence event is queued when that update worked.
        /// Other rows or codes are left alone, and an empty list returns true.
        /// </summary>
        public 
        bool gerenciarTabelasRelacionadasEventoValidado(ESocialDadosEventos aESocialDadosEventos)
        {
            bool lbRetorno = true;

            try
            {
                if (aESocialDadosEventos.listaTabelasRelacionadas.Count > 0)
                {
                    bool lbAfastamento;

                    foreach (ESocialDadosEventosTabelasRelacionadas lDadosEventosTabelasRelacionadas in aESocialDadosEventos.listaTabelasRelacionadas)
                    {
                        lbAfastamento = ((aESocialDadosEventos.codigoEventoESocial == 2200 || aESocialDadosEventos.codigoEventoESocial == 2300) && lDadosEventosTabelasRelacionadas.tabelaDados == "FOAFASTAMENTOS");
                        // && short-circuits, so the update runs only for absence rows of those two
                        // events.
                        if (lbAfastamento && atualizarDadosTabelaRelacionadasEvento(aESocialDadosEventos, aESocialDadosEventos.codigoEventoESocial, lDadosEventosTabelasRelacionadas.tabelaDados, lDadosEventosTabelasRelacionadas.chaveTabelaDados, 1))
                        {
                            inserirFilaEventoDataFimAfastamento(aESocialDadosEventos.codigoEmpresa, lDadosEventosTabelasRelacionadas.chaveTabelaDados);
                        }
                    }
                }
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                eSocialLog.inserirLog(aESocialDadosEventos, "Erro gerenciamento de tabela relacionada(Empresa=" + aESocialDadosEventos.codigoEmpresa + " - Dados Eventos=" + aESocialDadosEventos.codigoDadosEventos + "): " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }

            
            return lbRetorno;
        }

        /// <summary>
        /// An empty statement from the SQL builder means there is nothing to update, and true is
        /// returned.
        /// </summary>
        public bool atualizarDadosTabelaRelacionadasEvento(ESocialDadosEventos aESocialDadosEventos, int aiCodigoEvento, string asTabelaDados, string asChave, int aiDataInicioFimAfastamento = 0)
        {
            bool lbRetorno = true;

            string lsSQL = iESocialSQL.getSQLUpdateTabelaDados(aESocialDadosEventos, aiCodigoEvento, asTabelaDados, asChave, aiDataInicioFimAfastamento);

            if (!String.IsNullOrEmpty(lsSQL)) 
            {
                try
                {
                    iConexao.executaSQLWithTransaction(lsSQL);
                }
                catch (Exception leErro)
                {
                    lbRetorno = false;
                    eSocialLog.inserirLog(aESocialDadosEventos, "Erro ao atualizar a tabela de dados relacionadas ao evento " + aESocialDadosEventos.codigoEventoESocial + " da empresa " + aESocialDadosEventos.codigoEmpresa + " : " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
                }

            }

            return lbRetorno;
        }

        /// <summary>
        /// Central queue insert for generating an event. 1010 is never written here, yet true is
        /// still returned, so 1010 queues go through inserirFilaEventosGerar1010. Default DateTime
        /// arguments are passed unchanged to the SQL builder. A failure is logged and returns
        /// false, never thrown.
        /// </summary>
        public bool inserirRegitrosFilaEventosGerar(int aiEmpresa, int aiEvento, int aiExclusao = 0, DateTime adCompetenciaCalculo = new DateTime(), DateTime adDataExecucaoEvento = new DateTime(), int aiUtilitarioConversao = 0) 
        {
            bool lbRetorno = true;

            if (aiEvento != 1010)
            {
                string lsSQL = iESocialSQL.getSQLInserirFilaEventosGerar(aiEmpresa, aiEvento, aiExclusao, adCompetenciaCalculo, adDataExecucaoEvento, aiUtilitarioConversao);
                try
                {
                    iConexao.executaSQLWithTransaction(lsSQL);
                }
                catch (Exception leErro)
                {
                    lbRetorno = false;
                    eSocialLog.inserirLog("Erro ao inserir registro para gerar o evento " + aiEvento + " na empresa " + aiEmpresa + ": " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
                }
            }

            return lbRetorno;
        }


        /// <summary>
        /// Clears the data record through one statement. aiEnviarESocial defaults to 1; the 3000
        /// exclusion path passes the excluded event's own flag instead.
        /// </summary>
        private bool limparDadosRegistro(int aiEmpresa, int aiCodigoDadosEventos, int aiEnviarESocial = 1)
        {
            bool lbRetorno = true;

            string lsSQL = iESocialSQL.getSQLLimparDadosRegistro(aiEmpresa, aiCodigoDadosEventos, aiEnviarESocial);

            try
            {
                iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                eSocialLog.inserirLog("Erro ao limpar dados do evento " + aiCodigoDadosEventos + " da empresa " + aiEmpresa + ": " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }

            return lbRetorno;
        }

        /// <summary>
        /// aiLimparDadosTabela and aiEnviarESocial go straight to the SQL builder. Callers here
        /// pass 1 with the original send flag for exclusions, 0 and 1 for employee updates, and 0
        /// and 0 for competence deletions.
        /// </summary>
        private bool excluirDadosEventos(int aiEmpresa, int aiDadosEventos, int aiLimparDadosTabela, int aiEnviarESocial)
        {
            bool lbRetorno = true;

            string lsSQL = iESocialSQL.getSQLExcluirDadosEventos(aiEmpresa, aiDadosEventos, aiLimparDadosTabela, aiEnviarESocial);

            try
            {
                iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                eSocialLog.inserirLog("Erro ao limpar dados do evento " + aiDadosEventos + " da empresa " + aiEmpresa + ": " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }

            return lbRetorno;
        }

        /// <summary>
        /// Flags the centralized company's initial registration as sent. A failure is logged and
        /// returns false, and the successor queueing goes on regardless.
        /// </summary>
        private bool setCadastramentoInicialEmpresaCentralizadaEnviado(int aiEmpresaCentralizada)
        {
            bool lbRetorno = true;

            string lsSQL = iESocialSQL.getSQLUpdateCadastramentoInicialEnviadoEmpresasCentralizadas(aiEmpresaCentralizada);

            try
            {
                iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                eSocialLog.inserirLog("Erro ao atualizar o campo do cadastramento inicial enviado na tabela de parâmetros da empresa " + aiEmpresaCentralizada + ": " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }   

            return lbRetorno;
        }
        #endregion

        #region "Assinar Evento"
		
	 /// <summary>
	 /// Signs the event XML in place, chosen by certificate type: 1 uses the certificate file and
	 /// password, and 2 uses the friendly name of an installed certificate. The result counts as
	 /// signed only if it contains "&lt;eSocial xmlns=". Otherwise xmlEvento now holds the native
	 /// error text, with a leading "-1" removed, and false is returned.
	 /// </summary>
	 public bool assinarEvento(ESocialDadosEventos aESocialDadosEventos, ESocialDadosCertificado aESocialDadosCertificado)
        {
            bool lbRetorno = true;
            try
            {
                // The signed element is eSocial, using the standard identifiers for a SHA-256
                // digest, an RSA-SHA256 signature and inclusive XML canonicalization.
                string lsTag = "eSocial";
                string digest = "http://www.w3.org/2001/04/xmlenc#sha256";
                string signature = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
                string canonicalization = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                // Only this exact declaration is removed; any other prolog stays and is passed to
                // the signer.
                aESocialDadosEventos.xmlEvento = aESocialDadosEventos.xmlEvento.Replace(@"<?xml version=""1.0"" encoding=""ISO-8859-1"" standalone=""no""?>", "").TrimStart();

                switch (aESocialDadosCertificado.tipoCertificadoDigital)
                {
                    case 1:
                        aESocialDadosEventos.xmlEvento = AssinarXml(aESocialDadosCertificado.caminhoArquivo, aESocialDadosCertificado.senha, lsTag, aESocialDadosEventos.xmlEvento, digest, signature, canonicalization);
                        break;
                    case 2:
                        aESocialDadosEventos.xmlEvento = AssinarXmlA3(aESocialDadosCertificado.nomeAmigavel, lsTag, aESocialDadosEventos.xmlEvento,
                                           digest, signature, canonicalization);

                        break;
                }

                if (aESocialDadosEventos.xmlEvento.Contains("<eSocial xmlns="))
                {
                    eSocialLog.inserirLog(aESocialDadosEventos, "Evento assinado com sucesso.", false);
                }
                else
                {

                    if (aESocialDadosEventos.xmlEvento.StartsWith("-1"))
                    {
                        // Example: "-1abc" becomes "abc" before it is logged.
                        aESocialDadosEventos.xmlEvento = aESocialDadosEventos.xmlEvento.Substring(2);
                    }


                    eSocialLog.inserirLog(aESocialDadosEventos, "Erro ao assinar o evento:" + aESocialDadosEventos.xmlEvento, true);
                    lbRetorno = false;
                }
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                this.eSocialLog.inserirLog(aESocialDadosEventos, "Erro ao assinar o evento " + aESocialDadosEventos.codigoEventoESocial + " da empresa " + aESocialDadosEventos.codigoEmpresa + " : " + leErro.Message, true);
            }

            return lbRetorno;
        }

        #endregion

        #region "Eventos S-1010"

        /// <summary>
        /// Seta o campo campo Cadastramento Inicial Rubricas Enviado como S
        /// </summary>
        /// <returns></returns>
        private bool setCadastramentoInicialRubricasEnviado(int aiEmpresa)
        {
            // A failure is logged and returns false. gerarRegistrosFilaEventosSucessores queues
            // 1010 regardless of the result.
            bool lbRetorno = true;


            string lsSQL = iESocialSQL.getSQLUpdateCadastramentoInicialRubricasEnviado(aiEmpresa);

            try
            {
                iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                eSocialLog.inserirLog("Erro ao atualizar o campo do cadastramento inicial enviado na tabela de parâmetros da empresa " + aiEmpresa + ": " + leErro.Message 
                    + " ESocial ST:" + leErro.StackTrace.ToString(), true);
            }


            return lbRetorno;
        }

        /// <summary>
        /// True only when EXISTE is 1. A failed query is logged and returns false, which lets the
        /// rubric flag and queue go ahead.
        /// </summary>
        public bool existeCodigoRepetidoRubricas(int aiEmpresa)
        {
            bool lbRetorno = false;

            string lsSQL = iESocialSQL.getSQLExisteCodigoRepetidoRubricas(aiEmpresa);
            try
            {
                using (DataTable ldataTable = iConexao.getDadosSelectWithTransaction(lsSQL, "SELECT_CODIGO_RUBRICA_REPETIDO" + aiEmpresa))
                {

                    lbRetorno = Convert.ToInt32(ldataTable.Rows[0]["EXISTE"]) == 1;
                }
            }
            catch (Exception leErro)
            {
                eSocialLog.inserirLog("Erro ao verificar se existe código eSocial repetido nas rubricas da empresa: " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }

            return lbRetorno;
        }

        #endregion Eventos S-1010

        #region "Outros"

        /// <summary>
        /// Updates the employee identified by asChave for the given event code. A failure is
        /// logged, and the deletion that follows still runs.
        /// </summary>
        private bool setUpdateExcluirEventoRetificacaoEmpregado(string asChave, int aiEvento)
        {
            bool lbRetorno = true;

            string lsSQL = iESocialSQL.getSQLUpdateExcluirEventoRetificacaoEmpregado(asChave, aiEvento);

            try
            {
                iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception leErro)
            {
                lbRetorno = false;
                eSocialLog.inserirLog("Erro ao atualizar o empregado: " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }

            return lbRetorno;
        }

        /// <summary>
        /// True when QUANTIDADE is positive. A failed query is logged and returns false, so no 1210
        /// is queued.
        /// </summary>
        public bool evento1210EnviadoCompetencia(ESocialDadosEventos aESocialDadosEventos)
        {
            bool lbRetorno = false;

            string lsSQL = iESocialSQL.getSQLExisteEnvioEnvio1210Competencia(aESocialDadosEventos);
            try
            {
                using (DataTable ldataTable = iConexao.getDadosSelectWithTransaction(lsSQL, "SELECT_1210_ENVIADO" + aESocialDadosEventos.codigoEmpresa + aESocialDadosEventos.codigoDadosEventos))
                {
                    lbRetorno = Convert.ToInt32(ldataTable.Rows[0]["QUANTIDADE"]) > 0;
                }
            }
            catch (Exception leErro)
            {
                eSocialLog.inserirLog("Erro ao verificar se existe envio do evento 1210 na empresa: " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }

            return lbRetorno;
        }

        /// <summary>
        /// asChave is appended as the whole WHERE condition, so it must be a complete condition on
        /// FOAFASTAMENTOS. When a row exists, its DATA_FIM becomes the execution date of a queued
        /// 2230, and the return value says whether a row was found. A DBNull DATA_FIM makes
        /// Convert.ToDateTime throw; the catch logs it and false is returned.
        /// </summary>
        private bool inserirFilaEventoDataFimAfastamento(int aiEmpresa, string asChave)
        {
            bool lbRetorno = false;
            DateTime ldDataFimAfastamento;
            ldDataFimAfastamento = new DateTime();
            string lsSQL = "SELECT FOAFASTAMENTOS.DATA_FIM AS DATA_FIM " +
                            " FROM BETHADBA.FOAFASTAMENTOS AS FOAFASTAMENTOS " +
                            " WHERE " + asChave;

            try
            {
                using (DataTable ldataTable = iConexao.getDadosSelectWithTransaction(lsSQL, "SELECT_FILA_AFASTAMENTO_" + aiEmpresa))
                {
                    if (ldataTable.Rows.Count > 0)
                    {
                        ldDataFimAfastamento = Convert.ToDateTime(ldataTable.Rows[0]["DATA_FIM"]);
                        lbRetorno = true;
                    }
                }

                if (lbRetorno) 
                {
                    inserirRegitrosFilaEventosGerar(aiEmpresa, 2230, 0, new DateTime(), ldDataFimAfastamento);
                }

            }
            catch (Exception leErro)
            {
                eSocialLog.inserirLog("Erro ao inserir fila para gerar evento de data fim do afastamento: " + leErro.Message + ". ESocial ST: " + leErro.StackTrace.ToString(), true);
            }

            return lbRetorno;
        }

        #endregion
    }
}
