/*
 * Runs one universal-transfer package against its destination and turns each outcome into a
 * GeneralReturns value. The caller assigns the public fields first, and DoAction or
 * enviarOuReceberOsDados then calls inicializarObjetos to hand the shared connection, transfer and
 * services to the protocol query, XML builder, protocol remover, initial load and request helpers.
 * DoAction dispatches on the transfer's action type, while enviarOuReceberOsDados dispatches on
 * the destination. Most paths build XML or keys, send them through the request object or an
 * integration, and on the DorleVex paths remove the processed protocols. An Error result can add a
 * franchise credit row to the history table.
 */
using System;
using System.Data;
using System.Net;
using Newtonsoft.Json.Linq;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Enums;
using Recursos;
using SideTable;
namespace TransbordoUniversal {
	/// <summary>
	/// The four helper objects are created once per instance and reused across calls; every other
	/// public field comes from the caller.
	/// </summary>
	public class ExecutorProtocolo {
		public Transbordo objTransbordo;
		public MultiConexaoSybase objConexao;
		public ApiDominio.RequisicaoApi requisicaoPost;
		public StatusGrupoExecucao tabelaStatusPacote;
		public ServicoLog servicoLog;
		public ControleGrupoExecucao controleGrupo;
		public Garvelia.IntegracaoGarvelia integracaoGarvelia;
		public IntegracaoAuditorAsis integracaoAuditorAsis;

		public const long CODIGO_NAO_INFORMADO = -100;
		public MontadorXml montadorXml;
		public CargaInicial cargaInicial;
		public ConsultaProtocolo objProtocolo;
		public RemocaoProtocolo remocaoProtocolo;

		/// <summary>
		/// requisicaoPost is not created here, yet inicializarObjetos calls into it, so it must be
		/// assigned before either entry method runs.
		/// </summary>
		public ExecutorProtocolo() {
			this.cargaInicial = new CargaInicial();
			this.objProtocolo = new ConsultaProtocolo();
			this.montadorXml = new MontadorXml();
			this.remocaoProtocolo = new RemocaoProtocolo();
		}

		/// <summary>
		/// Realiza a ação do protocolo da tabela de validação
		/// </summary>
		/// <param name="objDestino"></param>
		/// <returns></returns>
		public virtual atendimento.Enums.GeneralReturns DoAction(atendimento.Enums.DestinationType objDestino)
		{
			// Any action type not listed in the switch leaves Error. Outside OnvioPublication, and
			// for destinations other than Garvelia, that Error writes a franchise credit.
			atendimento.Enums.GeneralReturns retornoAcao = atendimento.Enums.GeneralReturns.Error;
            // Must run before the switch: the helpers read the transfer and connection through the
            // references set here, so a transfer replaced since the last call would otherwise not
            // reach them.
            this.inicializarObjetos();

            //Soletrar a ação do transbordo universal
            switch (this.objTransbordo.tipoAcao())
            {
                case atendimento.Enums.ActionType.InitialLoad:
                case atendimento.Enums.ActionType.DeleteLoadOrQueryKeys:
                    retornoAcao = this.realizarCargaInicial();
                    break;
                case atendimento.Enums.ActionType.Insert:
                    retornoAcao = this.enviarIncluir(objDestino);
                    break;
                case atendimento.Enums.ActionType.Delete:
                    retornoAcao = this.enviarExcluir(objDestino);
                    break;
                case atendimento.Enums.ActionType.Deactivate:
                    retornoAcao = this.requisitarDesativarEmpresa();
                    break;
            }
            // An OnvioPublication package returns its result untouched, so no franchise credit is
            // written for it whatever the outcome.
            if (this.objTransbordo.pacote().tipoExecucao() == atendimento.Enums.ExecutionGroup.OnvioPublication)
            {
                return retornoAcao;
            }
            else if (objDestino != atendimento.Enums.DestinationType.Garvelia)
            {
                // Only Error writes the credit; None from an unlisted destination, Warning,
                // AbortRequest and IgnoreAction write nothing.
                this.debitarCreditarFranquia(retornoAcao);
            }

            return retornoAcao;
        }

