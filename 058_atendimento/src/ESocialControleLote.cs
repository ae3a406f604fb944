/*
 * Loads the pending eSocial lots of one company and drives each one through signing, sending,
 * consulting and concluding, then writes the results back to the database. All of the work happens
 * in the constructor. First ESocialControleEventos processes the manually validated events. Then
 * carregarDadosLote fills iListaLotes with each lot, its events, its envio row and its successor
 * list, and processarLotes walks that list in the order the query returned it. The write helpers
 * run on the shared iConexao and rely on a transaction their caller has already begun. A nonzero
 * retornoSimulacao replaces each web service exchange with made-up responses, and
 * isContinuarExecucao, checked between steps, ends the run when a stop flag is raised or a
 * signature fails.
 */
using System;
using ConexoesDBODBC;
using System.Data;
using System.Xml;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using Criptografia;

namespace atendimento
{
    /// <summary>
    /// Building an instance runs one full pass over the company's lots. The lot list and the
    /// signature error flag stay on the object afterwards, and no method here resets them.
    /// </summary>
    class ESocialControleLote
    {
        public MultiConexaoSybase iConexao { get; set; }
        public ESocialParametros ieSocialParametros { get; set; }
        /// <summary>
        /// Used only when ieSocialParametros.iiEmpresaA3 is 0. Its iArgumento.ibParar is then the
        /// stop flag, and its ibAguardarSleep can cut a wait short.
        /// </summary>
        public ESocialThread iESocialThread;
        public ESocialDadosEmpresas ieSocialDadosEmpresa { get; set; }
        public ESocialLog eSocialLog { get; set; }
        /// <summary>
        /// One SQL builder serves the whole pass, and it is also handed to every
        /// ESocialControleEventos this class creates.
        /// </summary>
        private ESocialSQL iESocialSQL = new ESocialSQL();
        /// <summary>
        /// Filled by carregarDadosLote in the order the lot query returns rows, and consumed once,
        /// in that order, by processarLotes.
        /// </summary>
        private List<ESocialDadosLote> iListaLotes = new List<ESocialDadosLote>();
        /// <summary>
        /// Raised by assinarEventosLote when an event cannot be signed. Nothing here clears it, so
        /// from then on isContinuarExecucao returns false and the remaining lots, events and waits
        /// of this instance are abandoned.
        /// </summary>
        private bool ibOcorreuErroAssinaturaEvento = false;

        public ESocialControleLote(MultiConexaoSybase aiConexao,
                                   ESocialParametros aiESocialParametros,
                                   ESocialThread aeSocialThread,
                                   ESocialDadosEmpresas aeSocialDadosEmpresa,
                                   ESocialLog aeSocialLog)
        {
            this.iConexao = aiConexao;
            this.ieSocialParametros = aiESocialParametros;
            this.iESocialThread = aeSocialThread;
            this.ieSocialDadosEmpresa = aeSocialDadosEmpresa;
            this.eSocialLog = aeSocialLog;
            // Runs before the lot query, so anything it writes is already in the database when
            // carregarDadosLote reads the lots.
            this.verificarEventosValidadosManualmente();
            // processarLotes is skipped when no lot was loaded. That includes the case where an
            // S-1000 exclusion exists, because carregarDadosLote then returns false.
            if (this.carregarDadosLote()) { this.processarLotes(); }
        }

        /// <summary>
        /// Uses the four-argument constructor, which also receives this instance.
        /// gerenciarRetornosEventosLote uses the same form, while assinarEventosLote uses the
        /// three-argument one.
        /// </summary>
        private void verificarEventosValidadosManualmente()
        {
            ESocialControleEventos eSocialControleEventos = new ESocialControleEventos(this.iConexao, this.iESocialSQL, this.eSocialLog, this);
            eSocialControleEventos.processarEventosManualmente();
        }

        #region "dados lote"

        /// <summary>
        /// Returns true only when at least one row became an ESocialDadosLote. The lot query runs
        /// before the S-1000 check, but when an exclusion is reported no row is read and the result
        /// is false. Each row costs further queries for its events, its envio row and its
        /// successors. A conversion error on a row, such as DBNull in an integer column, propagates
        /// out after the finally block disposes the table, and the lots already added stay in
        /// iListaLotes.
        /// </summary>
        public bool carregarDadosLote()
        {
            bool lbContinuar = true;
            bool lbOK = false;
            this.eSocialLog.inserirLog("Carregando lote(s) da empresa " + this.ieSocialDadosEmpresa.codigoEmpresa.ToString() + ".", false);
            string lsSQL = this.iESocialSQL.getSQLListaLotes(this.ieSocialDadosEmpresa.codigoEmpresa);
            // The second argument names the returned table: a fixed prefix plus the web service
            // type, so repeated calls for the same type share that name.
            DataTable ldtbDados = this.iConexao.getDadosSelect(lsSQL, "FOESOCIAL_LOTES" + this.ieSocialParametros.iiTipoWebService.ToString());
            try
            {
                // existeExclusaoEventoS1000 returns false when its own query fails, so a failed
                // check lets loading go on.
                lbContinuar = !existeExclusaoEventoS1000();
                if (lbContinuar)
                {
                    foreach (DataRow dr in ldtbDados.Rows)
                    {
                        // Checked before each row, so a stop request keeps only the lots already
                        // added. Each check also writes a log line.
                        if (!this.isContinuarExecucao()) { break; }
                        int liCodigoEmpresa = Convert.ToInt32(dr["CODI_EMP"]);
                        int liCodigoLote = Convert.ToInt32(dr["I_LOTE"]);
                        int liCodigoEventoESocial = Convert.ToInt32(dr["I_EVENTO_ESOCIAL"]);
                        // Every lot receives the same ieSocialDadosEmpresa reference, so a change
                        // made through one lot's dadosEmpresa is seen by all of them.
                        ESocialDadosLote eSocialDadosLote = new ESocialDadosLote
                        {
                            codigoEmpresa = liCodigoEmpresa,
                            codigoLote = liCodigoLote,
                            codigoEventoESocial = liCodigoEventoESocial,
                            grupoEventoESocial = Convert.ToInt32(dr["GRUPO"]),
                            status = Convert.ToInt32(dr["STATUS"]),
                            listaDadosLotesEventos = this.carregarDadosEventos(liCodigoEmpresa, liCodigoLote),
                            dadosLoteEnvio = this.carregarDadosLoteEnvio(liCodigoEmpresa, liCodigoLote),
                            listaEventosSucessores = this.carregarListaEventosESocialSucessores(liCodigoEventoESocial, liCodigoEmpresa),
                            dadosEmpresa = this.ieSocialDadosEmpresa,
                            exclusao = Convert.ToInt32(dr["LOTE_EXCLUSAO"]),
                            retornoSimulacao = Convert.ToInt32(dr["RETORNO_SIMULACAO"])
                        };
                        this.iListaLotes.Add(eSocialDadosLote);
                        lbOK = true;
                    }
                }
            }
            finally
            {
                if (ldtbDados != null)
                {
                    ldtbDados.Dispose();
                }
            }
            return lbOK;
        }

        /// <summary>
        /// Returns null when the lot has no FOESOCIAL_LOTES_ENVIO row, and processarLotes reads
        /// that null as a lot whose envio rows still have to be inserted. Only the first returned
        /// row is used. Convert.ToInt32 and Convert.ToDateTime throw InvalidCastException on
        /// DBNull, so the integer and date columns must be filled. The columns read through
        /// ToString turn DBNull into an empty string.
        /// </summary>
        public ESocialDadosLotesEnvios carregarDadosLoteEnvio(int aiCodigoEmpresa, int aiCodigoLote)
        {
            string lsSQL = "";
            ESocialDadosLotesEnvios lDadosLoteEnvio = null;
            lsSQL = this.iESocialSQL.getSQLListaLotesEnvio(aiCodigoEmpresa, aiCodigoLote);
            using (DataTable ldtbDados = this.iConexao.getDadosSelect(lsSQL, "FOESOCIAL_LOTES_ENVIO" + this.ieSocialParametros.iiTipoWebService.ToString()))
            {
                if (ldtbDados.Rows.Count > 0)
                {
                    lDadosLoteEnvio = new ESocialDadosLotesEnvios();
                    lDadosLoteEnvio.codigoEmpresa = Convert.ToInt32(ldtbDados.Rows[0]["CODI_EMP"]);
                    lDadosLoteEnvio.codigoLote = Convert.ToInt32(ldtbDados.Rows[0]["I_LOTE"]);
                    lDadosLoteEnvio.sequencial = Convert.ToInt32(ldtbDados.Rows[0]["SEQUENCIAL"]);
                    lDadosLoteEnvio.xmlEnvio = ldtbDados.Rows[0]["XML_ENVIO"].ToString();
                    lDadosLoteEnvio.codigoRespostaEnvio = Convert.ToInt32(ldtbDados.Rows[0]["I_RESPOSTA_ENVIO"]);
                    lDadosLoteEnvio.descricaoRespostaEnvio = ldtbDados.Rows[0]["DESCRICAO_RESPOSTA_ENVIO"].ToString();
                    lDadosLoteEnvio.dataHoraEnvio = Convert.ToDateTime(ldtbDados.Rows[0]["DATA_HORA_ENVIO"]);
                    lDadosLoteEnvio.numeroProtocolo = ldtbDados.Rows[0]["NUMERO_PROTOCOLO"].ToString();
                    lDadosLoteEnvio.codigoRespostaConsulta = Convert.ToInt32(ldtbDados.Rows[0]["I_RESPOSTA_CONSULTA"]);
                    lDadosLoteEnvio.descricaoRespostaConsulta = ldtbDados.Rows[0]["DESCRICAO_RESPOSTA_CONSULTA"].ToString();
                    lDadosLoteEnvio.horarioConsulta = Convert.ToDateTime(ldtbDados.Rows[0]["HORARIO_CONSULTA"]);
                    lDadosLoteEnvio.xmlRetornoConsulta = ldtbDados.Rows[0]["XML_RETORNO_CONSULTA"].ToString();
                    lDadosLoteEnvio.xmlRetornoEnvio = ldtbDados.Rows[0]["XML_RETORNO_ENVIO"].ToString();
                }
            }
            return lDadosLoteEnvio;
        }

