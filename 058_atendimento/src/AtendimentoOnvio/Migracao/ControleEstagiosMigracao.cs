/*
 * Moves a migration through its numbered stages by reading the stage from DA, acting on it inside
 * one local database transaction, and restarting the communication threads when the stage calls
 * for it. verificaMigracaoPendente drives one pass: it asks DA for the current stage over an HTTP
 * POST of an XML request, then passes it to processarAcoesEstagioRecebido. That method compares
 * the stage with the pair stored locally, picks the next temporary stage, saves both stages, and
 * reports the temporary stage back to DA. When the stage itself changed, it also runs the SQL that
 * enables or disables execution groups and user settings for that stage. The database work shares
 * the iConexao connection and its open transaction, so every WithTransaction call assumes
 * BeginTransaction has already run on it. The retry flag and the last stage to restart stay on the
 * instance between passes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Xml;

using ConexoesDBODBC;
using atendimento.Enums;

namespace atendimento.AtendimentoOnvio.Migracao
{
	public class ControleEstagiosMigracao
	{
		#region Atributos

		// Requisições DA

        private const String PARAMETRO_SITUACAO_ATUALIZAR = "%SITUACAO_ATUALIZAR%";
		/// <summary>
		/// Placeholder in XML_ENVIO_ERRO that is replaced by one error text, which then sits inside
		/// a CDATA section.
		/// </summary>
		private const String PARAMETRO_ENVIO_ERRO = "%ENVIO_ERRO%";
        /// <summary>
        /// Every request document starts with this declaration, so the request text is declared as
        /// ISO-8859-1.
        /// </summary>
        private const String HEADER_XML = "<?xml version=\"1.0\" encoding=\"iso-8859-1\"?>";

		/// <summary>
		/// Attributes shared by every request below; each request adds only its own idtag and
		/// element name.
		/// </summary>
		private const string TAGS_PADRAO_XML = "sequencial=\"0\" idgrupo=\"4\" idsequencial=\"0\" idprotocolo=\"0\" idoperacao=\"0\"";

		/// <summary>
		/// Request that asks DA for the current migration stage; buscaSituacaoMigracao reads the
		/// situacaomigracaoonvio node of the reply.
		/// </summary>
		private const string XML_CONSULTA =
			HEADER_XML +
			"<root>" +
				"<SITUACAO_MIGRACAO_ONVIO " +
					"idtag=\"81\" " +
					TAGS_PADRAO_XML +
				"></SITUACAO_MIGRACAO_ONVIO>" +
			"</root>";

		/// <summary>
		/// Request that reports a stage to DA; atualizarSituacaoMigracao puts the stage's integer
		/// value in place of PARAMETRO_SITUACAO_ATUALIZAR.
		/// </summary>
		private const string XML_ATUALIZACAO =
			HEADER_XML +
			"<root>" +
				"<ATUALIZAR_SITUACAO_MIGRACAO_ONVIO " +
					"idtag=\"82\" " +
					"situacao=\"" + PARAMETRO_SITUACAO_ATUALIZAR + "\" " +
					TAGS_PADRAO_XML +
				"></ATUALIZAR_SITUACAO_MIGRACAO_ONVIO>" +
			"</root>";

		/// <summary>
		/// One error message per request; atualizarSituacaoMigracao sends one of these for each
		/// error in its list.
		/// </summary>
		private const string XML_ENVIO_ERRO =
			HEADER_XML +
			"<root>" +
				"<ERROS_AGENTE_MIGRACAO_ONVIO " +
					"idtag=\"83\" " +
					TAGS_PADRAO_XML +
				">" +
					"<ERRO><![CDATA[" + PARAMETRO_ENVIO_ERRO + "]]></ERRO>" +
				"</ERROS_AGENTE_MIGRACAO_ONVIO>" +
			"</root>";

		/// <summary>
		/// Request for the last NFE sequential number; buscarUltimoSequencialNFE reads
		/// ultimosequencialcatalogo from the reply.
		/// </summary>
		private const string XML_CONSULTA_ULTIMO_SEQUENCIAL_NFE =
			HEADER_XML +
			"<root>" +
				"<NFE_ULTIMO_SEQUENCIAL_CATALOGO  " +
					"idtag=\"84\" " +
					TAGS_PADRAO_XML +
				"></NFE_ULTIMO_SEQUENCIAL_CATALOGO>" +
			"</root>";

		private const int REQUISICAO_CONSULTA = 1;
		private const int REQUISICAO_ATUALIZACAO = 2;
		private const int REQUISICAO_ENVIO_ERRO = 3;

		/// <summary>
		/// Values that aplicarComandosMudancaEstagio puts in codigoAdicional, only for the
		/// AgenteRollbackIniciado stage, so the caller can record AgenteRollbackFinalizado or
		/// AgenteRollbackErro.
		/// </summary>
		private const int AGENTE_ROLLBACK_ERRO = -1;
		private const int AGENTE_ROLLBACK_SUCESSO = 2;

		/// <summary>
		/// Put in codigoAdicional by processarAcoesEstagioRecebido when the stage changed and every
		/// step succeeded; verificaMigracaoPendente uses it to decide whether to restart threads.
		/// </summary>
		private const int ESTAGIO_ALTERADO = 1;

		#endregion

		#region Enums
		/// <summary>
		/// Each phase uses a band of ten: the band's base value marks the phase as started, base
		/// plus 1 as finished, and base plus 5 as failed. For example, 20, 21 and 25 belong to the
		/// code sync phase. These numbers are sent to DA as integers and parsed back from stored
		/// text, so changing a value changes what is sent and read.
		/// </summary>
		public enum Estagio
		{
			SemMigracaoCadastrada = 0,

			IniciarMigracaoDAOnvio = 1,
			SincronizacaoDAIniciada = 2,
			SincronizacaoDAFinalizada = 3,
			SincronizacaoDAErro = 5,

			MigracaoSwiftIniciada = 10,
			MigracaoSwiftFinalizada = 11,
			MigracaoSwiftComErro = 15,

			SincronizacaoCodigosSwiftIniciada = 20,
			SincronizacaoCodigosSwiftFinalizada = 21,
			SincronizacaoCodigosSwiftErro = 25,

			SwiftEnviarEmailIniciado = 30,
			SwiftEnviarEmailFinalizado = 31,
			SwiftEnviarEmailErro = 35,

			SwiftInterromperProcessoMigracaoIniciado = 40,
			SwiftInterromperProcessoMigracaoFinalizado = 41,
			SwiftInterromperProcessoMigracaoErro = 45,

			SwiftRollbackIniciado = 50,
			SwiftRollbackFinalizado = 51,
			SwiftRollbackErro = 55,

			AgenteRollbackIniciado = 60,
			AgenteRollbackFinalizado = 61,
			AgenteRollbackErro = 65,
		}
		#endregion

		#region Propriedades
		public GravaLog iGravaLog { get; set; }
		private MultiConexaoSybase iConexao { get; set; }
		private ControleThread iControleThread { get; set; }
		/// <summary>
		/// Stays true after a failed thread restart, so the next pass retries the restart even if
		/// the stage has not changed.
		/// </summary>
		private Boolean ibTentarReiniciarNovamente { get; set; }
		/// <summary>
		/// Stage from the last change that caused a restart; a retry pass uses it because no new
		/// stage comes back on that pass.
		/// </summary>
		private Estagio ioEstagioReiniciar { get; set; }
		private ThreadControleDadosEscritorio iThreadPai { get; set; }
		#endregion
		#region Meus Métodos Threads

		/// <summary>
		/// The thread controller comes in as object and is cast here, so any other type throws
		/// InvalidCastException at construction.
		/// </summary>
		public ControleEstagiosMigracao(object aControleThread, ThreadControleDadosEscritorio aThreadPai)
		{
            iConexao = new MultiConexaoSybase();
			iControleThread = (ControleThread)aControleThread;
			iThreadPai = aThreadPai;
		}

		/// <summary>
		/// Runs one pass in this order: connect, check that the thread may log in, read the stage
		/// from DA, begin a transaction, process the stage, then commit on success or roll back on
		/// failure. Thread restarts happen after the commit, outside the transaction. The finally
		/// block always disconnects, including after an exception.
		/// </summary>
		public void verificaMigracaoPendente()
		{
			bool lbPodeLogar;

			Retorno loRetorno = new Retorno();
			try {
				if(conectarBanco()) {

					// When this check returns false, the pass does nothing more than connect and
					// disconnect.
					lbPodeLogar = ControleLogin.verificaThreadPodeLogar(atendimento.Enums.DestinationType.DorleVex, iConexao);

					if(lbPodeLogar) {

						loRetorno = buscaSituacaoMigracao();
						if(loRetorno.sucesso) {
							// The transaction starts only after the HTTP query succeeds, so a slow
							// or failed DA call never holds it open.
							loRetorno.sucesso = iConexao.BeginTransaction();
						}

						if(loRetorno.sucesso) {
							DadosEstagiosMigracao loDadosEstagio = (DadosEstagiosMigracao)loRetorno.objetoAdicional;

							// Every local read and write from here until the commit goes through
							// the same transaction; a failed result rolls back the stage save and
							// any stage SQL together.
							loRetorno = processarAcoesEstagioRecebido(loDadosEstagio);
							if(loRetorno.sucesso) {
								loRetorno.sucesso = iConexao.CommitTransaction();
							} else {
								loRetorno.sucesso = iConexao.RollbackTransaction();
							}


					}

						// A restart follows either a committed stage change or a restart that
						// failed earlier; codigoAdicional is ESTAGIO_ALTERADO only on the success
						// path of processarAcoesEstagioRecebido.
						if((loRetorno.sucesso && loRetorno.codigoAdicional == ESTAGIO_ALTERADO) || ibTentarReiniciarNovamente) {
							// objetoAdicional holds the new Estagio only when codigoAdicional is
							// ESTAGIO_ALTERADO; on a retry pass alone the stage kept from the
							// earlier change is used.
							if(loRetorno.sucesso && loRetorno.codigoAdicional == ESTAGIO_ALTERADO) {
								ioEstagioReiniciar = (Estagio)loRetorno.objetoAdicional;
							}
							// verificaReiniciarGrupos returns false only when it tried to start
							// the threads again and they did not start, which sets the retry flag
							// for the next pass.
							loRetorno.sucesso = verificaReiniciarGrupos(ioEstagioReiniciar);
							ibTentarReiniciarNovamente = !loRetorno.sucesso;
						}

					}

				}
			} catch(Exception ex) {
				loRetorno.sucesso = false;
				gravarLog("Erro ao efetuar o processo de controle da migração com dados: " + ex.Message + " - " + ex.StackTrace);

				// Rolls back only while the transaction is still open; an exception after the
				// commit has nothing to undo.
				if(iConexao != null && iConexao.isTransactionValid()) {
					iConexao.RollbackTransaction();
				}

			} finally {
				desconectarBanco();
			}
		}

		/// <summary>
		/// Reads the stored stage without a transaction on the caller's connection. It returns true
		/// for the DA sync, Swift migration and code sync phases, whether started, finished or
		/// failed (values 1 to 25). It returns false when the row cannot be read.
		/// </summary>
		public bool isEmProcessoMigracao(MultiConexaoSybase aConexao)
		{
			Boolean lbRetorno = false;

			DadosEstagiosMigracao loDadosEstagios = getDadosEstagiosBanco(aConexao, false);
			if(loDadosEstagios != null) {

				// The list stops at SincronizacaoCodigosSwiftErro (25); the email, interrupt and
				// rollback stages from 30 upward do not count as migrating.
				lbRetorno =

					loDadosEstagios.estagio == Estagio.IniciarMigracaoDAOnvio
					|| loDadosEstagios.estagio == Estagio.SincronizacaoDAIniciada
					|| loDadosEstagios.estagio == Estagio.SincronizacaoDAFinalizada
					|| loDadosEstagios.estagio == Estagio.SincronizacaoDAErro

					|| loDadosEstagios.estagio == Estagio.MigracaoSwiftIniciada
					|| loDadosEstagios.estagio == Estagio.MigracaoSwiftFinalizada
					|| loDadosEstagios.estagio == Estagio.MigracaoSwiftComErro

					|| loDadosEstagios.estagio == Estagio.SincronizacaoCodigosSwiftIniciada
					|| loDadosEstagios.estagio == Estagio.SincronizacaoCodigosSwiftFinalizada
					|| loDadosEstagios.estagio == Estagio.SincronizacaoCodigosSwiftErro;
			}

			return lbRetorno;
		}

		/// <summary>
		/// Like isEmProcessoMigracao, reads the stored stage outside any transaction and returns
		/// false when it cannot be read.
		/// </summary>
		public bool isEmProcessoRollback(MultiConexaoSybase aConexao)
		{
			bool lbRetorno = false;

			DadosEstagiosMigracao loDadosEstagios = getDadosEstagiosBanco(aConexao, false);
			if(loDadosEstagios != null) {
				lbRetorno = isEstagioProcessoRollback(loDadosEstagios.estagio);
			}

			return lbRetorno;
		}

		/// <summary>
		/// Stages after which the communication threads are stopped and started again, so the
		/// threads pick up the execution-group settings that aplicarComandosMudancaEstagio wrote.
		/// </summary>
		public static bool isReiniciarGrupos(Estagio aEstagio)
		{
			return

				aEstagio == Estagio.SincronizacaoDAFinalizada
				|| aEstagio == Estagio.SincronizacaoCodigosSwiftIniciada
				|| aEstagio == Estagio.SincronizacaoCodigosSwiftFinalizada
				|| aEstagio == Estagio.SwiftInterromperProcessoMigracaoFinalizado
				|| aEstagio == Estagio.SwiftRollbackIniciado
				|| aEstagio == Estagio.SwiftRollbackFinalizado
				|| aEstagio == Estagio.SwiftRollbackErro;
		}

		/// <summary>
		/// AgenteRollbackFinalizado (61) is not in this list, so once the agent rollback finishes
		/// the office no longer counts as rolling back.
		/// </summary>
		public static bool isEstagioProcessoRollback(Estagio aEstagio)
		{
			return
				aEstagio == Estagio.SwiftRollbackIniciado
				|| aEstagio == Estagio.SwiftRollbackFinalizado
				|| aEstagio == Estagio.SwiftRollbackErro
				|| aEstagio == Estagio.AgenteRollbackIniciado
				|| aEstagio == Estagio.AgenteRollbackErro;
		}

		public bool isEstagioErroAgente(Estagio aEstagio)
		{
			return aEstagio == Estagio.SincronizacaoDAErro || aEstagio == Estagio.SincronizacaoCodigosSwiftErro;
		}

		/// <summary>
		/// Builds a comma-separated list of four execution-group codes for the SQL IN clauses in
		/// aplicarComandosMudancaEstagio.
		/// </summary>
		private String getCodigosGruposOnvioGlobal()
		{
			return (int)atendimento.Enums.ExecutionGroup.OnvioGlobal + ", "
				+ (int)atendimento.Enums.ExecutionGroup.OnvioGlobalMonitor + ", "
				+ (int)atendimento.Enums.ExecutionGroup.OnvioManifestEvents + ", "
				+ (int)atendimento.Enums.ExecutionGroup.OnvioManifestMonitor;
		}

        #endregion

        #region Métodos

        #region Requisições HTTP Agente x DA

        /// <summary>
        /// Sends one XML request and returns the reply's retorno node in objetoAdicional. It
        /// succeeds only when the reply carries a recognized RequestOk code. On a session error it
        /// logs in again and resends the same XML by calling itself. Any other code leaves sucesso
        /// false and puts the code and message in mensagem.
        /// </summary>
        private Retorno realizarRequisicaoDA(String asXML)
		{
			Retorno loRetorno = new Retorno();

			// realizarLogin waits for a login in progress and reports whether the shared login
			// error flag is clear; no request is sent without a session.
			loRetorno.sucesso = realizarLogin();
			if(loRetorno.sucesso) {
				// The XML is encoded as a POST value and sent together with the current session id
				// from DadosSessao.
				String lsResponseContent = new ControleRequisicao() { iGravaLog = iGravaLog }.getRequisicao(
					DadosSessao.isUrlAtendimento,
					"ps_sessao=" + DadosSessao.isSessionID + "&" +
					"ps_xml=" + ControleRequisicao.codificaValorPost(asXML));

				// Assume o retorno como falso caso alguma condição a seguir não seja satisfatória.
				loRetorno.sucesso = false;

				// An empty reply leaves sucesso false. A reply without a retorno node also leaves
				// sucesso false, with mensagem left unset.
				if(!String.IsNullOrEmpty(lsResponseContent)) {
					XmlDocument loDocument = new XmlDocument();
					loDocument.LoadXml(lsResponseContent);
					// Expects the reply in the shape root/retorno, with a numero attribute and a
					// mensagem child.
					XmlNode loParentNode = loDocument.SelectSingleNode("root").SelectSingleNode("retorno");
					if(loParentNode != null) {
						Int64 liReturnNumber = Convert.ToInt64(loParentNode.Attributes["numero"].Value.ToString());
						String lsReturnMessage = loParentNode.SelectSingleNode("mensagem").InnerText;
						atendimento.Enums.XmlReturns loReturn;
						// Numbers that UtilXmlReturns cannot map are still reported, using the raw
						// number in the message.
						if(atendimento.Enums.UtilXmlReturns.TryParse(liReturnNumber, out loReturn)) {
							switch(loReturn) {
								case atendimento.Enums.XmlReturns.RequestOk:
									loRetorno.sucesso = true;
                                    // Callers read their own child nodes from this retorno node.
                                    loRetorno.objetoAdicional = loParentNode;
									break;
								case atendimento.Enums.XmlReturns.LoginNotAuthSession:
								case atendimento.Enums.XmlReturns.LoginSessionNotFound:
									// Necessário realizar o login novamente.
									ControleErro.ibOcorreuErroLogin = true;
									// Setting the shared login error flag first makes
									// realizarLogin run a full login instead of only waiting.
									loRetorno.sucesso = realizarLogin();
									if(loRetorno.sucesso) {
										// The resent request's whole result replaces this one,
										// including its objetoAdicional.
										loRetorno = realizarRequisicaoDA(asXML);
									}
									break;
								case atendimento.Enums.XmlReturns.Error:
								default:
									// A known code other than RequestOk is reported by its integer
									// value, in the same format as unknown codes.
									loRetorno.mensagem = "Código retornado: " + (int)loReturn + " - Mensagem: " + lsReturnMessage;
									break;

							}
						} else {
                            loRetorno.mensagem = "Código retornado: " + liReturnNumber + " - Mensagem: " + lsReturnMessage;
						}
					}
				} else {
					loRetorno.mensagem = "XML de login vazio.";
				}
			} else {
				loRetorno.mensagem = "Tipo de requisição inválida.";
			}

			return loRetorno;
		}
		#endregion

		#region Requisições para chamadas do DA

		/// <summary>
		/// Realiza a busca da situação atual da migração no banco do DA e retorna o estágio via EstagioRetorno
		/// </summary>
		/// <returns></returns>
		private Retorno buscaSituacaoMigracao()
		{
			XmlNode loBody;
			// The result carries a DadosEstagiosMigracao in objetoAdicional; on failure
			// objetoAdicional is left as realizarRequisicaoDA set it.
			Retorno loRetorno = realizarRequisicaoDA(XML_CONSULTA);
			if(loRetorno.sucesso) {
                loBody = (XmlNode)loRetorno.objetoAdicional;
                loBody = loBody.SelectSingleNode("situacaomigracaoonvio");
                // The parse ignores case and accepts either a stage name or its number; for
                // example, "21" becomes SincronizacaoCodigosSwiftFinalizada. An unknown value
                // throws, and the exception reaches the catch in verificaMigracaoPendente.
                Estagio loEstagio = (Estagio)Enum.Parse(typeof(Estagio), loBody.Attributes["situacao"].Value.ToString(), true);
				// The entrada text must match day/month/year hours:minutes exactly, or ParseExact
				// throws.
				DateTime ldDataHoraEntradaEstagioSwift = DateTime.ParseExact(loBody.SelectSingleNode("entrada").InnerText, "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture);
				DadosEstagiosMigracao loDadosEstagios = new DadosEstagiosMigracao();
				loDadosEstagios.estagio = loEstagio;
				// Both fields start with the received stage, so processarAcoesEstagioRecebido sees
				// a change in estagioTemp only when one of its cases assigns a new value.
				loDadosEstagios.estagioTemp = loEstagio;
				loDadosEstagios.dataHoraEntradaEstagioSwift = ldDataHoraEntradaEstagioSwift;
				loRetorno.objetoAdicional = loDadosEstagios;
			}

			return loRetorno;
		}

		/// <summary>
		/// Realiza o envio do estágio para a atualização no banco do DA
		/// </summary>
		/// <param name="aEstagio">Estágio para atualização</param>
		/// <returns></returns>
		private Retorno atualizarSituacaoMigracao(Estagio aEstagio, List<ErroTransmissaoMigracao> aListaErros = null)
		{
			// The stage is sent as its integer; for example, SincronizacaoDAErro becomes "5".
			string lsXmlParametrizado = XML_ATUALIZACAO.Replace(PARAMETRO_SITUACAO_ATUALIZAR, Convert.ToInt32(aEstagio).ToString());
            Retorno loRetorno = realizarRequisicaoDA(lsXmlParametrizado);
			if(loRetorno.sucesso) {

				String lsMensagemErroXml;
				// Only the three error stages send their error list, and only after the stage
				// update itself succeeded. Each error goes in a separate request, so DA receives
				// one ERRO element per call.
				if(aEstagio == Estagio.SincronizacaoDAErro || aEstagio == Estagio.SincronizacaoCodigosSwiftErro || aEstagio == Estagio.AgenteRollbackErro) {

					// An error that has a tab name is sent as "tab - message"; otherwise only the
					// message is sent.
					foreach(ErroTransmissaoMigracao loErro in aListaErros) {
						lsMensagemErroXml = loErro.mensagemErro;
						if(!String.IsNullOrEmpty(loErro.abaErro)) {
							lsMensagemErroXml = loErro.abaErro + " - " + loErro.mensagemErro;
						} else {
							lsMensagemErroXml = loErro.mensagemErro;
						}

						lsXmlParametrizado = XML_ENVIO_ERRO.Replace(PARAMETRO_ENVIO_ERRO, lsMensagemErroXml);
						loRetorno = realizarRequisicaoDA(lsXmlParametrizado);
						// The first failed send stops the loop; the result is that of the last
						// request made.
						if(!loRetorno.sucesso) {
							break;
						}
					}
				}
			}

			return loRetorno;
		}

		/// <summary>
		/// Realiza a busca do último sequencial de NFE do Onvio no novo bando do DA
		/// </summary>
		/// <returns></returns>
		private Retorno buscarUltimoSequencialNFE()
		{
			// The sequential number is returned in codigoAdicional; the node holds only the
			// retorno element.
			XmlNode loBody;
			Retorno loRetorno = realizarRequisicaoDA(XML_CONSULTA_ULTIMO_SEQUENCIAL_NFE);
			if(loRetorno.sucesso) {
                loBody = (XmlNode)loRetorno.objetoAdicional;
                Int64 ultimoSequencialNFE = Convert.ToInt64(loBody.SelectSingleNode("ultimosequencialcatalogo").InnerText);
				loRetorno.codigoAdicional = ultimoSequencialNFE;
			}
			return loRetorno;
		}
		#endregion

		#region Ações dos estágios
		private Retorno processarAcoesEstagioRecebido(DadosEstagiosMigracao aDadosEstagiosMigracaoNovo)
		{
			// Whether the new temporary stage must also be reported to DA; it is passed as
			// abAtualizarSituacaoMigracaoDA to salvarMudancaEstagioBanco.
			Boolean lbReiniciarGrupos = false;
			Int64 lliLiberadoDownload;
			XmlNode loConfiguracoesRetorno;
			Retorno loRetorno = new Retorno();
			Retorno loRetornoTemp;
			DadosEstagiosMigracao loDadosEstagiosMigracaoGravado;
			List<ErroTransmissaoMigracao> loListaErros = null;

			lbReiniciarGrupos = false;
			gravarLog("Início do processamento do estágio recebido da migração de dados: ", aDadosEstagiosMigracaoNovo.estagio);

			// Reads inside the open transaction. When the local row cannot be read, nothing is
			// processed and the returned Retorno is the new one created above.
			loDadosEstagiosMigracaoGravado = getDadosEstagiosBanco();
			if(loDadosEstagiosMigracaoGravado != null) {

				// Copia as informações de boxe e última NFE disponível legado para o novo estágio
				aDadosEstagiosMigracaoNovo.ultimoSequencialNfeDisponivelLegado = loDadosEstagiosMigracaoGravado.ultimoSequencialNfeDisponivelLegado;
				aDadosEstagiosMigracaoNovo.boxeAtivo = loDadosEstagiosMigracaoGravado.boxeAtivo;

				// Each case chooses the temporary stage that the agent reports back to DA for the
				// received stage. Stages without a case keep estagioTemp equal to the received
				// stage.
				switch(aDadosEstagiosMigracaoNovo.estagio) {
					// Pre-migration checks: Onvio must be reachable, there must be no DorleVex
					// transmission errors, and the last NFE number must be fetched. That number
					// and the boxe flag are stored for later use by isPossuiNotasPendentes.
					case Estagio.IniciarMigracaoDAOnvio:
						lbReiniciarGrupos = true;

						// pré-migração
						loRetornoTemp = validaInicializacaoMigracaoComDados();
						if(loRetornoTemp.sucesso) {
							loConfiguracoesRetorno = (XmlNode)loRetornoTemp.objetoAdicional;
							lliLiberadoDownload = Convert.ToInt64(loConfiguracoesRetorno.SelectSingleNode("ativoboxeouempresamanifesto").InnerText);
							// The value 1 only changes the log line here; it is stored as
							// boxeAtivo, which isPossuiNotasPendentes later reads.
							if(lliLiberadoDownload == 1) {
								gravarLog("Cliente ativo boxe ou possui empresas manifesto", aDadosEstagiosMigracaoNovo.estagio);
							} else {
								gravarLog("Cliente nao ativo boxe e nao possui empresas manifesto", aDadosEstagiosMigracaoNovo.estagio);
							}
							aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.SincronizacaoDAIniciada;
							aDadosEstagiosMigracaoNovo.ultimoSequencialNfeDisponivelLegado = loRetornoTemp.codigoAdicional;
							aDadosEstagiosMigracaoNovo.boxeAtivo = lliLiberadoDownload;
						} else {
							aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.SincronizacaoDAErro;
							loListaErros = (List<ErroTransmissaoMigracao>)loRetornoTemp.objetoAdicional;
						}
						break;

					// While data is still pending and there are no errors, estagioTemp stays at
					// the received stage, so a pass with no new stage saves nothing and sends
					// nothing.
					case Estagio.SincronizacaoDAIniciada:
						// Verifica se ainda estão pendentes as informações da synchronization.
						if(!isPossuiDadosPendentesDA()) {
							gravarLog("Não possui pendencias com DA", aDadosEstagiosMigracaoNovo.estagio);
							aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.SincronizacaoDAFinalizada;
							lbReiniciarGrupos = true;
						} else {
							gravarLog("Possui pendencias com DA ", aDadosEstagiosMigracaoNovo.estagio);
							// Transmission errors while data is still pending move the stage to
							// SincronizacaoDAErro; the error rows go to DA through
							// atualizarSituacaoMigracao.
							loRetornoTemp = isSemErrosTransmissao(atendimento.Enums.DestinationType.DorleVex);
							if(!loRetornoTemp.sucesso) {
								gravarLog("Possui pendencias com DA, com erros de transmissão", aDadosEstagiosMigracaoNovo.estagio);
								aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.SincronizacaoDAErro;
								lbReiniciarGrupos = true;
								loListaErros = (List<ErroTransmissaoMigracao>)loRetornoTemp.objetoAdicional;
							}
						}
						break;

					// Finished stages move directly to the start of the next phase with no checks.
					// For example, 3 becomes 10, 11 becomes 20, and 51 becomes 60.
					case Estagio.SincronizacaoDAFinalizada:
						aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.MigracaoSwiftIniciada;
						lbReiniciarGrupos = true;
						break;

					case Estagio.MigracaoSwiftFinalizada:
						aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.SincronizacaoCodigosSwiftIniciada;
						lbReiniciarGrupos = true;
						break;

					case Estagio.SincronizacaoCodigosSwiftIniciada:
						if(!isPossuiTabelasPendentesSincroniaOnvio()) {
							aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.SincronizacaoCodigosSwiftFinalizada;
							lbReiniciarGrupos = true;
						} else {
							loRetornoTemp = isSemErrosTransmissao(atendimento.Enums.DestinationType.AtendimentoOnvio);
							if(!loRetornoTemp.sucesso) {
								aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.SincronizacaoCodigosSwiftErro;
								lbReiniciarGrupos = true;
								loListaErros = (List<ErroTransmissaoMigracao>)loRetornoTemp.objetoAdicional;
							}
						}
						break;

					// The agent's own rollback starts once the Swift rollback reports it has
					// finished.
					case Estagio.SwiftRollbackFinalizado:
						aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.AgenteRollbackIniciado;
						lbReiniciarGrupos = true;
						break;
				}

				// Work is done only when DA's stage or the chosen temporary stage differs from
				// what is stored. Otherwise the pass counts as a success with no change, so a
				// repeated stage does not run its SQL again.
				if(aDadosEstagiosMigracaoNovo.estagio != loDadosEstagiosMigracaoGravado.estagio || aDadosEstagiosMigracaoNovo.estagioTemp != loDadosEstagiosMigracaoGravado.estagioTemp) {

                    // Example: DA reports 3 while the stored pair is 2/2. The temporary stage
                    // becomes 10, both values are saved, 10 is sent to DA, the stage-3 SQL runs,
                    // and the result carries ESTAGIO_ALTERADO with stage 3.
                    loRetorno = salvarMudancaEstagioBanco(aDadosEstagiosMigracaoNovo, loDadosEstagiosMigracaoGravado, lbReiniciarGrupos, loListaErros);
					if(loRetorno.sucesso) {
						// Stage SQL runs only when DA's stage changed; a change in estagioTemp
						// alone only saves the pair and reports it.
						if(aDadosEstagiosMigracaoNovo.estagio != loDadosEstagiosMigracaoGravado.estagio) {

							loRetorno = aplicarComandosMudancaEstagio(aDadosEstagiosMigracaoNovo.estagio, loDadosEstagiosMigracaoGravado.estagio);
							if(loRetorno.sucesso) {
								// A successful agent rollback saves again with
								// AgenteRollbackFinalizado and reports it to DA. This second save
								// compares against the same stored pair, so DA is always sent the
								// update.
								if(loRetorno.codigoAdicional == AGENTE_ROLLBACK_SUCESSO) {
									aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.AgenteRollbackFinalizado;
									loRetorno = salvarMudancaEstagioBanco(aDadosEstagiosMigracaoNovo, loDadosEstagiosMigracaoGravado, true, loListaErros);
								}

								if(loRetorno.sucesso) {
									loRetorno.codigoAdicional = ESTAGIO_ALTERADO;
									loRetorno.objetoAdicional = aDadosEstagiosMigracaoNovo.estagio;
								}

							} else if(loRetorno.codigoAdicional == AGENTE_ROLLBACK_ERRO) {
								// A failed agent rollback records AgenteRollbackErro and sends its
								// error list to DA. Because the change does not count as
								// ESTAGIO_ALTERADO, threads are not restarted on this pass.
								aDadosEstagiosMigracaoNovo.estagioTemp = Estagio.AgenteRollbackErro;
								loListaErros = (List<ErroTransmissaoMigracao>)loRetorno.objetoAdicional;

								loRetorno = salvarMudancaEstagioBanco(aDadosEstagiosMigracaoNovo, loDadosEstagiosMigracaoGravado, true, loListaErros);
							}
						}
					}
				} else {
					// Nothing changed, which still counts as a success, so the caller commits the
					// unchanged transaction.
					loRetorno.sucesso = true;
				}
			}

			gravarLog("Fim do processamento do estágio recebido da migração de dados. Resultado: " + loRetorno.sucesso + " - ", aDadosEstagiosMigracaoNovo.estagio);

			return loRetorno;
		}

        /// <summary>
        /// Holds the stage pair for one office row. estagio is the last stage received from DA;
        /// estagioTemp is the stage the agent moved to and reported back.
        /// </summary>
        private class DadosEstagiosMigracao
        {
            public Estagio estagio { get; set; }
            public Estagio estagioTemp { get; set; }
            public DateTime dataHoraEntradaEstagioSwift { get; set; }
            public Int64 ultimoSequencialNfeDisponivelLegado { get; set; }
            public Int64 boxeAtivo { get; set; }
        }
        
        /// <summary>
        /// Always writes the new pair to the local row first. It reports estagioTemp to DA only
        /// when asked to and when the value differs from what was stored; if that report fails, the
        /// result fails and the caller rolls back the local save.
        /// </summary>
        private Retorno salvarMudancaEstagioBanco(DadosEstagiosMigracao aDadosEstagiosMigracaoNovo, DadosEstagiosMigracao aDadosEstagiosMigracaoGravado, Boolean abAtualizarSituacaoMigracaoDA, List<ErroTransmissaoMigracao> aListaErros)
		{
			gravarLog("Salvar conjuntos de estágios no banco: Estágio Temporário " + getMensagemEstagio(aDadosEstagiosMigracaoNovo.estagioTemp) + " - Estágio: " + getMensagemEstagio(aDadosEstagiosMigracaoNovo.estagio));

			Retorno loRetorno = new Retorno();
			// A failure here stops the method before any request goes to DA.
			loRetorno.sucesso = salvarDadosEstagiosBanco(aDadosEstagiosMigracaoNovo);

			if(loRetorno.sucesso) {
                // a atualização é realizada somente se o estagio temporario atual for diferente do estagio temporario anterior
                if (abAtualizarSituacaoMigracaoDA && aDadosEstagiosMigracaoGravado.estagioTemp != aDadosEstagiosMigracaoNovo.estagioTemp)
                {
					// Because this runs inside the caller's transaction, a failed DA update also
					// rolls back the local save.
					gravarLog("Enviar requisição de atualização para DA de novo estágio: ", aDadosEstagiosMigracaoNovo.estagioTemp);
					loRetorno = atualizarSituacaoMigracao(aDadosEstagiosMigracaoNovo.estagioTemp, aListaErros);
					if(loRetorno.sucesso) {
						gravarLog("Requisição de atualização para DA de novo estágio enviada.");
					} else {
						gravarLog("Requisição de atualização para DA falhou: " + loRetorno.mensagem);
					}
				}
			}

			return loRetorno;
		}

		/// <summary>
		/// Returns true when the stage needs no restart, when the parent thread is stopping, or
		/// when the database check blocks the restart. It returns false only when a restart was
		/// tried and did not return Success.
		/// </summary>
		private bool verificaReiniciarGrupos(Estagio aEstagio)
		{
			bool lbRetorno = true;

			if(isReiniciarGrupos(aEstagio)) {
				// The parent's stop flag is checked both before stopping and before starting, so a
				// shutdown that begins between the two leaves the threads stopped.
				if(!iThreadPai.ibParar) {
					gravarLog("Threads de comunicação serão paradas para troca de estágio da migração com dados. Novo estágio: ", aEstagio);
					// Threads are stopped before the database check, so if isPermiteConsultarBanco
					// returns false they stay stopped, yet this method still returns true.
					iControleThread.finalizaThreadsComunicacao();
					if(isPermiteConsultarBanco()) {
						if(!iThreadPai.ibParar) {
							gravarLog("Threads de comunicação serão reiniciadas para troca de estágio da migração com dados. Novo estágio: ", aEstagio);
							// The threads are started on this instance's connection, which is
							// still open at this point in verificaMigracaoPendente.
							lbRetorno = iControleThread.inicializaThreadsComunicacao(iConexao).Equals(atendimento.Enums.InitializationReturn.Success);
							gravarLog("Resultado reinicialização das threads de comunicação para troca de estágio: " + lbRetorno.ToString());
						} else {
							iGravaLog.gravarLog("Threads de comunicação não serão reiniciadas para troca de estágio da migração com dados. Processo interrompido.", 1, 0);
						}
					}
				} else {
					iGravaLog.gravarLog("Threads de comunicação não serão paradas para troca de estágio da migração com dados. Processo interrompido.", 1, 0);
				}
			}

			return lbRetorno;
		}

		/// <summary>
		/// Builds one SQL batch for the new stage and runs it in the open transaction. The batch
		/// first sets three families of execution groups from the five flags, then appends the
		/// stage-specific commands. Rollback stages reached after an interrupt or an earlier
		/// rollback step skip all SQL, because those steps already restored the settings. Only
		/// AgenteRollbackIniciado fills codigoAdicional; any other failure leaves sucesso unset.
		/// </summary>
		private Retorno aplicarComandosMudancaEstagio(Estagio aEstagioNovo, Estagio aEstagioAtual)
		{
			Boolean lbEditarComandos;
			int liLiberarTransmissao, liLiberarTransmissaoInterno, liUsaModuloWeb, liLiberarAprovacao, liLiberarPersonalizacao;
			StringBuilder lsComandosUtilizacaoFundamental = new StringBuilder();
			StringBuilder lsComandosGrupoExecucao = new StringBuilder();
			StringBuilder lsComandosUtilizacaoFundamental2 = new StringBuilder();
			lsComandosUtilizacaoFundamental.Length = 0;
			lsComandosUtilizacaoFundamental2.Length = 0;
			liLiberarTransmissao = 0;
			liLiberarTransmissaoInterno = 0;
			liUsaModuloWeb = 0;
			liLiberarAprovacao = 0;
			liLiberarPersonalizacao = 0;
			lbEditarComandos = true;

			Retorno loRetorno = new Retorno();

			// Each flag defaults to 0, so a case turns on only what it sets. For example,
			// SincronizacaoDAFinalizada gives DorleVex groups permit 1 and active 0, internal
			// Onvio groups permit 1 and active 0, and the global Onvio groups permit 1 and active
			// 0.
			switch(aEstagioNovo) {
				case Estagio.SemMigracaoCadastrada:
					liLiberarTransmissao = 1;
					liLiberarAprovacao = 1;
					liUsaModuloWeb = 1;
					liLiberarPersonalizacao = 1;
					break;
				case Estagio.IniciarMigracaoDAOnvio:
					liLiberarTransmissao = 1;
					liLiberarTransmissaoInterno = 1;
					liLiberarAprovacao = 1;
					liUsaModuloWeb = 1;
					liLiberarPersonalizacao = 1;
					
					// Turns the web module off for users who had it on, and marks them so the
					// rollback stages can turn it back on for exactly those users.
					lsComandosUtilizacaoFundamental2.Length = 0;
					lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.USCONFUSUARIO SET USA_MODULO_WEB = 0, USAVA_ATENDIMENTO_ANTES_MIGRACAO = 1 WHERE USA_MODULO_WEB = 1;");
					break;
				case Estagio.SincronizacaoDAFinalizada:
					liLiberarTransmissao = 1;
					liLiberarTransmissaoInterno = 1;
					liLiberarAprovacao = 1;
					break;
				case Estagio.SincronizacaoCodigosSwiftIniciada:
					liLiberarTransmissao = 1;
					liLiberarTransmissaoInterno = 1;
					liLiberarAprovacao = 1;
					
					lsComandosUtilizacaoFundamental2.Length = 0;
					lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET PERMITE_INSERIR_ACOES = 1, ATIVO = 1 ");
					lsComandosUtilizacaoFundamental2.Append(" WHERE TIPO_DESTINO = " + (int)atendimento.Enums.DestinationType.AtendimentoOnvio + " AND CODIGO = " + (int)atendimento.Enums.ExecutionGroup.OnvioMigrationSync + ";");
					break;
				case Estagio.SincronizacaoCodigosSwiftFinalizada:
					liLiberarTransmissao = 1;
					liLiberarTransmissaoInterno = 1;
					liLiberarAprovacao = 1;
					
					lsComandosUtilizacaoFundamental2.Length = 0;
					lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET PERMITE_INSERIR_ACOES = 0, ATIVO = 0 ");
					lsComandosUtilizacaoFundamental2.Append(" WHERE TIPO_DESTINO = " + (int)atendimento.Enums.DestinationType.AtendimentoOnvio + " AND CODIGO = " + (int)atendimento.Enums.ExecutionGroup.OnvioMigrationSync + ";");
					break;
				case Estagio.SwiftInterromperProcessoMigracaoFinalizado:
					liLiberarTransmissao = 1;
					liLiberarAprovacao = 1;
					liUsaModuloWeb = 1;
					liLiberarPersonalizacao = 1;
					lsComandosUtilizacaoFundamental2.Length = 0;
					lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.USCONFUSUARIO SET USA_MODULO_WEB = 1, USAVA_ATENDIMENTO_ANTES_MIGRACAO = 0 WHERE USAVA_ATENDIMENTO_ANTES_MIGRACAO = 1;");
					lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.GEATENDIMENTOACOES SET STATUS = " + (int)TransferStatus.NotTransfered + " WHERE STATUS = " + (int)TransferStatus.Transfered + ";");
					break;
				case Estagio.SwiftRollbackIniciado:
					// Coming from SwiftInterromperProcessoMigracaoFinalizado, the users and
					// actions were already restored by that stage's commands, so nothing runs.
					if(aEstagioAtual != Estagio.SwiftInterromperProcessoMigracaoFinalizado) {
						liLiberarTransmissao = 1;
						liLiberarAprovacao = 1;
						liUsaModuloWeb = 1;
						liLiberarPersonalizacao = 1;
						
						lsComandosUtilizacaoFundamental2.Length = 0;
						lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.USCONFUSUARIO SET USA_MODULO_WEB = 1, USAVA_ATENDIMENTO_ANTES_MIGRACAO = 0 WHERE USAVA_ATENDIMENTO_ANTES_MIGRACAO = 1;");
						lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.GEATENDIMENTOACOES SET STATUS = " + (int)TransferStatus.NotTransfered + " WHERE STATUS = " + (int)TransferStatus.Transfered + ";");
					} else {
						loRetorno.sucesso = true;
						lbEditarComandos = false;
					}
					break;
				case Estagio.SwiftRollbackFinalizado:
					// Skips SQL when an earlier interrupt or rollback step already restored the
					// settings; any other previous stage gets the full restore.
					switch(aEstagioAtual) {
						case Estagio.SwiftInterromperProcessoMigracaoFinalizado:
						case Estagio.SwiftRollbackIniciado:
							loRetorno.sucesso = true;
							lbEditarComandos = false;
							break;
						default:
							liLiberarTransmissao = 1;
							liLiberarAprovacao = 1;
							liUsaModuloWeb = 1;
							liLiberarPersonalizacao = 1;
							lsComandosUtilizacaoFundamental2.Length = 0;
							lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.USCONFUSUARIO SET USA_MODULO_WEB = 1, USAVA_ATENDIMENTO_ANTES_MIGRACAO = 0 WHERE USAVA_ATENDIMENTO_ANTES_MIGRACAO = 1;");
							lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.GEATENDIMENTOACOES SET STATUS = " + (int)TransferStatus.NotTransfered + " WHERE STATUS = " + (int)TransferStatus.Transfered + ";");
							break;
					}
					break;
				case Estagio.SwiftRollbackErro:
					switch(aEstagioAtual) {
						case Estagio.SwiftInterromperProcessoMigracaoFinalizado:
						case Estagio.SwiftRollbackIniciado:
						case Estagio.SwiftRollbackFinalizado:
							loRetorno.sucesso = true;
							lbEditarComandos = false;
							break;
						default:
							liLiberarTransmissao = 1;
							liLiberarAprovacao = 1;
							liUsaModuloWeb = 1;
							liLiberarPersonalizacao = 1;
							lsComandosUtilizacaoFundamental2.Length = 0;
							lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.USCONFUSUARIO SET USA_MODULO_WEB = 1, USAVA_ATENDIMENTO_ANTES_MIGRACAO = 0 WHERE USAVA_ATENDIMENTO_ANTES_MIGRACAO = 1;");
							lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.GEATENDIMENTOACOES SET STATUS = " + (int)TransferStatus.NotTransfered + " WHERE STATUS = " + (int)TransferStatus.Transfered + ";");
							break;
					}
					break;
				case Estagio.AgenteRollbackIniciado:
					liLiberarTransmissao = 1;
					liLiberarAprovacao = 1;
					liUsaModuloWeb = 1;
					liLiberarPersonalizacao = 1;
					
					// Appended strings have no separators, so each fragment carries its own
					// spacing and semicolons. When the manager user is configured, only actions
					// for tables outside the global groups are removed; otherwise all Onvio
					// actions and their errors are removed.
					lsComandosUtilizacaoFundamental2.Append("IF (DSDBA.FG_IS_USUARIO_GERENTE_CONFIGURADO_ONVIO()) = 1 THEN");
					lsComandosUtilizacaoFundamental2.Append("    DELETE FROM BETHADBA.GEATENDIMENTOACOES_ONVIO_ERRO WHERE CODIGO_TABELA NOT IN (SELECT CODIGO FROM BETHADBA.GEATENDIMENTOTABELASTRANSFERIR WHERE GRUPO IN (" + getCodigosGruposOnvioGlobal() + "));");
					lsComandosUtilizacaoFundamental2.Append("    DELETE FROM BETHADBA.GEATENDIMENTOACOES_ONVIO WHERE CODIGO_TABELA NOT IN (SELECT CODIGO FROM BETHADBA.GEATENDIMENTOTABELASTRANSFERIR WHERE GRUPO IN (" + getCodigosGruposOnvioGlobal() + "));");
					lsComandosUtilizacaoFundamental2.Append("ELSE");
					lsComandosUtilizacaoFundamental2.Append("    DELETE FROM BETHADBA.GEATENDIMENTOACOES_ONVIO_ERRO;");
					lsComandosUtilizacaoFundamental2.Append("    DELETE FROM BETHADBA.GEATENDIMENTOACOES_ONVIO;");
					lsComandosUtilizacaoFundamental2.Append("END IF;");
					lsComandosUtilizacaoFundamental2.Append("DELETE FROM BETHADBA.GEINICIAL WHERE CHAVE = 'moduloweb' AND SECAO = 'mensagem_migracao_exibida' AND VALOR = '1' AND USUARIO = 'GERENTE';");
					lsComandosUtilizacaoFundamental2.Append("UPDATE BETHADBA.GEATENDIMENTOTABELASTRANSFERIR SET " + 
															"SINCRONIA_ONVIO_CONCLUIDA = 0, " + 
															"ULTIMA_CHAVE_SINCRONIZADA = NULL " + 
															"WHERE GRUPO = " + (int)atendimento.Enums.ExecutionGroup.OnvioMigrationSync + ";");
					lsComandosUtilizacaoFundamental2.Append("DELETE FROM BETHADBA.FOATENDIMENTO_SERVICOS_EMPRESA_ONVIO;");
					lsComandosUtilizacaoFundamental2.Append("DELETE FROM BETHADBA.FOATENDIMENTO_SINDICATO_EMPRESA_ONVIO;");
					// Reads the table list inside the same transaction while the batch is being
					// built, so its UPDATE statements join the rollback batch.
					lsComandosUtilizacaoFundamental2.Append(getComandosZerarGuidsTabelas());
					break;
				default:
					loRetorno.sucesso = true;
					lbEditarComandos = false;
					break;
			}

			// The stage-specific commands come after the generic group updates. This lets
			// SincronizacaoCodigosSwiftIniciada turn the OnvioMigrationSync group back on after
			// the second UPDATE has set it inactive.
			if(lbEditarComandos) {
				try {
					lsComandosGrupoExecucao.Length = 0;
					// DorleVex groups: inserting actions follows liLiberarTransmissao, and the
					// active flag follows liLiberarPersonalizacao.
					lsComandosGrupoExecucao.Append("UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET PERMITE_INSERIR_ACOES = " + liLiberarTransmissao + ", ATIVO = " + liLiberarPersonalizacao + " WHERE TIPO_DESTINO = " + (int)atendimento.Enums.DestinationType.DorleVex + ";");
					lsComandosGrupoExecucao.Append("UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET PERMITE_INSERIR_ACOES = " + liLiberarTransmissaoInterno + ", ATIVO = 0");
					lsComandosGrupoExecucao.Append(" WHERE TIPO_DESTINO = " + (int)atendimento.Enums.DestinationType.AtendimentoOnvio);
					lsComandosGrupoExecucao.Append(" AND CODIGO NOT IN (" + getCodigosGruposOnvioGlobal() + ");");
					// The four global Onvio groups are kept separate from the other Onvio groups
					// above, which are always set inactive.
					lsComandosGrupoExecucao.Append("UPDATE BETHADBA.GEATENDIMENTOGRUPOEXECUCAO SET PERMITE_INSERIR_ACOES = " + liLiberarAprovacao + ", ATIVO = " + liUsaModuloWeb);
					lsComandosGrupoExecucao.Append(" WHERE TIPO_DESTINO = " + (int)atendimento.Enums.DestinationType.AtendimentoOnvio);
					lsComandosGrupoExecucao.Append(" AND CODIGO IN (" + getCodigosGruposOnvioGlobal() + "); ");

					lsComandosUtilizacaoFundamental.Length = 0;
					lsComandosUtilizacaoFundamental.Append(lsComandosGrupoExecucao.ToString() + lsComandosUtilizacaoFundamental2.ToString());

					gravarLog("Aplicar comandos de mudança de estágio para o estágio: ", aEstagioNovo);
					// A failure here throws into the catch below, where only
					// AgenteRollbackIniciado gets an error code and error list; other stages
					// return with sucesso unset.
					iConexao.executaSQLWithTransaction(lsComandosUtilizacaoFundamental.ToString());
					gravarLog("Comandos de mudança de estágio aplicados.");

					loRetorno.sucesso = true;
					if(aEstagioNovo == Estagio.AgenteRollbackIniciado) {
						loRetorno.codigoAdicional = AGENTE_ROLLBACK_SUCESSO;
					}
				} catch(Exception ex) {
					gravarLog("Erro na execução do comando da mudança de estágio da migração com dados: " + ex.Message);
					// The error is wrapped as a list so processarAcoesEstagioRecebido can send it
					// to DA the same way as transmission errors.
					if(aEstagioNovo == Estagio.AgenteRollbackIniciado) {
						loRetorno.codigoAdicional = AGENTE_ROLLBACK_ERRO;
						loRetorno.objetoAdicional = new List<ErroTransmissaoMigracao>() { new ErroTransmissaoMigracao("Erro na execução do rollback da migração com dados no Contábil: " + ex.Message) };
					}
				}
			} else {
				gravarLog("Estágio recebido sem comandos de mudança à aplicar. Estágio: ", aEstagioNovo);
			}

			return loRetorno;
		}

		/// <summary>
		/// Builds one UPDATE for each table of the OnvioMigrationSync group that clears its Onvio
		/// id column. It also clears ENDPOINT_EXCLUSAO for tables whose TIPO_RETORNO includes a
		/// delete path, and emits nothing for other return types.
		/// </summary>
		private string getComandosZerarGuidsTabelas()
		{
			String lsNomeTabela;
			String lsNomeColunaIdOnvio;
			atendimento.Enums.TransferTables loTabelaTransferir;
			atendimento.Enums.ReturnBodyType loTipoRetorno;
			StringBuilder lsRetorno = new StringBuilder();
			lsRetorno.Length = 0;
			InteracaoBanco loInteracaoBanco = new InteracaoBanco(iConexao);

			// When either database function returns 1, the EmpresasSincronizacao table is left
			// out, so the office's company id survives the rollback.
			Boolean lbIsAtendimentoOnvioUsuarioGerente = isAtendimentoOnvioUsuarioGerente();

			String lsSqlTabelas = Selects.getSelectCarregarTabelas(atendimento.Enums.ExecutionGroup.OnvioMigrationSync);

			// The table list is read in the open transaction, because this runs while
			// aplicarComandosMudancaEstagio builds its batch.
			using(DataTable loDataTable = iConexao.getDadosSelectWithTransaction(lsSqlTabelas, "getComandosZerarGuidsTabelas")) {
				foreach(DataRow loLinha in loDataTable.Rows) {
					loTabelaTransferir = (atendimento.Enums.TransferTables)Convert.ToInt32(loLinha["CODIGO"]);

					// Não zera o GUID_EMPRESA do escritório
					if(!(loTabelaTransferir == atendimento.Enums.TransferTables.EmpresasSincronizacao && lbIsAtendimentoOnvioUsuarioGerente)) {
						lsNomeTabela = loLinha["TABELA"].ToString();
						loTipoRetorno = (atendimento.Enums.ReturnBodyType)Convert.ToInt32(loLinha["TIPO_RETORNO"]);
						// EmpresaBoxeSincronizacao keeps its Onvio id in GUID_ONVIO_EMPRESA; every
						// other table uses GUID_ONVIO.
						if(loTabelaTransferir == atendimento.Enums.TransferTables.EmpresaBoxeSincronizacao) {
							lsNomeColunaIdOnvio = "GUID_ONVIO_EMPRESA";
						} else {
							lsNomeColunaIdOnvio = "GUID_ONVIO";
						}

						// Only rows whose id column is not null are cleared, so the UPDATE touches
						// only records that were synchronized.
						switch((atendimento.Enums.ReturnBodyType)Convert.ToInt32(loLinha["TIPO_RETORNO"])) {
							case atendimento.Enums.ReturnBodyType.SimpleDtoWithId:
								lsRetorno.Append("UPDATE BETHADBA." + lsNomeTabela + " SET " + lsNomeColunaIdOnvio + " = NULL WHERE " + lsNomeColunaIdOnvio + " IS NOT NULL;");
								break;
							case atendimento.Enums.ReturnBodyType.SimpleDtoWithIdAndDeletePath:
							case atendimento.Enums.ReturnBodyType.SimpleDtoWithIdAndDeletePathAndWarningMessage:
								lsRetorno.Append("UPDATE BETHADBA." + lsNomeTabela + " SET " + lsNomeColunaIdOnvio + " = NULL, ENDPOINT_EXCLUSAO = NULL WHERE " + lsNomeColunaIdOnvio + " IS NOT NULL;");
								break;
						}
					}
				}
			}

			return lsRetorno.ToString();
		}

		/// <summary>
		/// Reads inside the open transaction on this instance's connection.
		/// </summary>
		private DadosEstagiosMigracao getDadosEstagiosBanco()
		{
			return getDadosEstagiosBanco(iConexao);
		}

		/// <summary>
		/// Returns null unless the office query returns exactly one row, or when any read or parse
		/// throws. An empty column keeps its default: stage 0 (SemMigracaoCadastrada),
		/// DateTime.MinValue, or 0. With abWithTransaction false, the caller's connection is read
		/// outside a transaction.
		/// </summary>
		private DadosEstagiosMigracao getDadosEstagiosBanco(MultiConexaoSybase aConexao, Boolean abWithTransaction = true)
		{
			String lsSql;
			DataRow loLinha;
			DadosEstagiosMigracao loDadosEstagiosMigracao = null;

			try {
				lsSql = Selects.getSelectDadosEscritorio();
				using(DataTable loDataTable = abWithTransaction ? aConexao.getDadosSelectWithTransaction(lsSql, "EstagioMigracao") : aConexao.getDadosSelect(lsSql, "EstagioMigracao")) {
					if(loDataTable.Rows.Count == 1) {
						loLinha = loDataTable.Rows[0];
						loDadosEstagiosMigracao = new DadosEstagiosMigracao();
						if(!String.IsNullOrEmpty(loLinha["ESTAGIO_MIGRACAO_COM_DADOS"].ToString())) {
							// Stored stages are parsed from their text; a numeric text such as "3"
							// becomes SincronizacaoDAFinalizada.
							loDadosEstagiosMigracao.estagio = (Estagio)Enum.Parse(typeof(Estagio), loLinha["ESTAGIO_MIGRACAO_COM_DADOS"].ToString());
						}
						if(!String.IsNullOrEmpty(loLinha["ESTAGIO_MIGRACAO_COM_DADOS_TEMP"].ToString())) {
							loDadosEstagiosMigracao.estagioTemp = (Estagio)Enum.Parse(typeof(Estagio), loLinha["ESTAGIO_MIGRACAO_COM_DADOS_TEMP"].ToString());
						}
						if(!String.IsNullOrEmpty(loLinha["DATA_HORA_ENTRADA_ESTAGIO_SWIFT"].ToString())) {
							loDadosEstagiosMigracao.dataHoraEntradaEstagioSwift = DateTime.Parse(loLinha["DATA_HORA_ENTRADA_ESTAGIO_SWIFT"].ToString());
						}
						if(!String.IsNullOrEmpty(loLinha["ULTIMO_SEQUENCIAL_NFE_DISPONIVEL_LEGADO"].ToString())) {
							loDadosEstagiosMigracao.ultimoSequencialNfeDisponivelLegado = Convert.ToInt64(loLinha["ULTIMO_SEQUENCIAL_NFE_DISPONIVEL_LEGADO"].ToString());
						}
						if(!String.IsNullOrEmpty(loLinha["BOXE_ATIVO"].ToString())) {
							loDadosEstagiosMigracao.boxeAtivo = Convert.ToInt64(loLinha["BOXE_ATIVO"].ToString());
						}
					}
				}
			} catch(Exception ex) {
				loDadosEstagiosMigracao = null;
				gravarLog("Erro ao obter as informações do estágio da migração com dados: " + ex.Message);
			}

			return loDadosEstagiosMigracao;
		}

		/// <summary>
		/// Loads the office row inside the transaction, overwrites the five migration columns, and
		/// writes the table back. Returns false when there is not exactly one row or when the write
		/// throws.
		/// </summary>
		private Boolean salvarDadosEstagiosBanco(DadosEstagiosMigracao aDadosEstagio)
		{
			Boolean lbRetorno = false;

			try {
				String lsSql = Selects.getSelectDadosEscritorio();
				using(DataTable loDataTable = iConexao.getDadosSelectWithTransaction(lsSql, "EstagioMigracao")) {
					if(loDataTable.Rows.Count == 1) {
						DataRow loLinha = loDataTable.Rows[0];
						loLinha["ESTAGIO_MIGRACAO_COM_DADOS"] = aDadosEstagio.estagio;
						loLinha["ESTAGIO_MIGRACAO_COM_DADOS_TEMP"] = aDadosEstagio.estagioTemp;
						loLinha["DATA_HORA_ENTRADA_ESTAGIO_SWIFT"] = aDadosEstagio.dataHoraEntradaEstagioSwift;
						loLinha["ULTIMO_SEQUENCIAL_NFE_DISPONIVEL_LEGADO"] = aDadosEstagio.ultimoSequencialNfeDisponivelLegado;
						loLinha["BOXE_ATIVO"] = aDadosEstagio.boxeAtivo;

						// The same select text is passed to the update so the connection can write
						// the changed row back.
						iConexao.updateDataTableWithTransaction(loDataTable, lsSql);
						lbRetorno = true;
						gravarLog("Conjunto de estágios salvos no banco.");
					}
				}
			} catch(Exception ex) {
				gravarLog("Erro ao salvar as informações do estágio da migração com dados: " + ex.Message);
			}

			return lbRetorno;
		}
		#endregion

		#region Processos dos estágios
		/// <summary>
		/// Runs the pre-migration checks in order and stops at the first failure. On failure
		/// objetoAdicional always holds a list of ErroTransmissaoMigracao, which is what
		/// processarAcoesEstagioRecebido casts. On success codigoAdicional carries the last NFE
		/// sequential number.
		/// </summary>
		private Retorno validaInicializacaoMigracaoComDados()
		{
			Retorno loRetorno = new Retorno();

			loRetorno.sucesso = testarConexaoTLS12();
			if(loRetorno.sucesso) {
					// When this fails, its own list of error rows is already in objetoAdicional.
					loRetorno = isSemErrosTransmissao(atendimento.Enums.DestinationType.DorleVex);

					if(loRetorno.sucesso) {
						// Replaces the error-check result, so on success objetoAdicional is the
						// retorno node, which the caller reads for ativoboxeouempresamanifesto.
						loRetorno = buscarUltimoSequencialNFE();
						if(!loRetorno.sucesso) {
							loRetorno.objetoAdicional = new List<ErroTransmissaoMigracao>() { new ErroTransmissaoMigracao("Não foi possível obter o último sequencial de nota do Atendimento.") };
						}
					}
			} else {
				loRetorno.objetoAdicional = new List<ErroTransmissaoMigracao>() { new ErroTransmissaoMigracao("Não é possível acessar o Onvio.") };
			}

			return loRetorno;
		}

		/// <summary>
		/// Any exception, including the TLS one, is logged and turned into false.
		/// </summary>
		private bool testarConexaoTLS12()
		{
			bool lbRetorno = false;
			try {
				lbRetorno = atendimento.Solbenor.SolbenorEnvironment.VerifiyDominioIntegrationServicesConnection();
			} catch(atendimento.Solbenor.Exceptions.TLSException TlsEx) {
				// The TLS message carries a placeholder that is filled with an
				// environment-specific text before logging.
				gravarLog(TlsEx.Message.Replace("%mensagem_ambiente%", "Ocorreu um erro de conexão na comunicação com o ONVIO Atendimento"));
			} catch(Exception ex) {
				gravarLog("Erro ao testar a comunicação com o Onvio Atendimento: " + ex.Message);
			}

			return lbRetorno;
		}

		/// <summary>
		/// Fails when any error row exists for the destination. The list of errors is always
		/// attached and is empty on success.
		/// </summary>
		private Retorno isSemErrosTransmissao(atendimento.Enums.DestinationType aiTipoDestino = atendimento.Enums.DestinationType.DorleVex)
		{
			String lsSql;
			Retorno loRetorno = new Retorno(true);
			List<ErroTransmissaoMigracao> loLista = new List<ErroTransmissaoMigracao>();

			lsSql = Selects.getSelectErros(aiTipoDestino);
			using(DataTable loDataTable = iConexao.getDadosSelectWithTransaction(lsSql, "Erros transmissão")) {
				foreach(DataRow loLinha in loDataTable.Rows) {
					loRetorno.sucesso = false;
					loLista.Add(new ErroTransmissaoMigracao(loLinha["MENSAGEM_ERRO"].ToString(), loLinha["ABA_ERRO"].ToString()));
				}
				loRetorno.objetoAdicional = loLista;
			}

			return loRetorno;
		}

		private Boolean isPermiteConsultarBanco()
		{
			Boolean lbRetorno;
			InteracaoBanco loInteracaoBanco = new InteracaoBanco(iConexao);

			lbRetorno = loInteracaoBanco.isPermiteConsultarBanco();
			return lbRetorno;
		}

		/// <summary>
		/// Data counts as pending when the legacy-pending query returns QTDE above 0. Otherwise
		/// notes still pending download also count as pending data.
		/// </summary>
		private Boolean isPossuiDadosPendentesDA()
		{
			String lsSql;
			Boolean lbRetorno = false;

			lsSql = Selects.getSelectDadosPendentesAtendimentoLegado();
			using(DataTable loDataTable = iConexao.getDadosSelectWithTransaction(lsSql, "Dados pendentes DA")) {
				// Assumes the count query always returns one row.
				lbRetorno = Convert.ToInt32(loDataTable.Rows[0]["QTDE"]) > 0;
				if(lbRetorno) {
					gravarLog("Verificação dados pendentes com DA: Possui dados pendentes com DA", Estagio.SincronizacaoDAIniciada);
				}
			}

			if(!lbRetorno) {
				gravarLog("Verificação dados pendentes com DA: Não possui dados pendentes com DA", Estagio.SincronizacaoDAIniciada);
				// Checked only when no other data is pending; the log line above is written before
				// the note check runs.
				lbRetorno = isPossuiNotasPendentes();
			}
			return lbRetorno;
		}

		private Boolean isPossuiTabelasPendentesSincroniaOnvio()
		{
			String lsSql;
			Boolean lbRetorno = false;

			lsSql = Selects.getSelectTabelasPendentesSincroniaOnvio();
			using(DataTable loDataTable = iConexao.getDadosSelectWithTransaction(lsSql, "Tabelas pendentes sincronia chaves")) {
				lbRetorno = Convert.ToInt32(loDataTable.Rows[0]["QTDE"]) > 0;
			}
			return lbRetorno;
		}

		/// <summary>
		/// With boxe active, notes are pending while the last downloaded number is below the last
		/// available one; for example, 120 below 125 means pending. If they are not pending,
		/// catalog rows from the legacy origin that have not been downloaded still count.
		/// </summary>
		private Boolean isPossuiNotasPendentes()
		{
			Boolean lbRetorno;
			String lsSql;

			lsSql = Selects.getSelectDadosEscritorio();
			using(DataTable loDataTable = iConexao.getDadosSelectWithTransaction(lsSql, "Sequenciais de NFE pendentes")) {
				Int64 liBoxeAtivo = Convert.ToInt64(loDataTable.Rows[0]["BOXE_ATIVO"]);
				// The available number compared here was stored by the IniciarMigracaoDAOnvio
				// step.
				if(liBoxeAtivo == 1) {
					gravarLog("Verificação notas pendentes com DA: Possui boxe ativo", Estagio.SincronizacaoDAIniciada);
					Int64 ultimoSequencialNfeBaixadoLegado = Convert.ToInt64(loDataTable.Rows[0]["ULTIMO_SEQUENCIAL_NFE_BAIXADO_LEGADO"]);
					Int64 ultimoSequencialNfeDisponivelLegado = Convert.ToInt64(loDataTable.Rows[0]["ULTIMO_SEQUENCIAL_NFE_DISPONIVEL_LEGADO"]);
					lbRetorno = ultimoSequencialNfeBaixadoLegado < ultimoSequencialNfeDisponivelLegado;
					if(lbRetorno) {
						gravarLog("Verificação notas pendentes com DA: Ultimo sequencial baixado menor que ultimo sequencial disponivel", Estagio.SincronizacaoDAIniciada);
					}
				} else {
					gravarLog("Verificação notas pendentes com DA: Não possui boxe ativo", Estagio.SincronizacaoDAIniciada);
					lbRetorno = false;
				}
			}

			if(!lbRetorno) {
				// This count runs whether boxe is active or not, as long as the sequential check
				// found nothing.
				lsSql = "SELECT COUNT(1) FROM BETHADBA.EFATENDIMENTO_NFE_CATALOGO WHERE ORIGEM_ATENDIMENTO = 1 AND BAIXADO = 0";
				using(DataTable loDataTable = iConexao.getDadosSelectWithTransaction(lsSql, "Notas pendentes de download do DA legado")) {
					lbRetorno = Convert.ToInt64(loDataTable.Rows[0][0]) > 0;
					if(lbRetorno) {
						gravarLog("Verificação notas pendentes com DA: Possui catalogos a baixar", Estagio.SincronizacaoDAIniciada);
					}
				}
			}
			return lbRetorno;
		}

		#endregion

		#region Funcionalidades
		/// <summary>
		/// A new login is attempted only when the static login error flag is set. Success means the
		/// flag is clear after waiting for the login to finish.
		/// </summary>
		private Boolean realizarLogin()
		{
			Boolean lbRetorno;
			ControleRequisicao controleRequisicao = new ControleRequisicao();
			controleRequisicao.iConexao = iConexao;
			controleRequisicao.iGravaLog = iGravaLog;
			if(ControleErro.ibOcorreuErroLogin) {
				controleRequisicao.efetuarLoginAtendimento();
			}

			controleRequisicao.aguardarLogin();
			lbRetorno = !ControleErro.ibOcorreuErroLogin;
			return lbRetorno;
		}

		/// <summary>
		/// Any connection error becomes false, and verificaMigracaoPendente then skips the whole
		/// pass.
		/// </summary>
		private bool conectarBanco()
		{
			try {
				iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "ControleEstagiosMigracao");
				iConexao.ibDataCenter = ControleEventLog.ibDataCenter;
				return true;
			} catch {
				return false;
			}
		}

		private bool desconectarBanco()
		{
			try {
				iConexao.desconectar();
				return true;
			} catch {
				return false;
			}
		}

		/// <summary>
		/// True when either the Onvio service function or the configured-manager function returns
		/// 1.
		/// </summary>
		private Boolean isAtendimentoOnvioUsuarioGerente()
		{
			Boolean isAtendimentoOnvioUsuarioGerente = false;
			using(DataTable loDataTable = iConexao.getDadosSelectWithTransaction("SELECT DSDBA.FG_IS_ATENDIMENTO_ONVIO(), DSDBA.FG_IS_USUARIO_GERENTE_CONFIGURADO_ONVIO() FROM DSDBA.DUMMY", "isAtendimentoOnvioUsuarioGerente")) {
				isAtendimentoOnvioUsuarioGerente = Convert.ToInt16(loDataTable.Rows[0][0]) == 1 || Convert.ToInt16(loDataTable.Rows[0][1]) == 1;
			}
			return isAtendimentoOnvioUsuarioGerente;
		}
		#endregion

		/// <summary>
		/// When a stage is given, its "number - Name" text is appended to the message; for example,
		/// 21 adds "21 - SincronizacaoCodigosSwiftFinalizada".
		/// </summary>
		private void gravarLog(String asMensagem, Estagio aEstagio = Estagio.SemMigracaoCadastrada)
		{
			iGravaLog.gravarLog(asMensagem + getMensagemEstagio(aEstagio), 1, 0);
		}

		private String getMensagemEstagio(Estagio aEstagio = Estagio.SemMigracaoCadastrada)
		{
			StringBuilder lsMensagemEstagio = new StringBuilder();
			// SemMigracaoCadastrada is also the default parameter value, so stage 0 is never shown
			// in log text.
			if(aEstagio != Estagio.SemMigracaoCadastrada) {
				lsMensagemEstagio.Append(Convert.ToInt16(aEstagio) + " - " + aEstagio);
			}
			return lsMensagemEstagio.ToString();
		}

		#endregion
	}
}