		/// <summary>
		/// Envia ou recebe o objeto de destino de acordo com a ação do objeto do transbordo universal
		/// </summary>
		/// <param name="objDestino"></param>
		/// <returns></returns>
		public virtual atendimento.Enums.GeneralReturns enviarOuReceberOsDados(atendimento.Enums.DestinationType objDestino)
        {
            // Of these branches only the Garvelia one writes a franchise credit, inside
            // enviarParametrosGarvelia; the AuditorAsis and DorleVex branches return their result
            // without crediting.
            atendimento.Enums.GeneralReturns resultadoDaAcao = atendimento.Enums.GeneralReturns.Error;
            this.inicializarObjetos();

            //Soletrar para selecionar ação do tipo de destino
            switch (objDestino)
            {
                case atendimento.Enums.DestinationType.Garvelia:
                    resultadoDaAcao = this.enviarParametrosGarvelia();
                    break;
                case atendimento.Enums.DestinationType.AuditorAsis:
                    resultadoDaAcao = this.enviarParametrosAuditorAsis();
                    break;
                default:
                    resultadoDaAcao = this.soletrarDorleVex();
                    break;
            }
            return resultadoDaAcao;
        }

		/// <summary>
		/// Soletra ação de enviar ou receber dados ao DorleVex
		/// </summary>
		/// <returns></returns>
		public virtual atendimento.Enums.GeneralReturns soletrarDorleVex()
        {
            atendimento.Enums.GeneralReturns resultadoDaAcao = atendimento.Enums.GeneralReturns.Error;

            //Validar se o pacote possui candidatos
            if (objTransbordo.pacote().possuiCandidatos())
            {
                resultadoDaAcao = this.receberOsDadosCP();
            }
            else
            {
                resultadoDaAcao = this.enviarOuReceberApiDominio();
            }

            return resultadoDaAcao;
        }

		/// <summary>
		/// Realiza o envio dos dados ao Garvelia
		/// </summary>
		/// <returns></returns>
		public GeneralReturns enviarParametrosGarvelia()
        {
            atendimento.Enums.GeneralReturns retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
            if (this.integracaoGarvelia.enviarParametrosParaGarvelia(this.objTransbordo))
            {
                retornoDaAcao = atendimento.Enums.GeneralReturns.Success;
            }
            this.debitarCreditarFranquia(retornoDaAcao);
            return retornoDaAcao;
        }