        /// <summary>
        /// Builds one ESocialDadosEventos per returned row, in row order. Signing concatenates
        /// events in this order, and processarLotes and verificaExclusaoEmpresa look only at the
        /// first event. Each row triggers a related-table query, up to two selects when the event
        /// is 3000, and one receipt select for some converted rows, so N events can cost up to 3N
        /// extra selects.
        /// </summary>
        public List<ESocialDadosEventos> carregarDadosEventos(int aiCodigoEmpresa, int aiCodigoLote)
        {
            string lsSQL = "";
            List<ESocialDadosEventos> listaDadosEventos = new List<ESocialDadosEventos>();
            lsSQL = this.iESocialSQL.getSQLListaEventosLote(aiCodigoEmpresa, aiCodigoLote, "");
            using (DataTable ldtbDados = this.iConexao.getDadosSelect(lsSQL, "FOESOCIAL_LOTES_ENVIO" + this.ieSocialParametros.iiTipoWebService.ToString()))
            {
                foreach (DataRow dr in ldtbDados.Rows)
                {
                    int liCodigoEmpresa = Convert.ToInt32(dr["CODI_EMP"]);
                    int liCodigoDadosEventos = Convert.ToInt32(dr["I_DADOS_EVENTOS"]);
                    int liCodigoESocialEvento = Convert.ToInt32(dr["I_EVENTO_ESOCIAL"]);
                    // The conversion flag is read once and reused both for importacaoESocial and
                    // for getNumeroReciboConversao.
                    int UtilitarioConversao = Convert.ToInt32(dr["UTILITARIO_CONVERSAO_REGISTROS_ENVIADOS_OUTRO_BANCO"]);
                    string lchaveTabelaDados = dr["CHAVE_TABELA_DADOS"].ToString();
                    string lxmlEvento = dr["XML_EVENTO"].ToString();
                    // True only when the company has import enabled, the row carries the
                    // conversion flag and the event is neither 1000 nor 1020. Example:
                    // habilitarImportacaoESocial 1, flag 1 and event 2200 give true; the same
                    // flags with event 1020 give false.
                    bool importacaoESocial = (this.ieSocialDadosEmpresa.habilitarImportacaoESocial == 1 && UtilitarioConversao == 1 && liCodigoESocialEvento != 1000 && liCodigoESocialEvento != 1020);
                    listaDadosEventos.Add(new ESocialDadosEventos
                    {
                        codigoEmpresa = liCodigoEmpresa,
                        codigoDadosEventos = liCodigoDadosEventos,
                        codigoESocial = dr["CODIGO_ESOCIAL"].ToString(),
                        codigoEventoESocial = liCodigoESocialEvento,
                        tipoEnvio = Convert.ToInt32(dr["TIPO_ENVIO"]),
                        tabelaDados = dr["TABELA_DADOS"].ToString(),
                        chaveTabelaDados = lchaveTabelaDados,
                        ID = dr["ID"].ToString(),
                        xmlEvento = lxmlEvento,
                        numeroRecibo = dr["NUMERO_RECIBO"].ToString(),
                        codigoResposta = Convert.ToInt32(dr["I_RESPOSTA"]),
                        descricaoResposta = dr["DESCRICAO_RESPOSTA"].ToString(),
                        validado = Convert.ToInt32(dr["VALIDADO"]),
                        aguardandoAjuste = Convert.ToInt32(dr["AGUARDANDO_AJUSTE"]),
                        codigoLote = Convert.ToInt32(dr["I_LOTE"]),
                        listaTabelasRelacionadas = this.carregarDadosEventosTabelasRelacionadas(liCodigoEmpresa, liCodigoDadosEventos),
                        dadosEventosExcluidos3000 = this.getDadosEventosExcluido3000(lxmlEvento, liCodigoESocialEvento),
                        competenciaCalculo = Convert.ToDateTime(dr["COMPETENCIA_CALCULO"]),
                        competenciaReenviarCalculo = Convert.ToDateTime(dr["COMPETENCIA_REENVIAR_CALCULO"]),
                        validarSemRecibo = Convert.ToInt32(dr["VALIDAR_SEM_RECIBO"]),
                        gerarLimpezaDadosESocial = Convert.ToInt32(dr["GERAR_LIMPEZA_DADOS_ESOCIAL"]),
                        utilitarioConversao = UtilitarioConversao,
                        numeroReciboConversao = getNumeroReciboConversao(liCodigoESocialEvento, UtilitarioConversao, lchaveTabelaDados),
                        competenciaInicioValidade = Convert.ToDateTime(dr["COMPETENCIA_INICIO_VALIDADE"]),
                        importacaoESocial = importacaoESocial
                    });
                }
            }
            return listaDadosEventos;
        }

        /// <summary>
        /// Loads the related table/key pairs stored for one event, one entry per row. The list is
        /// empty when the event has none.
        /// </summary>
        public List<ESocialDadosEventosTabelasRelacionadas> carregarDadosEventosTabelasRelacionadas(int aiCodigoEmpresa, int aiCodigoDadosEventos)
        {
            string lsSQL = "";
            List<ESocialDadosEventosTabelasRelacionadas> listaDadosTabelasRelacionadasEventos = new List<ESocialDadosEventosTabelasRelacionadas>();
            lsSQL = this.iESocialSQL.getSQLListaTabelasRelacionadasEvento(aiCodigoEmpresa, aiCodigoDadosEventos);
            using (DataTable ldtbDados = this.iConexao.getDadosSelect(lsSQL, "FOESOCIAL_TABELAS_RELACIONADAS_EVENTO" + this.ieSocialParametros.iiTipoWebService.ToString()))
            {
                foreach (DataRow dr in ldtbDados.Rows)
                {
                    listaDadosTabelasRelacionadasEventos.Add(new ESocialDadosEventosTabelasRelacionadas
                    {
                        codigoEmpresa = Convert.ToInt32(dr["CODI_EMP"]),
                        codigoDadosEventos = Convert.ToInt32(dr["I_DADOS_EVENTOS"]),
                        sequencial = Convert.ToInt32(dr["SEQUENCIAL"]),
                        tabelaDados = dr["TABELA_DADOS"].ToString(),
                        chaveTabelaDados = dr["CHAVE_TABELA_DADOS"].ToString()
                    });
                }
            }
            return listaDadosTabelasRelacionadasEventos;
        }