		/// <summary>
		/// Receber e atualiza as autorizações do banco correspondente ao sistema de destino passado por parâmetro
		/// </summary>
		/// <returns></returns>
		protected virtual atendimento.Enums.GeneralReturns receberOsDadosCP()
        {
            // Starts at Success, so an empty processed-documents table returns Success without
            // sending anything. Each row then overwrites the value, so the result is that of the
            // last row handled, not the worst one.
            atendimento.Enums.GeneralReturns retornoDaAcao = atendimento.Enums.GeneralReturns.Success;
            long candidatoId = 0;
            long protocoloId = 0;
            string XMLdoDado = Textos.vazio();
            string statusHttp = Textos.vazio();
            string jsonRequest = Textos.vazio();

            using (DataSet tabelaObtida = this.objProtocolo.query(out jsonRequest))
            {
                foreach (DataRow linhaProtocolo in tabelaObtida.Tables[Textos.tabelaDocsProcessados()].Rows)
                {
                    try
                    {
                        // Both ids come from columns whose names the package supplies;
                        // Convert.ToInt64 throws on DBNull or non-numeric text, and only
                        // DBConcurrencyException is caught in this loop.
                        candidatoId = Convert.ToInt64(linhaProtocolo[this.objTransbordo.pacote().nomeColunaParaSelecionarCandidatos()]);
                        protocoloId = Convert.ToInt64(linhaProtocolo[this.objTransbordo.pacote().PROTOCOLO_ID()]);
                        XMLdoDado = this.montadorXml.montarXml(candidatoId);
                        retornoDaAcao = this.requisicaoPost.requestOrExportAPIDominio(XMLdoDado, out statusHttp);
                        // The candidate's protocol is removed only after a successful send, using
                        // the HTTP status the send returned; a failed removal turns that row's
                        // result into Error.
                        if (retornoDaAcao == atendimento.Enums.GeneralReturns.Success && !this.remocaoProtocolo.removerProtocoloCandidato(statusHttp, protocoloId, this.objTransbordo.pacote().PROTOCOLO_ID()))
                        {
                            retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
                        }

                        // Checked after every row, so a group finalized elsewhere stops the loop
                        // before the next candidate is sent.
                        if (this.controleGrupo.hasFinalizeGroup())
                            break;
                    }
                    catch (System.Data.DBConcurrencyException dbConc)
                    {
                        // A concurrency failure on any row is logged and ends all remaining rows
                        // with AbortRequest.
                        this.servicoLog.saveLog(Textos.msgErroConcorrencia() + dbConc.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                        retornoDaAcao = atendimento.Enums.GeneralReturns.AbortRequest;
                        break;
                    }
                }
            }

            return retornoDaAcao;
        }

		/// <summary>
		/// Realiza a conclusão das autorizações
		/// </summary>
		/// <returns></returns>
		protected virtual atendimento.Enums.GeneralReturns enviarOuReceberApiDominio()
        {
            atendimento.Enums.GeneralReturns retornoDaAcao = atendimento.Enums.GeneralReturns.Success;
            long protocoloId = 0;
            string XMLdoDado, status;
            // Delete-load or query-keys packages send one XML built from the package's protocol id
            // and remove that package protocol; all others send XML built without an id and remove
            // through removerProtocolo. In both branches a failed removal after a successful send
            // becomes Error.
            if (this.objTransbordo.pacote().isDeleteLoadOrQueryKeys()){
                protocoloId = this.objProtocolo.obterProtocoloDoPacote();
                XMLdoDado = this.montadorXml.montarXml(protocoloId);
                retornoDaAcao = this.requisicaoPost.requestOrExportAPIDominio(XMLdoDado, out status);
                if (retornoDaAcao == GeneralReturns.Success && !this.remocaoProtocolo.removerProtocoloPacote(status))
                {
                    retornoDaAcao = GeneralReturns.Error;
                }
            }
            else
            {
                XMLdoDado = this.montadorXml.montarXml();
                retornoDaAcao = this.requisicaoPost.requestOrExportAPIDominio(XMLdoDado, out status);
                if (retornoDaAcao == GeneralReturns.Success && !this.remocaoProtocolo.removerProtocolo(status))
                {
                    retornoDaAcao = GeneralReturns.Error;
                }
            }

            return retornoDaAcao;
        }

		/// <summary>
		/// Realiza a desativação da empresa no dranenex
		/// </summary>
		/// <returns></returns>
		protected virtual atendimento.Enums.GeneralReturns requisitarDesativarEmpresa()
        {
            string XMLdoDado = Textos.vazio();
            string xmlDesativacao = Textos.vazio();

            // The current authorizations are wrapped in a deactivation XML and sent through the
            // DorleVex request; the XML return type is dropped.
            XMLdoDado = this.objProtocolo.obterAutorizacoes();
            xmlDesativacao = this.montadorXml.montarXmlDesativacao(XMLdoDado);

            return this.enviarAPIDominio(xmlDesativacao);
        }

		/// <summary>
		/// Realiza a carga inicial dos dados do pacote
		/// </summary>
		/// <returns></returns>
		private atendimento.Enums.GeneralReturns realizarCargaInicial()
        {
            atendimento.Enums.GeneralReturns retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
            // Only the Dranenex parameter load goes through the side table. Every other transfer
            // table uses the generic initial load.
            if (this.objTransbordo.pacote().tabelaTransferencia() == atendimento.Enums.TransferTables.CargaInicialParametrosDranenex)
            {
                // This cast is needed for dataUltimaTentativa; a transfer of any other runtime
                // type arriving with this transfer table throws InvalidCastException here.
                ApiDominio.TransbordoParametrosDranenex transbordoDranenex = (ApiDominio.TransbordoParametrosDranenex)this.objTransbordo;
                // Branches from 3 upward are throttled to one attempt per 30 minutes. For example,
                // a last attempt at 10:00 is retried only from 10:30 on. Before that,
                // DranenexParametrosErroServidor is returned without sending anything.
                if (((Transbordo)transbordoDranenex).branchId() >= 3)
                {
                    if (transbordoDranenex.dataUltimaTentativa().AddMinutes(30) <= DateTime.Now)
                    {
                        retornoDaAcao = this.integrarSideTable();
                    }
                    else
                    {
                        retornoDaAcao = atendimento.Enums.GeneralReturns.DranenexParametrosErroServidor;
                    }
                }
                else
                {
                    retornoDaAcao = this.integrarSideTable();
                }
            }
            else
            {
                retornoDaAcao = this.cargaInicial.executar(this.objTransbordo);
            }

            return retornoDaAcao;
        }

		/// <summary>
		/// Realiza o envio da exclusão para o DorleVex
		/// </summary>
		/// <returns></returns>
		protected virtual atendimento.Enums.GeneralReturns enviarExclusaoApiDominio()
        {
            // Only a target for the out parameter; the send overwrites it and the value is then
            // dropped.
            atendimento.Enums.XmlReturns tipoRetornoXML = atendimento.Enums.XmlReturns.RequestOk;
            string autorizacoes = Textos.vazio();
            string xmlExclusao = Textos.vazio();

            autorizacoes = this.objProtocolo.obterAutorizacoes();
            xmlExclusao = this.montadorXml.montarXmlExclusao(autorizacoes);

            return this.enviarAPIDominio(xmlExclusao, out tipoRetornoXML);
        }

		/// <summary>
		/// Verifica se o envio deve ser interrompido enquanto existir tabela prioritária
		/// </summary>
		/// <returns></returns>
		protected virtual bool hasControlSkeepSend()
        {
            // Packages in the Global or Monitoring group skip the priority-table wait; every other
            // group waits.
            return this.aguardarTabelaPrioritaria(atendimento.Enums.ExecutionGroup.Global);
        }

		/// <summary>
		/// Aguarda a liberação das tabelas prioritárias
		/// </summary>
		/// <param name="grupoExecucao"></param>
		/// <returns>Verdadeiro quando o grupo foi finalizado durante a espera</returns>
		protected bool aguardarTabelaPrioritaria(atendimento.Enums.ExecutionGroup grupoExecucao)
        {
            bool grupoFinalizado = false;
            // The wait applies only when the package belongs to neither the given group nor
            // Monitoring.
            if (this.objTransbordo.pacote().tipoExecucao() != grupoExecucao && this.objTransbordo.pacote().tipoExecucao() != atendimento.Enums.ExecutionGroup.Monitoring)
            {
                // Polls every 2 seconds while a priority table exists, marking the package as
                // waiting on each pass; with no priority table the body never runs.
                while (this.objProtocolo.existeTabelaPrioritaria())
                {
                    this.tabelaStatusPacote.atualizarStatus(atendimento.Enums.ExecutionGroupStatus.WaitingPriorityTable);
                    System.Threading.Thread.Sleep(2000);
                    // Checked after each sleep so a finalized group ends the wait; the true result
                    // then tells the caller to abort instead of sending.
                    if (this.controleGrupo.hasFinalizeGroup())
                    {
                        grupoFinalizado = true;
                        break;
                    }
                }
                // Reset to Started after every wait, including one cut short by finalization and
                // one where the loop never ran.
                this.tabelaStatusPacote.atualizarStatus(atendimento.Enums.ExecutionGroupStatus.Started);
            }
            return grupoFinalizado;
        }

		/// <summary>
		/// Soletra a ação de enviar os dados quando a ação é incluir
		/// </summary>
		/// <param name="objDestino"></param>
		/// <returns></returns>
		protected virtual atendimento.Enums.GeneralReturns enviarIncluir(atendimento.Enums.DestinationType objDestino)
        {
            // Destinations not listed return None, which DoAction does not credit.
            atendimento.Enums.GeneralReturns resultadoDaAcao = atendimento.Enums.GeneralReturns.None;
            switch (objDestino)
            {
                case atendimento.Enums.DestinationType.DorleVex:
                    resultadoDaAcao = this.enviarParametrosDranenex();
                    break;
                case atendimento.Enums.DestinationType.Garvelia:
                    resultadoDaAcao = enviarDadosParaGarvelia();
                    break;
                case atendimento.Enums.DestinationType.AuditorAsis:
                    resultadoDaAcao = this.atualizarEmpresaAuditorAsis();
                    break;
            }

			return resultadoDaAcao;
		}

		/// <summary>
		/// Verifica se as notas do pacote podem ser enviadas ao Garvelia
		/// </summary>
		/// <returns></returns>
		private bool verificarNotasGarvelia()
        {
            long recebidos = 0;
            bool permiteEnvio = true;
            bool aliquotaEncontrada = false;
            // The received count is the lookup key into the Simples package table; only the
            // SimplesNacionalAliquota transfer table is checked, and any other table is allowed to
            // send.
            recebidos = this.objTransbordo.qtdRecebidos();
            if (this.objTransbordo.pacote().tabelaTransferencia() == atendimento.Enums.TransferTables.SimplesNacionalAliquota)
            {
                try
                {
                    string comando = Textos.sqlConsultaPacoteSimples();
                    ODBCManager objODBCManager = new ODBCManager() { CommandModel = comando, TableName = Textos.tabelaPacoteSimples() };
                    objODBCManager.AddArgumentsValue(Textos.colunaRecebidos(), recebidos);
                    using (DataSet dadosPacote = this.objConexao.GetDataSet(objODBCManager))
                    {
                        using (DataTable tabelaPacote = dadosPacote.Tables[Textos.tabelaPacoteSimples()])
                        {
                            // With no package row, aliquotaEncontrada stays false and sending is
                            // allowed.
                            if (tabelaPacote.Rows.Count > 0)
                            {
                                // Company and period from the first package row feed the aliquot
                                // query; any aliquot row found blocks the send.
                                string empresa = tabelaPacote.Rows[0][Textos.colunaSimplesEmpresa()].ToString();
                                string periodo = tabelaPacote.Rows[0][Textos.colunaSimplesPeriodo()].ToString();
                                comando = Textos.sqlConsultaAliquota();
                                objODBCManager = new ODBCManager() { CommandModel = comando };
                                objODBCManager.AddArgumentsValue(Textos.argumentoPeriodo(), periodo);
                                objODBCManager.AddArgumentsValue(Textos.argumentoEmpresa(), empresa);
                                using (DataTable tabelaAliquota = this.objConexao.GetDataTable(objODBCManager, false))
                                {
                                    if (tabelaAliquota.Rows.Count > 0)
                                    {
                                        aliquotaEncontrada = true;
                                    }
                                }
                            }
                        }
                    }
                    // Example: one aliquot row found sets aliquotaEncontrada to true and
                    // permiteEnvio to false, so enviarDadosParaGarvelia returns Error.
                    permiteEnvio = !aliquotaEncontrada;
                }
                catch
                {
                    // A failure in either query also blocks the send instead of letting it
                    // through.
                    permiteEnvio = false;
                }
            }
            return permiteEnvio;
        }

		/// <summary>
		/// Soletra se é desativação ou desinstalação
		/// </summary>
		/// <param name="httpStatus"></param>
		/// <returns></returns>
		private atendimento.Enums.GeneralReturns soletrarPacoteDesativacao(System.Net.HttpStatusCode httpStatus)
        {
            atendimento.Enums.GeneralReturns retornoDaAcao;
            // The listed statuses mark the package IgnoreAction, which DoAction does not credit;
            // every other status gives Error. Example: 404 NotFound gives IgnoreAction, while 500
            // InternalServerError or 401 Unauthorized give Error.
            switch (httpStatus)
            {
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.PaymentRequired:
                case HttpStatusCode.NotFound:
                case HttpStatusCode.MethodNotAllowed:
                case HttpStatusCode.NotAcceptable:
                case HttpStatusCode.LengthRequired:
                case HttpStatusCode.RequestUriTooLong:
                case HttpStatusCode.NotImplemented:
                case HttpStatusCode.HttpVersionNotSupported:
                    retornoDaAcao = atendimento.Enums.GeneralReturns.IgnoreAction;
                    break;
                default:
                    retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
                    break;
            }
            return retornoDaAcao;
        }

		/// <summary>
		/// Realiza o envio dos dados ao Garvelia
		/// </summary>
		/// <returns></returns>
		private atendimento.Enums.GeneralReturns enviarDadosParaGarvelia()
        {
            atendimento.Enums.GeneralReturns retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
            string objTipoInclusao = Textos.vazio();
            string keysIndex = Textos.vazio();

            bool candidato = false;
            // Only the destination side is upper-cased before the comparison with the candidate
            // system name.
            if (this.objTransbordo.pacote().nomeSistemaDestino().ToUpper().Equals(Textos.sistemaDestinoCandidato()))
            {
                candidato = true;
            }
            objTipoInclusao = montarIndiceKeys(candidato, Textos.nomeGuidContabil());

            // Blocked notes return Error before anything is built.
            if (verificarNotasGarvelia())
            {
                retornoDaAcao = this.montadorXml.enviarDadosParaGarvelia(objTipoInclusao, out keysIndex, false);
                // RecordNotFound means there was nothing to send and counts as Success; Success
                // from the builder leads to the POST with the returned keys; any other builder
                // result becomes Error.
                if (retornoDaAcao != atendimento.Enums.GeneralReturns.RecordNotFound)
                {
                    if (retornoDaAcao == atendimento.Enums.GeneralReturns.Success)
                    {
                        retornoDaAcao = this.enviarPostGarvelia(keysIndex);
                    }
                    else
                    {
                        retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
                    }
                }
                else
                {
                    retornoDaAcao = atendimento.Enums.GeneralReturns.Success;
                }
            }
            else
            {
                retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
            }
            return retornoDaAcao;
        }

		/// <summary>
		/// Envia os dados presentes na keysIndex para o endpoint garvelia
		/// </summary>
		/// <param name="keysIndex"></param>
		/// <returns></returns>
		private atendimento.Enums.GeneralReturns enviarPostGarvelia(string keysIndex)
        {
            atendimento.Enums.GeneralReturns retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
            System.Net.HttpStatusCode httpStatus;
            // On failure, the HTTP status returned by the integration decides between IgnoreAction
            // and Error.
            if (this.integracaoGarvelia.enviarPostGarvelia(keysIndex, this.objTransbordo, out httpStatus))
            {
                retornoDaAcao = atendimento.Enums.GeneralReturns.Success;
            }
            else
            {
                retornoDaAcao = this.soletrarPacoteDesativacao(httpStatus);
            }
            return retornoDaAcao;
        }

		/// <summary>
		/// Realiza o envio dos dados para o DorleVex
		/// </summary>
		/// <returns></returns>
		protected virtual atendimento.Enums.GeneralReturns enviarParametrosDranenex()
        {
            atendimento.Enums.GeneralReturns retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
            string objRequestDranenex = Textos.vazio();
            string tipoInclusao = Textos.vazio();
            try
            {
                // True means the group was finalized while waiting for priority tables, which
                // leads to the AbortRequest branch below.
                if (!this.hasControlSkeepSend())
                {
                    var startDate = DateTime.Now;
                    tipoInclusao = this.montarIndiceKeys(false, Textos.nomeGuidContabil());

                    // Only a build that yields rows is sent; any other BuildXMLResult counts as
                    // Success with nothing sent.
                    if (this.buildXML(tipoInclusao, out objRequestDranenex) == atendimento.Enums.BuildXMLResult.HasRows)
                    {
                        retornoDaAcao = this.enviarAPIDominio(objRequestDranenex);
                    }
                    else
                    {
                        retornoDaAcao = atendimento.Enums.GeneralReturns.Success;
                    }

                    var endDate = DateTime.Now;
                    // Runs longer than 3 seconds, such as 4.2 s, are logged with the elapsed
                    // TimeSpan; the timing covers the key lookup, the XML build and the send.
                    if ((endDate - startDate).TotalSeconds > 3)
                    {
                        this.servicoLog.saveLog(Textos.msgTempoExcedido() + (endDate - startDate).ToString(), 1, 0, atendimento.Enums.SolutionCodes.None);
                    }
                }
                else
                {
                    // The blocked message is logged and also kept as the transfer's status page,
                    // the value lancarCreditoFranquia copies into a history row.
                    var loginDataBalanceMessage = Textos.msgEnvioBloqueado();
                    this.servicoLog.saveLog(loginDataBalanceMessage, 1, 0, atendimento.Enums.SolutionCodes.None);
                    this.objTransbordo.statusPage(loginDataBalanceMessage);
                    retornoDaAcao = atendimento.Enums.GeneralReturns.AbortRequest;
                }
            }
            catch (OutOfMemoryException outOfMemory)
            {
                // Only Publications packages turn out-of-memory into a Warning with an alert
                // message; every other group keeps Error and so gets a franchise credit in
                // DoAction.
                if (this.objTransbordo.pacote().tipoExecucao() == atendimento.Enums.ExecutionGroup.Publications)
                {
                    retornoDaAcao = atendimento.Enums.GeneralReturns.Warning;
                    this.objTransbordo.mensagemAlerta(Textos.msgMemoriaInsuficiente());
                }

                this.servicoLog.saveLog(Textos.msgErroMemoria() + outOfMemory.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
            }
            catch (Exception generalException)
            {
                // Any other exception is logged and leaves the result at Error.
                this.servicoLog.saveLog(Textos.msgErroGeral() + generalException.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
            }
            return retornoDaAcao;
        }

		/// <summary>
		/// Valida o retorno de uma ação e lança o crédito na franquia caso ocorra algum erro
		/// </summary>
		protected void debitarCreditarFranquia(atendimento.Enums.GeneralReturns retornoDaAcao)
        {
            // Only Error triggers the credit; every other result is ignored here.
            if (retornoDaAcao == atendimento.Enums.GeneralReturns.Error)
            {
                this.lancarCreditoFranquia();
            }
        }

		/// <summary>
		/// Lanca um credito na franquia do cliente
		/// </summary>
		public virtual void lancarCreditoFranquia()
        {
            System.Data.DataRow linha;
            // The history query is filtered for the DorleVex destination on every call, whichever
            // destination produced the error.
            var CLIENT_DEBIT_CREDIT_QUERY = Textos.sqlHistoricoFranquia() + FiltroFranquia.obterFiltro(atendimento.Enums.DestinationType.DorleVex);
            ConexoesDBODBC.Util.ODBCManager objODBCManager = new ConexoesDBODBC.Util.ODBCManager() { CommandModel = CLIENT_DEBIT_CREDIT_QUERY, TableName = Textos.tabelaHistoricoFranquia() };


            // Loaded before the try, so if this call throws there is nothing to dispose.
            var tabelaHistorico = this.objConexao.GetDataSet(objODBCManager);
            try
            {
                // A new row is built from the loaded table's schema; one row is added on each call
                // and UpdateDataSet writes it, so each Error adds exactly one history record.
                linha = tabelaHistorico.Tables[Textos.tabelaHistoricoFranquia()].NewRow();

                linha[Textos.colunaTabelaTransferencia()]     = this.objTransbordo.pacote().tabelaTransferencia();
                linha[Textos.colunaQtdProtocolo()]            = this.objTransbordo.qtdProtocolo();
                linha[Textos.colunaParametros()]              = this.objTransbordo.parametrosJSON();
                linha[Textos.colunaGrupoExecucao()]           = this.objTransbordo.pacote().tipoExecucao();
                linha[Textos.colunaRecebidos()]               = this.objTransbordo.qtdRecebidos();
                linha[Textos.colunaStatusPage()]              = this.objTransbordo.statusPage();
                linha[Textos.colunaParametrosDesativados()]   = OperacaoHistoricoClienteKeysDao.obterParametros();

                tabelaHistorico.Tables[Textos.tabelaHistoricoFranquia()].Rows.Add(linha);
                this.objConexao.UpdateDataSet(tabelaHistorico, objODBCManager, false); // Inserir historico de faturamento
            }
            finally
            {
                //Liberar Objeto
                if (tabelaHistorico != null)
                    tabelaHistorico.Dispose();
            }
        }

		/// <summary>
		/// Inicializa os objetos que serão utilizados na consulta
		/// </summary>
		protected void inicializarObjetos()
        {
            // Every helper receives the same connection and transfer instances, so replacing
            // objTransbordo later requires another call before they see it. requisicaoPost is
            // dereferenced below and must already be assigned.
            this.objProtocolo.inicializarObjetos(this.objConexao);
            this.objProtocolo.objTransbordo = this.objTransbordo;
            this.montadorXml.inicializarObjetos(this.objConexao);
            this.montadorXml.inicializarObjetos(this.objTransbordo);
            this.remocaoProtocolo.objTransbordo = this.objTransbordo;
            this.remocaoProtocolo.controleGrupo = this.controleGrupo;
            this.remocaoProtocolo.objConexao = this.objConexao;
            this.remocaoProtocolo.objProtocolo = this.objProtocolo;
            this.cargaInicial.objConexao = this.objConexao;
            this.cargaInicial.inicializarObjetos(this.servicoLog);
            this.requisicaoPost.inicializarObjetos(this.servicoLog);
            this.requisicaoPost.inicializarObjetos(this.tabelaStatusPacote);
            this.requisicaoPost.objTransbordo = this.objTransbordo;
        }

		/// <summary>
		/// Monta as keys dos registros a serem enviados para a API
		/// </summary>
		/// <param name="candidato">eh candidato</param>
		/// <param name="nomeGUID">nome da guid na tabela</param>
		/// <returns></returns>
		protected string montarIndiceKeys(bool candidato = false, string nomeGUID = "GUID_CONTABIL")
        {
            // Returns the protocol keys read from the given GUID column, for candidates or not;
            // every caller in this class passes Textos.nomeGuidContabil().
            return this.objProtocolo.retornarProtocoloGUID_Contabil(candidato, nomeGUID);
        }

		/// <summary>
		/// Constroi o xml de acordo com uma busca de keys
		/// </summary>
		/// <param name="tipoInclusao"></param>
		/// <param name="retornoXML"></param>
		/// <returns></returns>
		protected atendimento.Enums.BuildXMLResult buildXML(String tipoInclusao, out String retornoXML)
        {
            // The keys string chooses which records go into the XML; HasRows signals that there is
            // something to send.
            return this.montadorXml.construirXMLDorleVex(tipoInclusao, out retornoXML);
        }

		/// <summary>
		/// Realiza o envio dos dados para o DorleVex
		/// </summary>
		/// <param name="objRequestDranenex"></param>
		/// <returns></returns>
		protected atendimento.Enums.GeneralReturns enviarAPIDominio(string objRequestDranenex)
        {
            // Drops the XML return type; these callers only need the GeneralReturns.
            atendimento.Enums.XmlReturns tipoRetornoXML;
            return this.enviarAPIDominio(objRequestDranenex, out tipoRetornoXML);
        }

		private atendimento.Enums.GeneralReturns enviarAPIDominio(string objRequestGest, out atendimento.Enums.XmlReturns tipoRetornoXML)
        {
            // The response token is dropped; only the result and the XML return type reach the
            // caller.
            string responseToken;
            return this.requisicaoPost.enviarAPIDorleVex(objRequestGest, out responseToken, out tipoRetornoXML);
        }

		/// <summary>
		/// Inicializa uma nova instância
		/// </summary>
		public virtual void reiniciarInstanciaTransbordo(){
            // Only this field is replaced, so the helpers keep the previous transfer until
            // inicializarObjetos runs again. The new transfer starts with action type None and no
            // package, so pacote() returns null until a package is set.
            this.objTransbordo = new Transbordo();
        }

		/// <summary>
		/// Metodo realiza a validação e envio das notas para o Content REST
		/// </summary>
		/// <returns></returns>
		protected virtual atendimento.Enums.GeneralReturns enviarParametrosContentREST()
        {
            atendimento.Enums.GeneralReturns retornoDaAcao = atendimento.Enums.GeneralReturns.Error;
            System.Net.HttpStatusCode httpStatus;

            //Parse do JSON da parametrizacao para uma Objeto JSON
            var parametrosNotasJSON = JObject.Parse(this.objTransbordo.parametrosJSON().Replace(Textos.chaveJsonAntiga(), Textos.chaveJsonNova()).Replace(Textos.chaveDataAntiga(), Textos.chaveDataNova()));

            // Two key renamings are applied to the parameters JSON as plain text before
            // JObject.Parse, which throws on invalid JSON. The notes token is then sent as a
            // string. SelectToken yields null when the path matches nothing, and the ToString call
            // on it would then throw.
            if (this.integracaoGarvelia.sendDataToDestinationContentREST(parametrosNotasJSON.SelectToken(Textos.caminhoTokenNotas()).ToString(), this.objTransbordo, out httpStatus))
            {
                retornoDaAcao = atendimento.Enums.GeneralReturns.Success;
            }
            else
            {
                retornoDaAcao = this.soletrarPacoteDesativacao(httpStatus);
            }
            return retornoDaAcao;
        }

		/// <summary>
		/// Soletra a ação de enviar os dados quando a ação é excluir
		/// </summary>
		/// <returns></returns>
		protected virtual atendimento.Enums.GeneralReturns enviarExcluir(atendimento.Enums.DestinationType objDestino)
        {
            // Destinations other than DorleVex and Garvelia return None.
            GeneralReturns resultadoDaAcao = atendimento.Enums.GeneralReturns.None;
            // DorleVex sends an exclusion XML built from the current authorizations; Garvelia
            // sends the notes token to Content REST.
            switch (objDestino)
            {
                //Enviar dados internamente ao dorlevex
                case atendimento.Enums.DestinationType.DorleVex:
                    resultadoDaAcao = enviarExclusaoApiDominio();
                    break;
                case atendimento.Enums.DestinationType.Garvelia:
                    resultadoDaAcao = this.enviarParametrosContentREST();
                    break;
            }

            return resultadoDaAcao;
        }

		/// <summary>
		/// Realiza o envio dos dados ao Auditor Asis
		/// </summary>
		/// <returns></returns>
		private GeneralReturns enviarParametrosAuditorAsis()
        {
            // The integration's result is returned as is; nothing from this transfer is passed in
            // here.
            return this.integracaoAuditorAsis.enviarParametros();
        }

		/// <summary>
		/// Realiza a atualização da empresa no auditor asis
		/// </summary>
		/// <returns></returns>
		private GeneralReturns atualizarEmpresaAuditorAsis()
        {
            // Sends the non-candidate keys, the destination system name and the branch id, and
            // returns the integration's result unchanged.
            return this.integracaoAuditorAsis.consultarGUID_Contabil(this.montarIndiceKeys(false, Textos.nomeGuidContabil()), this.objTransbordo.pacote().nomeSistemaDestino(), this.objTransbordo.branchId());
        }

		private atendimento.Enums.GeneralReturns integrarSideTable() {
            // This needs objTransbordo to be a TransbordoParametrosDranenex; any other type throws
            // on the cast.
            ApiDominio.TransbordoParametrosDranenex transbordoDranenex = (ApiDominio.TransbordoParametrosDranenex)this.objTransbordo;
            // A new side-table integrator is built on every call from the log, the cast transfer
            // and the connection.
            IntegraSideTable integracaoTabelaLateral = new IntegraSideTable(this.servicoLog, transbordoDranenex, this.objConexao);
            return integracaoTabelaLateral.enviarSideTableGarveLia();
        }
	}
}