        /// <summary>
        /// Returns null for any event other than 3000. It also returns null when the lookup throws,
        /// for example when the event XML is malformed or the receipt matches no stored event, so
        /// that Rows[0] does not exist. For event 3000 with no nrRecEvt, the object is still
        /// returned but holds only default values. processarLotes treats a null on the first event
        /// of a 3000 lot as nothing to send and concludes that lot.
        /// </summary>
        public ESocialDadosEventosExcluidos3000 getDadosEventosExcluido3000(string asXMLEvento, int aiEventoESocial)
        {
            ESocialDadosEventosExcluidos3000 eSocialDadosEventosExcluidos3000 = null;
            try
            {
                if (aiEventoESocial == 3000)
                {
                    eSocialDadosEventosExcluidos3000 = new ESocialDadosEventosExcluidos3000();
                    string lsNumeroReciboExclusao3000 = this.getNumeroReciboByEvento3000(asXMLEvento);
                    if (lsNumeroReciboExclusao3000 != null && lsNumeroReciboExclusao3000 != "")
                    {
                        string lsSQL = "";
                        lsSQL = this.iESocialSQL.getSQLDadosEventosExcluido(lsNumeroReciboExclusao3000);
                        // The table name carries the receipt number, so each excluded receipt gets
                        // a table name of its own.
                        using (DataTable ldtbDados = this.iConexao.getDadosSelect(lsSQL, "EVENTO_EXCLUSAO" + lsNumeroReciboExclusao3000))
                        {
                            // Only the first matching row is used.
                            eSocialDadosEventosExcluidos3000.codigoEmpresa = Convert.ToInt32(ldtbDados.Rows[0]["CODI_EMP"]);
                            eSocialDadosEventosExcluidos3000.codigoDadosEventos = Convert.ToInt32(ldtbDados.Rows[0]["I_DADOS_EVENTOS"]);
                            eSocialDadosEventosExcluidos3000.eventoESocial = Convert.ToInt32(ldtbDados.Rows[0]["I_EVENTO_ESOCIAL"]);
                            eSocialDadosEventosExcluidos3000.tabelaDados = ldtbDados.Rows[0]["TABELA_DADOS"].ToString();
                            eSocialDadosEventosExcluidos3000.chaveTabelaDados = ldtbDados.Rows[0]["CHAVE_TABELA_DADOS"].ToString();
                            // Both flags start at 0. enviarESocial is replaced only for rows from
                            // FOEMPREGADOS.
                            eSocialDadosEventosExcluidos3000.reenviarDadosEventosExclusao = 0;
                            eSocialDadosEventosExcluidos3000.numeroRecibo = lsNumeroReciboExclusao3000;
                            eSocialDadosEventosExcluidos3000.enviarESocial = 0;
                        }
                        // Only FOEMPREGADOS rows read ENVIAR_REGISTRO_APOS_EXCLUSAO_ESOCIAL. For
                        // any other table, enviarESocial stays 0.
                        if ((eSocialDadosEventosExcluidos3000 != null) && (eSocialDadosEventosExcluidos3000.tabelaDados == "FOEMPREGADOS"))
                        {
                            lsSQL = this.iESocialSQL.getSQLSelectEnviarESocialExclusao3000(eSocialDadosEventosExcluidos3000.tabelaDados, eSocialDadosEventosExcluidos3000.chaveTabelaDados);
                            DataTable ldtbDadosExclusao = this.iConexao.getDadosSelect(lsSQL, "ENVIAR_ESOCIAL_EXCLUSAO" + eSocialDadosEventosExcluidos3000.codigoDadosEventos.ToString());
                            try
                            {
                                eSocialDadosEventosExcluidos3000.enviarESocial = Convert.ToInt32(ldtbDadosExclusao.Rows[0]["ENVIAR_REGISTRO_APOS_EXCLUSAO_ESOCIAL"]);
                            }
                            finally
                            {
                                if (ldtbDadosExclusao != null)
                                {
                                    ldtbDadosExclusao.Dispose();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the partly filled object is dropped, so callers get null instead.
                eSocialDadosEventosExcluidos3000 = null;
                this.eSocialLog.inserirLog("Erro ao processar o evento de exclusão: " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), false);
            }
            return eSocialDadosEventosExcluidos3000;
        }

        /// <summary>
        /// Returns the text of the nrRecEvt child of the first infoExclusao element, with single
        /// quotes doubled by getTextoNode. It returns an empty string when infoExclusao is absent.
        /// LoadXml throws on text that is not well-formed XML, and getDadosEventosExcluido3000
        /// catches that.
        /// </summary>
        private string getNumeroReciboByEvento3000(string asXMLEvento3000)
        {
            string lsNumeroRecibo = "";
            XmlDocument lXmlDocEvento3000 = new XmlDocument();
            // With no resolver, external references in the event XML are not fetched while
            // parsing.
            lXmlDocEvento3000.XmlResolver = null;
            lXmlDocEvento3000.LoadXml(asXMLEvento3000);
            // Indexing an empty XmlNodeList yields null instead of throwing, and the check below
            // relies on that.
            XmlNode lXmlNodeInfoExclusao = lXmlDocEvento3000.GetElementsByTagName("infoExclusao")[0];
            if (lXmlNodeInfoExclusao != null)
            {
                lsNumeroRecibo = getTextoNode(lXmlNodeInfoExclusao, "nrRecEvt", "");
            }
            return lsNumeroRecibo;
        }

        /// <summary>
        /// The event's own code is appended after its successors, so the list always has at least
        /// one entry. Example: successor rows 2205 and 2206 for event 2200 give [2205, 2206, 2200].
        /// </summary>
        public List<int> carregarListaEventosESocialSucessores(int aiCodigoESocial, int aiEmpresa)
        {
            string lsSQL = "";
            List<int> listaEventosESocilSucessores = new List<int>();
            lsSQL = this.iESocialSQL.getSQLListaEventosESocialSucessores(aiCodigoESocial, aiEmpresa);
            using (DataTable ldtbDados = this.iConexao.getDadosSelect(lsSQL, "FOESOCIAL_EVENTOS_SUCESSORES" + this.ieSocialParametros.iiTipoWebService.ToString()))
            {
                foreach (DataRow dr in ldtbDados.Rows)
                {
                    listaEventosESocilSucessores.Add(Convert.ToInt32(dr["I_EVENTO_ESOCIAL"]));
                }
            }
            listaEventosESocilSucessores.Add(aiCodigoESocial);
            return listaEventosESocilSucessores;
        }

        /// <summary>
        /// Asks whether an S-1000 exclusion exists for the company itself, or for its centralizing
        /// company when the two codes differ. The result is true when QUANTIDADE parses to a value
        /// above 0; for example "2" gives true and "0" gives false. A missing row, a value that is
        /// not a long, or a query error is logged and yields false.
        /// </summary>
        public bool existeExclusaoEventoS1000()
        {
            bool lbExisteExclusaoEvento = false;
            string lsSQL = "";
            try
            {
                if (this.ieSocialDadosEmpresa.codigoEmpresaCentralizadora == this.ieSocialDadosEmpresa.codigoEmpresa)
                {
                    lsSQL = this.iESocialSQL.getSQLExisteExclusaoEmpresa(this.ieSocialDadosEmpresa.codigoEmpresa);
                }
                else
                {
                    lsSQL = this.iESocialSQL.getSQLExisteExclusaoEmpresaCentralizada(this.ieSocialDadosEmpresa.codigoEmpresaCentralizadora);
                }
                using (DataTable ldtbDados = this.iConexao.getDadosSelect(lsSQL, "SELECT_EXCLUSAO_EMPRESA" + this.ieSocialParametros.iiTipoWebService.ToString()))
                {
                    lbExisteExclusaoEvento = (long.Parse(ldtbDados.Rows[0]["QUANTIDADE"].ToString()) > 0);
                }
            }
            catch (Exception ex)
            {
                this.eSocialLog.inserirLog("Erro ao verificar existência de evento S-1000 de exclusão da empresa " + this.ieSocialDadosEmpresa.codigoEmpresa.ToString() + ": " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
            }
            return lbExisteExclusaoEvento;
        }

        /// <summary>
        /// Looks up the receipt stored by the conversion utility, and only when the conversion flag
        /// is 1 and a key is present. Events 2190, 2200, 2300 and 2298 read one column through
        /// getSQLNumeroReciboEmpregadoConversao. Events 1005, 2205, 2206 and 2306 read another
        /// column through getSQLNumeroReciboImportacao. Any other event, or any error, yields an
        /// empty string.
        /// </summary>
        public string getNumeroReciboConversao(int aiEventoESocial, int aiUtilitarioConversao, string asChave)
        {
            string lsNumeroRecibo = "";
            string lsSQL = "";
            if (aiUtilitarioConversao == 1 && !String.IsNullOrEmpty(asChave))
            {
                try
                {
                    switch (aiEventoESocial)
                    {
                        case 2190:
                        case 2200:
                        case 2300:
                        case 2298:
                            lsSQL = this.iESocialSQL.getSQLNumeroReciboEmpregadoConversao(asChave);

                            // A fresh GUID in the table name gives each lookup a distinct table
                            // name.
                            using (DataTable ldtbDados = this.iConexao.getDadosSelect(lsSQL, "SELECT_RECIBO_CONVERSAO" + Guid.NewGuid().ToString()))
                            {
                                lsNumeroRecibo = ldtbDados.Rows[0]["NUMERO_RECIBO_VALIDACAO_UTILITARIO_CONVERSAO_OUTRO_BANCO"].ToString();
                            }

                            break;

                        case 1005:
                        case 2205:
                        case 2206:
                        case 2306:
                            lsSQL = this.iESocialSQL.getSQLNumeroReciboImportacao(aiEventoESocial, asChave);

                            using (DataTable ldtbDados = this.iConexao.getDadosSelect(lsSQL, "SELECT_RECIBO_CONVERSAO" + Guid.NewGuid().ToString()))
                            {
                                lsNumeroRecibo = ldtbDados.Rows[0]["NUMERO_RECIBO_ESOCIAL_VALIDACAO_AUTOMATICA"].ToString();
                            }

                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged here, not the exception message, and the
                    // empty receipt is returned.
                    this.eSocialLog.inserirLog("Erro ao buscar informações do recibo da conversão de dados. ESocial ST: " + ex.StackTrace.ToString(), true);
                }
            }
            return lsNumeroRecibo;
        }
        #endregion

        #region "processar thread"
        /// <summary>
        /// Returns false when the applicable stop flag is set or when a signature has failed.
        /// iiEmpresaA3 picks the flag: 0 reads the thread argument's ibParar, and any other value
        /// reads ieSocialParametros.ibParar. Nothing is cached, so each call sees the current
        /// flags, and each call writes a log line.
        /// </summary>
        public bool isContinuarExecucao()
        {
            bool lbContinuar = true;
            if (this.ieSocialParametros.iiEmpresaA3 == 0)
            {   //Offline
                lbContinuar = (this.iESocialThread.iArgumento.ibParar == false && ibOcorreuErroAssinaturaEvento == false) ? true : false;
            }
            else
            {   //A3
                lbContinuar = (this.ieSocialParametros.ibParar == false && ibOcorreuErroAssinaturaEvento == false) ? true : false;
            }
            
            // Boolean.ToString gives "True" or "False", which the replacements turn into "Sim." or
            // "Não.".
            eSocialLog.inserirLog("Continuar execução: " + lbContinuar.ToString().Replace("True", "Sim.").Replace("False", "Não."), false);
            return lbContinuar;
        }

        /// <summary>
        /// Maps status codes to log text. Codes without a case, such as 6 or 7, give an empty
        /// string.
        /// </summary>
        private string getTextoStatusLote(int aiStatus)
        {
            string lsTexto = "";
            switch (aiStatus)
            {
                case 1: lsTexto = "Aguardando Envio."; break;
                case 4: lsTexto = "Concluido."; break;
                case 3: lsTexto = "Aguardando Ajuste."; break;
                case 5: lsTexto = "Aguardando Envio A3."; break;
                case 2: lsTexto = "Enviado."; break;
                case 8: lsTexto = "Erro de lote."; break;
                case 9: lsTexto = "Erro XSD."; break;
            }
            return lsTexto;
        }

        /// <summary>
        /// Walks iListaLotes once. A lot without an envio row either gets its envio rows inserted
        /// or is concluded, and in both cases the walk ends there. Status 1 or 5 is sent and then
        /// consulted, status 2 is consulted again, and status 8 or 9 is concluded only when it has
        /// no events. A failed send or an exception during a consult stops the walk. A lot left in
        /// status 2 makes the lots after it be skipped.
        /// </summary>
        public void processarLotes()
        {
            // Once this is false, later lots are only logged as skipped. The lines after the if
            // still run for them, though, so verificaExclusaoEmpresa can set it back to true.
            bool lbContinuarProcessamento = true;
            // Checked after the switch, because a break inside the switch leaves only the switch
            // and not the foreach.
            bool lbInterromper = false;
            eSocialLog.inserirLog("Iniciando processamento de " + this.iListaLotes.Count.ToString() + " lote(s).", false);
            foreach (ESocialDadosLote eSocialDadosLote in this.iListaLotes)
            {
                if (!this.isContinuarExecucao()) { break; }
                // Conversion lots are forced into simulation with 201. As a result no web service
                // is called, no wait is made, and processarConsultaLote takes its success path.
                if (eSocialDadosLote.isLoteConversao())
                {
                    eSocialDadosLote.retornoSimulacao = 201;
                }
                eSocialLog.inserirLog(eSocialDadosLote, "Processamento iniciado. Status inicial: " + this.getTextoStatusLote(eSocialDadosLote.status), false);
                if (lbContinuarProcessamento)
                {
                    // A null envio row means carregarDadosLoteEnvio found nothing for this lot.
                    if (eSocialDadosLote.dadosLoteEnvio != null)
                    {
                        // Lots other than 3000 always go on. A 3000 lot goes on only when it has
                        // events and its first event resolved to exclusion data; otherwise it is
                        // concluded without being sent.
                        if (eSocialDadosLote.codigoEventoESocial != 3000 || (eSocialDadosLote.codigoEventoESocial == 3000 && eSocialDadosLote.listaDadosLotesEventos.Count > 0 && eSocialDadosLote.listaDadosLotesEventos[0].dadosEventosExcluidos3000 != null))
                        {
                            switch (eSocialDadosLote.status)
                            {
                                // Lots in status 8 or 9 that still have events are left unchanged.
                                case 8:
                                case 9:
                                    if (eSocialDadosLote.listaDadosLotesEventos == null || eSocialDadosLote.listaDadosLotesEventos.Count == 0)
                                    {
                                        this.concluirLote(eSocialDadosLote);
                                    }
                                    break;

                                case 1:
                                case 5:
                                    //--------------------- ENVIAR LOTE
                                    if (enviarLote(eSocialDadosLote))
                                    {
                                        // The wait gives the service time before the first
                                        // consult, and it applies only to real sends: 15 seconds
                                        // when the lot has more than one event, 5 seconds for a
                                        // single event. Example: a lot of 3 events waits up to 15
                                        // seconds, less if a stop is requested.
                                        if (eSocialDadosLote.retornoSimulacao == 0)
                                        {
                                            if (eSocialDadosLote.listaDadosLotesEventos.Count > 1)
                                            {
                                                this.eSocialLog.inserirLog(eSocialDadosLote, "Aguardando 15 segundos para consultar.", false);
                                                this.aguardarLote(15);
                                            }
                                            else
                                            {
                                                this.eSocialLog.inserirLog(eSocialDadosLote, "Aguardando 5 segundos para consultar.", false);
                                                this.aguardarLote(5);
                                            }
                                        }
                                        // realizarConsultaLote returns false only when an
                                        // exception escapes its loop. A consult that merely has
                                        // not finished does not stop the walk.
                                        if (!this.realizarConsultaLote(eSocialDadosLote))
                                        {
                                            lbInterromper = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        // enviarLote returns false when signing, the send or the
                                        // reply handling does not reach status 2, or when a stop
                                        // is requested during it. Any of these ends the walk.
                                        lbInterromper = true;
                                        break;
                                    }
                                    break;

                                // A lot that was already sent is consulted again, with no initial
                                // wait.
                                case 2:
                                    //--------------------- CONSULTAR LOTE
                                    if (!this.realizarConsultaLote(eSocialDadosLote))
                                    {
                                        lbInterromper = true;
                                        break;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // The return of concluirLote decides whether the walk stops. It is
                            // true only when an exception reached concluirLote's catch.
                            lbInterromper = this.concluirLote(eSocialDadosLote);
                            this.eSocialLog.inserirLog(eSocialDadosLote, "Lote de exclusão concluido por não ter eventos para processar: Empresa=" + eSocialDadosLote.codigoEmpresa.ToString() + " Lote=" + eSocialDadosLote.codigoLote.ToString(), false);
                        }
                    }
                    else
                    {
                        // This break leaves the foreach itself, not a switch, so no later lot is
                        // processed in this pass. The closing log line for this lot is also
                        // skipped.
                        if (eSocialDadosLote.listaDadosLotesEventos.Count > 0)
                        {
                            //primeiro lote é incluido na FOESOCIAL_LOTES_ENVIOS, apos enviar esse lote os outros podem ser incluidos
                            this.incluirLotesEnvios(eSocialDadosLote);
                            this.eSocialLog.inserirLog(eSocialDadosLote, "Incluindo lotes envios (FOESOCIAL_LOTES_ENVIOS).", false);
                            break;
                        }
                        else
                        {
                            // A lot with no envio row and no events is set to status 4, and this
                            // break also ends the walk.
                            concluirLote(eSocialDadosLote);
                            this.eSocialLog.inserirLog(eSocialDadosLote, "Lote concluido por falta de eventos (FOESOCIAL_DADOS_EVENTOS).", false);
                            break;
                        }
                    }
                }
                else
                {
                    this.eSocialLog.inserirLog(eSocialDadosLote, "Não processar lote (seguindo ordem de procedência).", false);
                }

                if (lbInterromper) { break; }
                // Runs for every lot that has an envio row and events, including the lots skipped
                // above.
                if (eSocialDadosLote.dadosLoteEnvio != null && eSocialDadosLote.listaDadosLotesEventos != null && eSocialDadosLote.listaDadosLotesEventos.Count > 0)
                {
                    this.verificaExclusaoEmpresa(eSocialDadosLote, ref lbContinuarProcessamento);
                }
                // Status 2 at this point means the lot was sent but is still unprocessed after the
                // consult. Later lots are left for another pass.
                if (eSocialDadosLote.status == 2)
                {
                    lbContinuarProcessamento = false;
                    this.eSocialLog.inserirLog("Servidor do eSocial instável. Aguardando processamento.", true);
                }
                this.eSocialLog.inserirLog(eSocialDadosLote, "Processamento finalizado. Status final: " + this.getTextoStatusLote(eSocialDadosLote.status), false);
            }
        }

        /// <summary>
        /// Sets the lot to status 4 in a transaction of its own. It commits when atualizarLote
        /// succeeds and rolls back when atualizarLote reports failure. The returned flag is set
        /// only in the catch branch, so it is true only after an exception. Only one call site in
        /// processarLotes uses it.
        /// </summary>
        private bool concluirLote(ESocialDadosLote aDadosLote)
        {
            bool lbGravarLoteOK = false;
            this.iConexao.BeginTransaction();
            string lsTransacao = Guid.NewGuid().ToString();
            eSocialLog.inserirLog(aDadosLote, "Inicio transação gravar status lote: " + lsTransacao, false);
            try
            {
                if (this.atualizarLote(aDadosLote, 4))
                {
                    this.iConexao.CommitTransaction();
                    eSocialLog.inserirLog(aDadosLote, "COMMIT transação gravar status lote: " + lsTransacao, false);
                }
                else
                {
                    this.iConexao.RollbackTransaction();
                    eSocialLog.inserirLog(aDadosLote, "ROLLBACK transação gravar status lote: " + lsTransacao, false);
                }
            }
            catch (Exception ex)
            {
                lbGravarLoteOK = true;
                this.iConexao.RollbackTransaction();
                eSocialLog.inserirLog(aDadosLote, "ROLLBACK transação gravar status lote: " + lsTransacao + " - " + ex.Message, false);
            }
            return lbGravarLoteOK;
        }

        /// <summary>
        /// Inserts the lot's envio rows built by getSQLInsertLotesEnvios in one transaction, and
        /// rolls back and returns false on failure. processarLotes ignores the result, so on
        /// failure the lot simply stays without an envio row.
        /// </summary>
        private bool incluirLotesEnvios(ESocialDadosLote aDadosLote)
        {
            bool lbInsertOK = true;
            this.iConexao.BeginTransaction();
            string lsTransacao = Guid.NewGuid().ToString();
            eSocialLog.inserirLog(aDadosLote, "Inicio transação gravar lotes envios: " + lsTransacao, false);
            try
            {
                string sql = this.iESocialSQL.getSQLInsertLotesEnvios(aDadosLote);
                this.iConexao.executaSQLWithTransaction(sql);
                this.iConexao.CommitTransaction();
                eSocialLog.inserirLog(aDadosLote, "COMMIT transação gravar lotes envios: " + lsTransacao, false);
            }
            catch (Exception ex)
            {
                lbInsertOK = false;
                this.iConexao.RollbackTransaction();
                eSocialLog.inserirLog(aDadosLote, "ROLLBACK transação gravar lotes envios: " + lsTransacao + " - " + ex.Message, false);
            }
            return lbInsertOK;
        }

        /// <summary>
        /// Acts only on the centralizing company's own lot for event 1000 with exclusao 1, and only
        /// when its first event asks for data cleanup. Status 3 keeps the walk going, status 4
        /// clears the data of each centralized company and stops later lots, and any other status
        /// only stops them. When the conditions do not hold, the flag keeps the caller's value.
        /// </summary>
        private void verificaExclusaoEmpresa(ESocialDadosLote aoDadosLote, ref bool ibContinuarProcessamentoLote)
        {
            bool lbExcluirDadosEmpresa = (aoDadosLote.dadosEmpresa.codigoEmpresaCentralizadora == aoDadosLote.codigoEmpresa && aoDadosLote.codigoEventoESocial == 1000 && aoDadosLote.exclusao == 1);
            if (lbExcluirDadosEmpresa && aoDadosLote.listaDadosLotesEventos.Count > 0 && aoDadosLote.listaDadosLotesEventos[0].gerarLimpezaDadosESocial == 1)
            {
                switch (aoDadosLote.status)
                {
                    // The in-memory status can be 3 even though atualizarLote stores 3 as 4 with
                    // the adjustment flag. That happens because consultarLote keeps the value
                    // processarConsultaLote returned.
                    case 3: ibContinuarProcessamentoLote = true; break;
                    case 4:
                        this.excluirDadosEmpresas(aoDadosLote);
                        ibContinuarProcessamentoLote = false; break;
                    default: ibContinuarProcessamentoLote = false; break;
                }
            }
        }

        /// <summary>
        /// Clears data for each centralized company and then for the lot's own company, each in its
        /// own transaction. The variable refers to dadosEmpresa.listaEmpresasCentralizadas itself,
        /// so Add appends the lot's company to that shared list. A company whose transaction cannot
        /// be opened is skipped, and a failed cleanup rolls back only that company.
        /// </summary>
        private void excluirDadosEmpresas(ESocialDadosLote aoDadosLote)
        {
            List<int> listaEmpresas = new List<int>();
            listaEmpresas = aoDadosLote.dadosEmpresa.listaEmpresasCentralizadas;
            listaEmpresas.Add(aoDadosLote.codigoEmpresa);

            foreach (int liEmpresa in listaEmpresas)
            {
                if (this.iConexao.BeginTransaction())
                {
                    string lsTransacao = Guid.NewGuid().ToString();
                    this.eSocialLog.inserirLog("Inicio transação excluir dados empresas: " + lsTransacao, false);
                    if (this.limparDadosEmpresa(liEmpresa))
                    {
                        this.iConexao.CommitTransaction();
                        this.eSocialLog.inserirLog("COMMIT transação excluir dados empresas: " + lsTransacao, false);
                    }
                    else
                    {
                        this.iConexao.RollbackTransaction();
                        this.eSocialLog.inserirLog("ROLLBACK transação excluir dados empresas: " + lsTransacao, false);
                    }
                }
            }
        }

        /// <summary>
        /// Waits up to aiSegundos seconds in one-second steps and checks the stop conditions before
        /// each step. With iiEmpresaA3 0 it ends early when the thread argument's ibParar is set or
        /// ibAguardarSleep is false; otherwise it ends early when ieSocialParametros.ibParar is
        /// set. Example: 5 with no stop sleeps five times, and 0 returns at once. A stop raised
        /// during a sleep is seen within about one second.
        /// </summary>
        public void aguardarLote(int aiSegundos)
        {
            long segundos = aiSegundos;
            long segundosJaAguardados = 0;

            while (true)
            {
                if (this.ieSocialParametros.iiEmpresaA3 == 0)
                {   //Offline
                    if (segundosJaAguardados >= segundos || this.iESocialThread.iArgumento.ibParar)
                    {
                        break;
                    }
                    else
                    {
                        // ibAguardarSleep false ends the wait at once, even before the first
                        // second has passed.
                        if (!this.iESocialThread.ibAguardarSleep)
                        {
                            break;
                        }
                    }
                }
                else
                {   //A3
                    if (segundosJaAguardados >= segundos)
                    {
                        break;
                    }
                    else
                    {
                        if (this.ieSocialParametros.ibParar)
                        {
                            break;
                        }
                    }
                }
                
                // Seconds are counted by loop passes, so the elapsed time is at least the number
                // of sleeps made.
                segundosJaAguardados++;
                Thread.Sleep(1000); //Sleep de 1 segundos
            }
        }

        /// <summary>
        /// Runs signing, envelope building, the send and reply handling inside one transaction. It
        /// returns true when the reply yields status 2, or when the lot has no events and is set to
        /// status 4. The transaction is committed unless the service call returned nonzero or an
        /// exception was caught. A stop request or a signature failure therefore still commits
        /// while returning false.
        /// </summary>
        private bool enviarLote(ESocialDadosLote aoDadosLote)
        {
            int liRetornoWsdl = 0;
            bool lbEnviarOk = false;
            bool lbContinuar = true;
            string lsXMLRetorno = "";
            string lsXMLEnvio = "";
            ESocialControleRequisicao lControleRequisicao = new ESocialControleRequisicao(this.eSocialLog);

            // The transaction is opened first so that every atualizar helper reached below writes
            // inside it.
            this.iConexao.BeginTransaction();
            string lsTransacao = Guid.NewGuid().ToString();
            eSocialLog.inserirLog(aoDadosLote, "Inicio transação enviar lote: " + lsTransacao, false);
            try
            {
                if (aoDadosLote.listaDadosLotesEventos.Count > 0)
                {
                    if (this.isContinuarExecucao())
                    {
                        if (this.assinarEventosLote(aoDadosLote))
                        {
                            if (this.isContinuarExecucao())
                            {
                                if (this.montarXMLEnvioLote(aoDadosLote))
                                {
                                    // In simulation the service is not called: liRetornoWsdl stays
                                    // 0 and lsXMLRetorno stays empty, and
                                    // processarRetornoEnvioLote then makes up a 201 reply.
                                    if (aoDadosLote.retornoSimulacao == 0)
                                    {
                                        // The send time is recorded just before the call, and only
                                        // on real sends.
                                        aoDadosLote.dadosLoteEnvio.dataHoraEnvio = DateTime.Now;
                                        // Mode 1 sends the lot envelope to the send URL. The text
                                        // handed back through lsXMLEnvio then replaces xmlEnvio.
                                        liRetornoWsdl = lControleRequisicao.enviarXML(aoDadosLote.dadosLoteEnvio.xmlEnvio, this.ieSocialParametros.isURLEnvio, 1, ref lsXMLRetorno, ref lsXMLEnvio, aoDadosLote);
                                        aoDadosLote.dadosLoteEnvio.xmlEnvio = lsXMLEnvio;
                                    }
                                    if (liRetornoWsdl == 0)
                                    {
                                        // Only status 2 from the reply handling counts as a
                                        // successful send.
                                        lbEnviarOk = (this.processarRetornoEnvioLote(lsXMLRetorno, aoDadosLote) == 2);
                                    }
                                    else
                                    {
                                        // A nonzero service result makes the final step roll back
                                        // everything done in this transaction.
                                        lbContinuar = false;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    this.eSocialLog.inserirLog(aoDadosLote, "Não foi encontrado evento a ser enviado.", false);
                    // A lot with no events counts as sent and is set to status 4 inside this
                    // transaction.
                    lbEnviarOk = true;
                    this.atualizarLote(aoDadosLote, 4);
                }
            }
            catch (Exception ex)
            {
                // The error is logged only when the service call had not already returned an error
                // code.
                if (liRetornoWsdl == 0)
                {
                    this.eSocialLog.inserirLog(aoDadosLote, "Erro ao enviar o lote " + aoDadosLote.codigoLote.ToString() + " da empresa " + aoDadosLote.codigoEmpresa.ToString() + " : " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
                }
                lbContinuar = false;
            }
            if (lbContinuar)
            {
                this.iConexao.CommitTransaction();
                eSocialLog.inserirLog(aoDadosLote, "COMMIT transação enviar lote: " + lsTransacao, false);
            }
            else
            {
                this.iConexao.RollbackTransaction();
                eSocialLog.inserirLog(aoDadosLote, "ROLLBACK transação enviar lote: " + lsTransacao, false);
            }
            return lbEnviarOk;
        }

        /// <summary>
        /// Fills xmlEnvio with each signed event wrapped in an evento element that carries its ID,
        /// in list order. Simulation skips signing and leaves xmlEnvio as it was loaded. A stop
        /// request makes the loop skip the remaining events while the method still returns true. A
        /// failed signature raises ibOcorreuErroAssinaturaEvento and returns false, which halts all
        /// further work in this instance.
        /// </summary>
        private bool assinarEventosLote(ESocialDadosLote aoDadosLote)
        {
            if (aoDadosLote.retornoSimulacao != 0)
            {
                this.eSocialLog.inserirLog(aoDadosLote, "Assinatura(s) de evento(s) simulada(s).", false);
                return true;
            }

            ESocialControleEventos eSocialControleEventos = new ESocialControleEventos(this.iConexao, this.iESocialSQL, this.eSocialLog);
            // Cleared first because the signed events are appended to this field, and
            // montarXMLEnvioLote later reads it back as the events block.
            aoDadosLote.dadosLoteEnvio.xmlEnvio = "";
            this.eSocialLog.inserirLog(aoDadosLote, "Iniciando assinatura de " + aoDadosLote.listaDadosLotesEventos.Count.ToString() + " evento(s).", false);
            foreach (ESocialDadosEventos eSocialDadosEvento in aoDadosLote.listaDadosLotesEventos)
            {
                if (this.isContinuarExecucao())
                {
                    // Signing uses the certificate data stored on the lot's company.
                    if (eSocialControleEventos.assinarEvento(eSocialDadosEvento, aoDadosLote.dadosEmpresa.dadosCertificado))
                    {
                        // The UTF-8 encode and decode give back the same text. The opening tag
                        // carries the event's ID.
                        byte[] lEncodedBytesEvento = Encoding.UTF8.GetBytes("<evento Id=\"" + eSocialDadosEvento.ID + "\">");
                        string lutf8EncodedStringEvento = Encoding.UTF8.GetString(lEncodedBytesEvento);
                        byte[] lEncodedBytesFimEvento = Encoding.UTF8.GetBytes("</evento>");
                        string lutf8EncodedStringFimEvento = Encoding.UTF8.GetString(lEncodedBytesFimEvento);

                        aoDadosLote.dadosLoteEnvio.xmlEnvio = aoDadosLote.dadosLoteEnvio.xmlEnvio + lutf8EncodedStringEvento;
                        aoDadosLote.dadosLoteEnvio.xmlEnvio = aoDadosLote.dadosLoteEnvio.xmlEnvio + eSocialDadosEvento.xmlEvento;
                        aoDadosLote.dadosLoteEnvio.xmlEnvio = aoDadosLote.dadosLoteEnvio.xmlEnvio + lutf8EncodedStringFimEvento;
                    }
                    else
                    {
                        ibOcorreuErroAssinaturaEvento = true;
                        return false;
                    }
                }
            }
            eSocialLog.inserirLog(aoDadosLote, "Assinatura de eventos finalizada.", false);
            return true;
        }

        /// <summary>
        /// Wraps the events text already held in xmlEnvio in the send envelope: EnviarLoteEventos,
        /// loteEventos, the eSocial root with the lot envio namespace, envioLoteEventos with the
        /// lot group, then employer and transmitter identification and the eventos block. A failure
        /// reading the certificate data is logged and leaves xmlEnvio as the bare events text. The
        /// return value is true on every path.
        /// </summary>
        private bool montarXMLEnvioLote(ESocialDadosLote aoDadosLote)
        {
            bool lbOK = true;
            // Read before the builder is filled, because the same field receives the finished
            // envelope at the end.
            string lsEvento = aoDadosLote.dadosLoteEnvio.xmlEnvio;
            StringBuilder sbXMLEnvio = new StringBuilder();

            string lsTipoInscricaoTransmissor = "";
            string lsInscricaoTransmissor = "";

            this.eSocialLog.inserirLog(aoDadosLote, "Montando XML de envio.", false);
            try
            {
                // These reads throw when the company has no certificate data, and the outer catch
                // reports that case.
                lsTipoInscricaoTransmissor = aoDadosLote.dadosEmpresa.dadosCertificado.tipoInscricaoTransmissor.ToString();
                lsInscricaoTransmissor = aoDadosLote.dadosEmpresa.dadosCertificado.inscricaoTransmissor.ToString();
                try
                {
                    sbXMLEnvio.Length = 0;
                    sbXMLEnvio.Append("<v1:EnviarLoteEventos>");
                      sbXMLEnvio.Append("<v1:loteEventos>");
                        sbXMLEnvio.Append("<eSocial xmlns=\"http://www.esocial.gov.br/schema/lote/eventos/envio/v1_1_1\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\">");
                          // The group attribute comes from the lot's GRUPO column.
                          sbXMLEnvio.Append("<envioLoteEventos grupo=\"" + aoDadosLote.grupoEventoESocial.ToString() + "\">");
                            sbXMLEnvio.Append("<ideEmpregador>");
                            sbXMLEnvio.Append("\t<tpInsc>" + aoDadosLote.dadosEmpresa.tipoInscricaoEmpregador.ToString() + "</tpInsc>");
                            sbXMLEnvio.Append("\t<nrInsc>" + aoDadosLote.dadosEmpresa.inscricaoEmpregador.ToString() + "</nrInsc>");
                            sbXMLEnvio.Append("</ideEmpregador>");
                            sbXMLEnvio.Append("<ideTransmissor>");
                            sbXMLEnvio.Append("\t<tpInsc>" + lsTipoInscricaoTransmissor + "</tpInsc>");
                            sbXMLEnvio.Append("\t<nrInsc>" + lsInscricaoTransmissor + "</nrInsc>");
                            sbXMLEnvio.Append("</ideTransmissor>");
                              sbXMLEnvio.Append("<eventos>");
                                // The events are inserted as raw text, so they must already be
                                // well-formed evento elements.
                                sbXMLEnvio.Append(lsEvento);
                              sbXMLEnvio.Append("</eventos>");
                          sbXMLEnvio.Append("</envioLoteEventos>");
                        sbXMLEnvio.Append("</eSocial>");
                      sbXMLEnvio.Append("</v1:loteEventos>");
                    sbXMLEnvio.Append("</v1:EnviarLoteEventos>");

                    aoDadosLote.dadosLoteEnvio.xmlEnvio = sbXMLEnvio.ToString();
                }
                catch (Exception ex)
                {
                    this.eSocialLog.inserirLog(aoDadosLote, "Erro ao montar o XML de envio do lote " + aoDadosLote.codigoLote.ToString() + " da empresa " + aoDadosLote.codigoEmpresa.ToString() + " : " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
                }
            }
            catch (Exception ex)
            {
                this.eSocialLog.inserirLog(aoDadosLote, "Não foi encontrado os dados do certificado digital da empresa " + aoDadosLote.codigoEmpresa.ToString() + " : " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
            }
            eSocialLog.inserirLog(aoDadosLote, "Montagem do XML de envio finalizada.", false);
            return lbOK;
        }

        /// <summary>
        /// Handles the reply to a send and returns the new status, starting from the lot's current
        /// one. In simulation no XML is parsed, and getRespostaXMLRetorno reports 201. When the
        /// reply has no status element, nothing is written and the current status is returned.
        /// Otherwise the envio row gets the response: 201 and 202 record the protocol and move to
        /// status 2, with 202 also storing occurrences, and any other code becomes status 8 with
        /// its occurrences.
        /// </summary>
        private int processarRetornoEnvioLote(string asXMLRetorno, ESocialDadosLote aDadosLote)
        {
            int liStatus = aDadosLote.status;
            int liCodigoResposta = 0;
            string lsDescricaoResposta = "";
            XmlDocument xdocRetornoWSDL = new XmlDocument();
            xdocRetornoWSDL.XmlResolver = null;

            this.eSocialLog.inserirLog(aDadosLote, "Iniciando processamento do retorno de envio.", false);
            // LoadXml throws on an empty or malformed reply, and enviarLote catches that and rolls
            // back.
            if (aDadosLote.retornoSimulacao == 0)
            {
                xdocRetornoWSDL.LoadXml(asXMLRetorno);
            }

            if (getRespostaXMLRetorno(xdocRetornoWSDL, ref liCodigoResposta, ref lsDescricaoResposta, aDadosLote))
            {
                // If storing the response fails, the switch is skipped, but atualizarLote below
                // still writes the starting status.
                if (this.atualizarLoteEnvio(aDadosLote, liCodigoResposta, lsDescricaoResposta, asXMLRetorno))
                {
                    switch (liCodigoResposta)
                    {
                        case 201:
                            {
                                processarDadosRecepcaoLote(xdocRetornoWSDL, aDadosLote, ref liStatus);
                                break;
                            }
                        case 202:
                            {
                                processarDadosRecepcaoLote(xdocRetornoWSDL, aDadosLote, ref liStatus);
                                this.processarOcorrenciasLote(xdocRetornoWSDL, aDadosLote, 1);
                                break;
                            }
                        default:
                            {
                                liStatus = 8;
                                if (!this.processarOcorrenciasLote(xdocRetornoWSDL, aDadosLote, 1))
                                {
                                    // When the reply has no ocorrencia element, the response
                                    // description itself is stored as one occurrence. Both texts
                                    // are passed as SQL literals: the description is quoted with
                                    // its inner quotes doubled, and localizacao is an empty
                                    // literal. Example: Erro d'x becomes 'Erro d''x'.
                                    this.inserirOcorrenciaLote(aDadosLote, liCodigoResposta, "'" + lsDescricaoResposta.ToString().Replace("'", "''") + "'", "''", 1);
                                }
                                break;
                            }
                    }
                }
                // The lot status is written even when the response could not be stored.
                this.atualizarLote(aDadosLote, liStatus);
                this.eSocialLog.inserirLog(aDadosLote, "Processamento do retorno de envio finalizado. Resposta = " + liCodigoResposta.ToString(), false);
            }
            return liStatus;
        }

        /// <summary>
        /// Records the protocol and moves the lot to status 2, both in memory and through the ref
        /// status, but only when the protocol update succeeds. The real protocol is the text of the
        /// third child node of the first dadosRecepcaoLote element, so it depends on element order.
        /// In simulation the protocol is the company code, the lot code, a dot and the current
        /// time. Example: company 12 and lot 34 give "1234." followed by yyyyMMdd, a space and
        /// HHmmss.
        /// </summary>
        private void processarDadosRecepcaoLote(XmlDocument asXML, ESocialDadosLote aDadosLote, ref int aiStatusLote)
        {
            if (aDadosLote.retornoSimulacao == 0)
            {
                XmlNodeList lxmlNodeListInformacoes = null;
                lxmlNodeListInformacoes = asXML.GetElementsByTagName("dadosRecepcaoLote");
                XmlNode lxmlNodeDados = lxmlNodeListInformacoes[0];
                if (lxmlNodeDados != null)
                {
                    // ChildNodes[2] throws when the element has fewer than three children, and the
                    // exception reaches enviarLote's catch.
                    string lsProtocolo = lxmlNodeDados.ChildNodes[2].InnerText;
                    if (this.atualizarLoteEnvioNumeroProtocolo(aDadosLote, lsProtocolo))
                    {
                        aiStatusLote = 2;
                        aDadosLote.status = aiStatusLote;
                        aDadosLote.dadosLoteEnvio.numeroProtocolo = lsProtocolo;
                    }
                }
            }
            else
            {
                string lsProtocoloSimulacao = "";
                lsProtocoloSimulacao = aDadosLote.codigoEmpresa.ToString() + aDadosLote.codigoLote.ToString() + "." + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss").Replace("-", "").Replace(":", "");
                if (this.atualizarLoteEnvioNumeroProtocolo(aDadosLote, lsProtocoloSimulacao))
                {
                    aiStatusLote = 2;
                    aDadosLote.status = aiStatusLote;
                    aDadosLote.dadosLoteEnvio.numeroProtocolo = lsProtocoloSimulacao;
                }
            }
        }

        /// <summary>
        /// Stores one occurrence per ocorrencia element found anywhere in the reply, tagged with
        /// the type the caller passes: 1 for send replies, 2 for consult replies. Returns true when
        /// at least one element was found, even if an insert failed.
        /// </summary>
        private bool processarOcorrenciasLote(XmlDocument asXML, ESocialDadosLote aDadosLote, int aiTipoOcorrencia)
        {
            bool lbExisteOcorrencia = false;
            XmlNodeList lxmlNodeListOcorrencias = null;
            lxmlNodeListOcorrencias = asXML.GetElementsByTagName("ocorrencia");
            foreach (XmlNode xNodOcorrencia in lxmlNodeListOcorrencias)
            {
                // codigo defaults to "0". Text that is not an integer makes Convert.ToInt32 throw
                // FormatException, which ends the loop.
                int liCodigoResposta = Convert.ToInt32(this.getTextoNode(xNodOcorrencia, "codigo", "0"));
                // getTextoNode has already doubled single quotes, so adding the outer quotes
                // yields a complete SQL literal.
                string lsDescricao = "'" + this.getTextoNode(xNodOcorrencia, "descricao", "") + "'";
                string lsLocalizacao = "'" + this.getTextoNode(xNodOcorrencia, "localizacao", "") + "'";
                this.inserirOcorrenciaLote(aDadosLote, liCodigoResposta, lsDescricao.ToString(), lsLocalizacao.ToString(), aiTipoOcorrencia);
                lbExisteOcorrencia = true;
            }
            return lbExisteOcorrencia;
        }

        /// <summary>
        /// Sends the protocol to the consult URL in mode 2, then stores the status returned by
        /// processarConsultaLote both on the lot and in the database. It returns false when a stop
        /// is requested, when the service returns nonzero, or when handling the reply throws, and
        /// the caller then rolls back this attempt.
        /// </summary>
        private bool consultarLote(ESocialDadosLote aoDadosLote)
        {
            bool lbConsultarOk = false;
            int liRetornoWsdl = 0;
            string lsXMLRetorno = "";
            string lsXMLEnvio = "";
            
            eSocialLog.inserirLog(aoDadosLote, "Consulta do lote iniciada. Protocolo = " + aoDadosLote.dadosLoteEnvio.numeroProtocolo.ToString(), false);
            if (this.isContinuarExecucao())
            {
                if (aoDadosLote.retornoSimulacao == 0)
                {
                    ESocialControleRequisicao lControleRequisicao = new ESocialControleRequisicao(this.eSocialLog);
                    liRetornoWsdl = lControleRequisicao.enviarXML(aoDadosLote.dadosLoteEnvio.numeroProtocolo, this.ieSocialParametros.isURLConsulta, 2, ref lsXMLRetorno, ref lsXMLEnvio, aoDadosLote);
                }
                // For lots still in status 1 or 5, xmlEnvio takes the request text of the consult.
                // In simulation that text is empty.
                if (aoDadosLote.status == 1 || aoDadosLote.status == 5)
                {
                    aoDadosLote.dadosLoteEnvio.xmlEnvio = lsXMLEnvio;
                }
                if (liRetornoWsdl == 0)
                {
                    try
                    {
                        // The in-memory status changes before atualizarLote writes it. Later
                        // checks in processarLotes and realizarConsultaLote therefore see the new
                        // value even if the write fails.
                        aoDadosLote.status = this.processarConsultaLote(lsXMLRetorno, aoDadosLote);
                        this.atualizarLote(aoDadosLote, aoDadosLote.status);
                        lbConsultarOk = true;
                    }
                    catch (Exception ex)
                    {
                        this.eSocialLog.inserirLog(aoDadosLote, "Erro ao consultar o processamento do lote " + aoDadosLote.codigoLote.ToString() + " da empresa " + aoDadosLote.codigoEmpresa.ToString() + ": " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
                    }
                }
            }
            return lbConsultarOk;
        }

        /// <summary>
        /// Handles a consult reply and returns the lot status. For a real reply with a status
        /// element, the response is stored first. Then 101 pushes horarioConsulta forward by the
        /// estimated time and keeps the status, 201 and 202 let the event controller derive the
        /// status (202 also stores occurrences), and any other code gives status 8. In simulation,
        /// 101 records a waiting response, and any other value records success and runs the same
        /// event handling with an empty document.
        /// </summary>
        private int processarConsultaLote(string asXMLRetorno, ESocialDadosLote aDadosLote)
        {
            int liStatus = aDadosLote.status;
            int liCodigoResposta = 0;
            string lsDescricaoResposta = "";
            int liSegundosTempoEstimado = 0;
            XmlDocument xdocRetornoWSDL = new XmlDocument();
            xdocRetornoWSDL.XmlResolver = null;
            if (aDadosLote.retornoSimulacao == 0)
            {
                xdocRetornoWSDL.LoadXml(asXMLRetorno);
                if (this.getRespostaXMLRetorno(xdocRetornoWSDL, ref liCodigoResposta, ref lsDescricaoResposta, aDadosLote))
                {
                    aDadosLote.dadosLoteEnvio.codigoRespostaConsulta = liCodigoResposta;
                    aDadosLote.dadosLoteEnvio.descricaoRespostaConsulta = lsDescricaoResposta;
                    aDadosLote.dadosLoteEnvio.xmlRetornoConsulta = asXMLRetorno;
                    aDadosLote.dadosLoteEnvio.horarioConsulta = DateTime.Now;
                    if (atualizarConsultaLote(aDadosLote))
                    {
                        this.eSocialLog.inserirLog(aDadosLote, "Iniciando processamento da consulta do lote. Resposta = " + liCodigoResposta.ToString(), false);
                        switch (liCodigoResposta)
                        {
                            // Example: tempoEstimadoConclusao 30 sets horarioConsulta to the
                            // consult time plus 30 seconds. With no estimate,
                            // getTempoEstimadoConclusao returns 0 and the time is unchanged.
                            case 101:
                                this.getTempoEstimadoConclusao(xdocRetornoWSDL, ref liSegundosTempoEstimado);
                                aDadosLote.dadosLoteEnvio.horarioConsulta = aDadosLote.dadosLoteEnvio.horarioConsulta.AddSeconds(liSegundosTempoEstimado);
                                // Written a second time so that the stored consult time includes
                                // the estimate.
                                this.atualizarConsultaLote(aDadosLote);
                                break;
                            case 201:
                                liStatus = this.gerenciarRetornosEventosLote(xdocRetornoWSDL, aDadosLote);
                                break;
                            case 202:
                                liStatus = this.gerenciarRetornosEventosLote(xdocRetornoWSDL, aDadosLote);
                                this.processarOcorrenciasLote(xdocRetornoWSDL, aDadosLote, 2);
                                break;
                            default:
                                liStatus = 8;
                                if (!this.processarOcorrenciasLote(xdocRetornoWSDL, aDadosLote, 2))
                                {
                                    this.inserirOcorrenciaLote(aDadosLote, liCodigoResposta, "'" + lsDescricaoResposta.Replace("'", "''") + "'", "''", 2);
                                }
                                break;
                        }
                        this.eSocialLog.inserirLog(aDadosLote, "Processamento da consulta do lote finalizada.", false);
                    }
                }
            }
            else
            {
                // Simulation 101 leaves the status as it was, so a lot that was sent stays in
                // status 2.
                if (aDadosLote.retornoSimulacao == 101)
                {
                    aDadosLote.dadosLoteEnvio.codigoRespostaConsulta = aDadosLote.retornoSimulacao;
                    aDadosLote.dadosLoteEnvio.descricaoRespostaConsulta = "Aguardando processamento (simulação)";
                    this.atualizarConsultaLote(aDadosLote);
                }
                else
                {
                    // The made-up success uses 201, with a text that tells conversion lots apart
                    // from plain simulation.
                    aDadosLote.dadosLoteEnvio.codigoRespostaConsulta = 201;
                    if (aDadosLote.isLoteConversao())
                    {
                        aDadosLote.dadosLoteEnvio.descricaoRespostaConsulta = "Sucesso (conversão)";
                    }
                    else
                    {
                        aDadosLote.dadosLoteEnvio.descricaoRespostaConsulta = "Sucesso (simulação)";
                    }

                    aDadosLote.dadosLoteEnvio.horarioConsulta = DateTime.Now;
                    if (atualizarConsultaLote(aDadosLote))
                    {
                        // The empty XmlDocument is passed because in simulation no reply was
                        // parsed.
                        liStatus = this.gerenciarRetornosEventosLote(xdocRetornoWSDL, aDadosLote);
                    }
                }
            }
            return liStatus;
        }

        /// <summary>
        /// Delegates to ESocialControleEventos, which receives this instance and returns the lot
        /// status derived from the events' results.
        /// </summary>
        private int gerenciarRetornosEventosLote(XmlDocument XML, ESocialDadosLote aDadosLote)
        {
            ESocialControleEventos eSocialControleEventos = new ESocialControleEventos(this.iConexao, this.iESocialSQL, this.eSocialLog, this);
            int liStatuLote = eSocialControleEventos.gerenciarRetornoEventos(aDadosLote, XML);
            return liStatuLote;
        }

        /// <summary>
        /// Reads the cdResposta and descResposta children of the first status element and returns
        /// true. It returns false when the reply has no status element. A status element lacking
        /// either child makes the indexer return null, and the read then throws. In simulation it
        /// reports 201 with a conversion or simulation text.
        /// </summary>
        private bool getRespostaXMLRetorno(XmlDocument aoXML, ref int aiCodigoResposta, ref string asDescricaoResposta, ESocialDadosLote aDadosLote)
        {
            bool lbRetorno = false;
            if (aDadosLote.retornoSimulacao == 0)
            {
                XmlNodeList lxmlNodeListStatus = null;
                lxmlNodeListStatus = aoXML.GetElementsByTagName("status");
                XmlNode lxmlNodeStatus = lxmlNodeListStatus[0];
                if (lxmlNodeStatus != null)
                {
                    aiCodigoResposta = Convert.ToInt32(lxmlNodeStatus["cdResposta"].InnerText);
                    asDescricaoResposta = lxmlNodeStatus["descResposta"].InnerText;
                    lbRetorno = true;
                }
            }
            else
            {
                aiCodigoResposta = 201;

                if (aDadosLote.isLoteConversao())
                {
                    asDescricaoResposta = "Validado (Conversão).";
                }
                else
                {
                    asDescricaoResposta = "Validado por simulação.";
                }
                lbRetorno = true;
            }
            return lbRetorno;
        }

        /// <summary>
        /// Sets aiSegundos from tempoEstimadoConclusao only when the first status element has more
        /// than two child nodes, as with cdResposta, descResposta and tempoEstimadoConclusao.
        /// Otherwise aiSegundos stays 0 and the result is false.
        /// </summary>
        private bool getTempoEstimadoConclusao(XmlDocument aoXML, ref int aiSegundos)
        {
            bool lbOk = false;
            XmlNodeList lxmlNodeListInformacoes = aoXML.GetElementsByTagName("status");
            XmlNode lxmlNodeInformacoes = lxmlNodeListInformacoes[0];
            aiSegundos = 0;
            if (lxmlNodeInformacoes != null)
            {
                lbOk = (lxmlNodeInformacoes.ChildNodes.Count > 2 ? true : false);
                if (lbOk)
                {
                    aiSegundos = Convert.ToInt32(lxmlNodeInformacoes["tempoEstimadoConclusao"].InnerText);
                }
            }
            return lbOk;
        }

        /// <summary>
        /// Searches only the direct children of aoNodePai and matches names without regard to case;
        /// when several children match, the last one wins. The text found has its single quotes
        /// doubled for SQL, while the default is returned unchanged. Example: a descricao child
        /// holding it's returns it''s.
        /// </summary>
        private string getTextoNode(XmlNode aoNodePai, string campoBuscar, string asDefault)
        {
            string lsTextoRetorno = asDefault;
            foreach (XmlNode xNod in aoNodePai.ChildNodes)
            {
                if (xNod.Name.ToLower().ToString() == campoBuscar.ToLower())
                {
                    lsTextoRetorno = xNod.InnerText.Replace("'", "''");
                }
            }
            return lsTextoRetorno;
        }

        /// <summary>
        /// Writes the lot status inside the caller's transaction. Status 3 is stored as 4 with the
        /// adjustment flag set to 1; any other status is stored as given, with the flag at 0.
        /// Examples: 3 writes 4 and 1, and 8 writes 8 and 0. Errors are logged and reported as
        /// false, leaving commit or rollback to the caller.
        /// </summary>
        public bool atualizarLote(ESocialDadosLote aeSocialDadosLote, int aiStatus)
        {
            bool lbUpdateOk;
            string lsSQL;
            int liAguardandoAjuste;

            if (aiStatus == 3)
            {
                aiStatus = 4;
                liAguardandoAjuste = 1;
            }
            else
            {
                liAguardandoAjuste = 0;
            }

            lsSQL = this.iESocialSQL.getSQLUpdateLote(aeSocialDadosLote, aiStatus, liAguardandoAjuste);

            try
            {
                this.iConexao.executaSQLWithTransaction(lsSQL);
                lbUpdateOk = true;
            }
            catch (Exception ex)
            {
                this.eSocialLog.inserirLog(aeSocialDadosLote, "Erro ao atualizar o status do lote " + aeSocialDadosLote.codigoLote.ToString() + " da empresa " + aeSocialDadosLote.codigoEmpresa.ToString() + " : " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
                lbUpdateOk = false;
            }
            return lbUpdateOk;
        }

        /// <summary>
        /// Stores the send reply's code, description and XML on the envio row, within the caller's
        /// transaction. Returns false after a logged error.
        /// </summary>
        private bool atualizarLoteEnvio(ESocialDadosLote aeSocialDadosLote, int aiCodigoResposta, string asDescricaoResposta, string asXMLRetorno)
        {
            bool lbUpdateOk = true;
            string lsSQL = this.iESocialSQL.getSQLUpdateLoteEnvio(aeSocialDadosLote.dadosLoteEnvio, aiCodigoResposta, asDescricaoResposta, asXMLRetorno);
            try
            {
                this.iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception ex)
            {
                lbUpdateOk = false;
                this.eSocialLog.inserirLog(aeSocialDadosLote, "Erro ao atualizar o envio do lote " + aeSocialDadosLote.dadosLoteEnvio.codigoLote.ToString() + " da empresa " + aeSocialDadosLote.dadosLoteEnvio.codigoEmpresa.ToString() + " : " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
            }
            return lbUpdateOk;
        }

        /// <summary>
        /// Stores the protocol on the envio row within the caller's transaction.
        /// processarDadosRecepcaoLote moves the lot to status 2 only when this returns true.
        /// </summary>
        private bool atualizarLoteEnvioNumeroProtocolo(ESocialDadosLote aeSocialDadosLote, string asProtocolo)
        {
            bool lbUpdateOk = true;
            string lsSQL = this.iESocialSQL.getSQLUpdateNumeroProtocoloLoteEnvio(aeSocialDadosLote.dadosLoteEnvio, asProtocolo);
            try
            {
                this.iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception ex)
            {
                lbUpdateOk = false;
                this.eSocialLog.inserirLog(aeSocialDadosLote, "Erro ao atualizar o protocolo do envio do lote " + aeSocialDadosLote.dadosLoteEnvio.codigoLote.ToString() + " da empresa " + aeSocialDadosLote.dadosLoteEnvio.codigoEmpresa.ToString() + " : " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
            }
            return lbUpdateOk;
        }

        /// <summary>
        /// asDescricao and asLocalizacao must arrive already quoted as SQL literals, so callers
        /// double the inner quotes and add the outer ones.
        /// </summary>
        private bool inserirOcorrenciaLote(ESocialDadosLote aeSocialDadosLote, int aiCodigoResposta, string asDescricao, string asLocalizacao, int aiTipoOcorrencia)
        {
            bool lbInsertOk = true;
            string lsSQL = this.iESocialSQL.getSQLInsertOcorrenciaEnvioLote(aeSocialDadosLote.dadosLoteEnvio, aiCodigoResposta, asDescricao, asLocalizacao, aiTipoOcorrencia);
            try
            {
                this.iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception ex)
            {
                lbInsertOk = false;
                this.eSocialLog.inserirLog(aeSocialDadosLote, "Erro ao inserir ocorrência do lote " + aeSocialDadosLote.codigoLote.ToString() + " da empresa " + aeSocialDadosLote.codigoEmpresa.ToString() + " : " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
            }
            return lbInsertOk;
        }

        /// <summary>
        /// Writes the consult fields currently held on dadosLoteEnvio, so callers set those fields
        /// before calling.
        /// </summary>
        private bool atualizarConsultaLote(ESocialDadosLote aeSocialDadosLote)
        {
            bool lbUpdateOk = true;
            string lsSQL = this.iESocialSQL.getSQLUpdateLoteConsulta(aeSocialDadosLote.dadosLoteEnvio);
            try
            {
                this.iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception ex)
            {
                lbUpdateOk = false;
                this.eSocialLog.inserirLog(aeSocialDadosLote, "Erro ao atualizar a consulta do lote " + aeSocialDadosLote.codigoLote.ToString() + " da empresa " + aeSocialDadosLote.codigoEmpresa.ToString() + ": " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
            }
            return lbUpdateOk;
        }

        /// <summary>
        /// Runs the cleanup SQL for one company inside the transaction that excluirDadosEmpresas
        /// opened. Returns false after a logged error.
        /// </summary>
        private bool limparDadosEmpresa(int aiEmpresa)
        {
            bool lbInsertOk = true;
            string lsSQL = this.iESocialSQL.getSQLLimparDadosEmpresa(aiEmpresa);
            try
            {
                this.iConexao.executaSQLWithTransaction(lsSQL);
            }
            catch (Exception ex)
            {
                lbInsertOk = false;
                this.eSocialLog.inserirLog("Erro ao limpar dados da empresa " + aiEmpresa.ToString() + ": " + ex.Message + ". ESocial ST: " + ex.StackTrace.ToString(), true);
            }
            return lbInsertOk;
        }

        /// <summary>
        /// Consults the lot with each attempt in its own transaction, committing when consultarLote
        /// succeeds. With iiEmpresaA3 0 one attempt is made. Otherwise, while the lot stays in
        /// status 2, it waits 60 seconds and tries again, and it returns true once the status
        /// changes. Example: a lot that never leaves status 2 makes 20 attempts each followed by a
        /// wait, and the 21st attempt logs the limit. Only an exception returns false, after a
        /// rollback.
        /// </summary>
        private bool realizarConsultaLote(ESocialDadosLote aESocialDadosLote)
        {
            int liTentativaConsulta = 0;
            string lsTransacao = "";
            try
            {
                // True when iiEmpresaA3 is nonzero, and only then is the consult repeated.
                bool lbWsdlOffline = (this.ieSocialParametros.iiEmpresaA3 != 0);
                do
                {
                    liTentativaConsulta++;
                    lsTransacao = Guid.NewGuid().ToString();
                    this.iConexao.BeginTransaction();
                    this.eSocialLog.inserirLog(aESocialDadosLote, "Inicio transação consulta: " + lsTransacao, false);
                    if (consultarLote(aESocialDadosLote))
                    {
                        this.iConexao.CommitTransaction();
                        this.eSocialLog.inserirLog(aESocialDadosLote, "COMMIT transação consulta: " + lsTransacao, false);
                    }
                    else
                    {
                        this.iConexao.RollbackTransaction();
                        this.eSocialLog.inserirLog(aESocialDadosLote, "ROLLBACK transação consulta: " + lsTransacao, false);
                    }
                    // With iiEmpresaA3 0 the outcome of the single attempt is not checked, and the
                    // caller sees true either way.
                    if (!lbWsdlOffline) { return true; }
                    // Status 2 after a consult means the service has not finished the lot yet.
                    if (aESocialDadosLote.status == 2)
                    {
                        if (liTentativaConsulta > 20)
                        {
                            this.eSocialLog.inserirLog(aESocialDadosLote, "Número máximo de tentativas de consulta do lote atingido.", true);
                            break;
                        }
                        else
                        {
                            this.eSocialLog.inserirLog(aESocialDadosLote, "Servidor do eSocial instável. Aguardando 60 segundos para repetir a consulta do lote. Tentativa " + liTentativaConsulta.ToString() + "/" + 20.ToString() + ".", true);
                            this.aguardarLote(60);
                        }
                    }
                    else
                    {
                        if (liTentativaConsulta > 1)
                        {
                            this.eSocialLog.inserirLog(aESocialDadosLote, "Fim da consulta do lote.", true);
                        }
                        return true;
                    }
                } while (this.isContinuarExecucao() == true);
                // A count of 20 or less here means the loop ended on a stop request rather than on
                // the attempt limit.
                if (liTentativaConsulta <= 20)
                {
                    this.eSocialLog.inserirLog(aESocialDadosLote, "Repetição de consulta do lote abortada.", true);
                }
                return true;
            }
            catch
            {
                // Rolls back the transaction of the attempt that threw. On the false result,
                // processarLotes stops processing lots.
                this.iConexao.RollbackTransaction();
                this.eSocialLog.inserirLog(aESocialDadosLote, "Exception consultarLote ROLLBACK transação consulta: " + lsTransacao, false);
                return false;
            }
        }
        #endregion

    }
}
