/*
 * Publishes one document row to a remote storage API for the DOCUMENTS destination of the
 * ControlePublicar template. The base publicarDocumento runs antesPublicacao, then uploadArquivo,
 * then depoisPublicacao, and each step runs only if the one before returned Success. Before the
 * upload, validarPublicacao reads the existence, lock and access flags already stored in the
 * shared DadosAcaoOnvio. It then deletes the remote file, records a warning, or lets the upload go
 * ahead. uploadArquivo decodes the stored PDF to a temporary file, adds extra form parts and keeps
 * the reply DTO. adicionarComentario posts the OBSERVACAO note, and geraAcaoJsonContrato may queue
 * a follow-up publication that reads that DTO.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;
using System.IO;
using atendimento.Enums;
using System.Data;
using ConexoesDBODBC;
using atendimento.AtendimentoOnvio.Publicacao.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using atendimento.AtendimentoSolbenor.Dranenex.Api.Body;
using atendimento.Solbenor;

namespace atendimento.AtendimentoOnvio.Publicacao.Documents
{
    /// <summary>
    /// Keeps state for one publication: iDocumentsUploadV1Dto is set by a successful uploadArquivo
    /// and read later by geraAcaoJsonContrato, so the steps must run in the base class order.
    /// </summary>
    public class ControlePublicarDocuments : ControlePublicar
    {
        /// <summary>
        /// The PASTA column picks the route. A path with no '/' uses the project endpoint, and one
        /// with at least one '/' uses the folder endpoint. In both cases {folderId} is replaced by
        /// the hyphen-free FolderId.
        /// </summary>
        private const string ENDPOINT_UPLOAD_PROJECT = "api/storage/v1/projects/{folderId}/documents?notify=true";
        private const string ENDPOINT_UPLOAD_FOLDER = "api/storage/v1/folders/{folderId}/documents?notify=true";
        /// <summary>
        /// excluirArquivo sends its JSON body to this trash route as a POST, not as an HTTP DELETE.
        /// </summary>
        private const string ENDPOINT_EXCLUIR = "api/storage/v1/trash/documents";
        private const string ENDPOINT_COMENTARIOS = "api/notes/v1/comments";

        /// <summary>
        /// The constructor hands these in. iDadosAcaoOnvio is shared with the caller and supplies
        /// the prior lookup (dtoRetornoPublicacao) and the action guid iGuidOnvio.
        /// </summary>
        private ControleRequisicaoOnvio iControleRequisicaoOnvio;
        private GravaLog iGravaLog;
        private DadosAcaoOnvio iDadosAcaoOnvio;
        private MultiConexaoSybase iConexao;
        /// <summary>
        /// Null until uploadArquivo gets a DocumentsUploadV1Dto reply. Its Data.StaffCenterViewPath
        /// becomes the document link written into a queued contract.
        /// </summary>
        private DocumentsUploadV1Dto iDocumentsUploadV1Dto;

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="aControleRequisicaoOnvio">Controlador de requisições</param>
        /// <param name="aGravaLog">Atalho para o log</param>
        /// <param name="aDadosAcaoOnvio">Atalho para as informações da ação de envio ao Onvio</param>
        /// <param name="aConexao">Conexão com o banco de dados</param>
        /// <param name="aiTipoPublicacao">Tipo de publicação</param>
        public ControlePublicarDocuments(
            ControleRequisicaoOnvio aControleRequisicaoOnvio,
            GravaLog aGravaLog,
            DadosAcaoOnvio aDadosAcaoOnvio,
            MultiConexaoSybase aConexao,
            int aiTipoPublicacao) : base(aiTipoPublicacao)
        {
            // aiTipoPublicacao is kept by the base class as iiTipoPublicao and passed along with
            // every upload request.
            this.iControleRequisicaoOnvio = aControleRequisicaoOnvio;
            this.iGravaLog = aGravaLog;
            this.iDadosAcaoOnvio = aDadosAcaoOnvio;
            iConexao = aConexao;
        }

        /// <summary>
        /// verifica se o arquivo poder ser substituido
        /// </summary>
        /// <param name="aDataRow">dados do documento à ser publicado</param>
        /// <returns>sucesso ou erro</returns>
        private GeneralReturns validarPublicacao(DataRow aDataRow)
        {
            int liSubstituir;
            WarningType personalizedWarning;
            GeneralReturns loRetorno;
            // lbAlertar is the alert flag given to insereAviso. lbIsSendedWarning marks that a
            // warning must be recorded, which also forces the Warning result.
            bool lbAlertar = false;
            bool lbIsSendedWarning = false;
            bool lbOnvioChat = false;
            // Starts at Success, so when the path is accessible and no file exists nothing below
            // changes it and the upload proceeds.
            loRetorno = atendimento.Enums.GeneralReturns.Success;
            personalizedWarning = WarningType.None;

            // Decision table for the prior lookup. Access denied gives a resend warning with the
            // alert set. A locked file gives a warning without alert. An unlocked file with
            // SUBSTITUIR 1 is deleted remotely. An unlocked file with any other SUBSTITUIR gives a
            // resend warning. No file gives Success.
            if (!iDadosAcaoOnvio.dtoRetornoPublicacao.PathAccessDenied)
            {
                if (iDadosAcaoOnvio.dtoRetornoPublicacao.FileExists)
                {
                    if (iDadosAcaoOnvio.dtoRetornoPublicacao.FileLocked)
                    {
                        // This cast expects ONVIO_CHAT to be a non-null boolean. The flag chooses
                        // between the chatbot warning path and the generic warning below.
                        lbOnvioChat = (bool)aDataRow["ONVIO_CHAT"];
                        //avisa que o arquivo está travado
                        if (lbOnvioChat)
                        {
                            personalizedWarning = WarningType.DocumentBlockedOnChatbot;
                        }
                        else
                        {
                            personalizedWarning = WarningType.OnlyWarning;
                        }
                        lbAlertar = false;
                        lbIsSendedWarning = true;
                    }
                    else
                    {
                        // SUBSTITUIR is read through its string form, so both "1" and the number 1
                        // become 1. A DBNull gives an empty string, which Convert.ToInt16 rejects
                        // with an exception.
                        liSubstituir = Convert.ToInt16(aDataRow["SUBSTITUIR"].ToString());
                        // When replacing, the delete result becomes this step's result, so a
                        // failed delete stops publicarDocumento before the upload.
                        if (liSubstituir == 1)
                        {
                            //Excluir o arquivo no onvio
                            loRetorno = excluirArquivo();
                        }
                        else
                        {
                            //AVISAR que o arquivo já existe
                            lbAlertar = false;
                            lbIsSendedWarning = true;
                            personalizedWarning = WarningType.ResendInformation;

                        }
                    }

                }
            }
            else
            {
                // An inaccessible path is reported with the alert flag set, using the same resend
                // warning type as an existing file.
                lbAlertar = true;
                lbIsSendedWarning = true;
                personalizedWarning = WarningType.ResendInformation;
            }

            // Every warning path ends with the Warning result. The base publicarDocumento does not
            // treat that as Success, so neither the upload nor the post-processing runs.
            if (lbIsSendedWarning)
            {
                InteracaoBanco lobjInteracaoBanco = new InteracaoBanco();
                lobjInteracaoBanco.iConexao = iConexao;
                lobjInteracaoBanco.iDadosAcao = iDadosAcaoOnvio;

                // lbOnvioChat is only assigned in the locked-file branch, so the chatbot warning
                // is recorded only for a locked file on a chat row.
                if (lbOnvioChat)
                {
                    // The values -1 and 1 are passed as they are to insereAvisoChatbot. The 1
                    // equals DOCUMENTS in ControlePublicacaoDocumentos.
                    long lcJSON_VARIAVEIS = -1;
                    long lTipoPublicacao = 1; //Document
                    lobjInteracaoBanco.insereAvisoChatbot(aDataRow, lcJSON_VARIAVEIS, lTipoPublicacao);
                }
                else
                {
                    // Records the warning type chosen above, with the WarningMessage from the
                    // prior lookup as text.
                    lobjInteracaoBanco.insereAviso(
                        DestinationType.AtendimentoOnvio,
                        personalizedWarning,
                        lbAlertar,
                        iDadosAcaoOnvio.dtoRetornoPublicacao.WarningMessage,
                        true);
                }

                loRetorno = GeneralReturns.Warning;
            }

            return loRetorno;
        }

        /// <summary>
        /// exclue arquivo do Onvio Documentos
        /// </summary>
        /// <returns>sucesso ou erro</returns>
        private GeneralReturns excluirArquivo()
        {
            GeneralReturns liRetorno;
            // The body names the file by FileId inside its FolderId container, both taken from
            // dtoRetornoPublicacao.
            string lsJson = new JObject
            {
                { "Id", iDadosAcaoOnvio.dtoRetornoPublicacao.FileId},
                { "ContainerId", iDadosAcaoOnvio.dtoRetornoPublicacao.FolderId},
                { "ContainerType", "Folders"}
            }.ToString();

            Retorno lrRetorno = iControleRequisicaoOnvio.enviarRequisicaoJson(
                ENDPOINT_EXCLUIR,
                lsJson,
                RequisicaoRESTFul.EMethod.POST);

            // The failure mapping is the same as in adicionarComentario. A non-zero
            // codigoAdicional is converted by UtilGeneralReturns.TryParse, falling back to Error,
            // and zero maps straight to Error.
            if (lrRetorno.sucesso)
            {
                liRetorno = atendimento.Enums.GeneralReturns.Success;
            }
            else
            {
                if (lrRetorno.codigoAdicional != 0)
                {
                    liRetorno = UtilGeneralReturns.TryParse(lrRetorno.codigoAdicional, atendimento.Enums.GeneralReturns.Error);
                }
                else
                {
                    liRetorno = atendimento.Enums.GeneralReturns.Error;
                }
            }

            return liRetorno;
        }

        /// <summary>
        /// publica comentário junto com os dados do documento
        /// </summary>
        /// <param name="aDataRow">linha atual da grid com os dados a serem salvos precisa conter as chaves
        /// I_DOCUMENTO e EMPRESA</param>
        private GeneralReturns adicionarComentario(DataRow aDataRow)
        {
            GeneralReturns liRetorno;
            string lsJson;
            string lsObservacao;

            // A missing or empty OBSERVACAO counts as Success with no request. A DBNull passes the
            // null test, but its string is empty, so it also ends there.
            object liObj = aDataRow["OBSERVACAO"];
            if (liObj != null)
            {
                lsObservacao = liObj.ToString();
                if (!string.IsNullOrEmpty(lsObservacao))
                {
                    var loComentario = new JObject();
                    // Ties the note to the action's iGuidOnvio, written as 32 hex digits with the
                    // hyphens of the default Guid format removed.
                    loComentario.Add("EntityId", iDadosAcaoOnvio.iGuidOnvio.ToString().Replace("-", ""));
                    loComentario.Add("NoteData", lsObservacao);
                    loComentario.Add("CreatedByProduct", "Contabil");
                    loComentario.Add("NoteType", "Bluemoon.DMS");

                    var larComentario = new JArray();
                    larComentario.Add(loComentario);

                    // The request body wraps the single note in an array: {"Comments":[{EntityId,
                    // NoteData, CreatedByProduct, NoteType}]}.
                    JObject loJson = new JObject();
                    loJson.Add("Comments", larComentario);

                    lsJson = loJson.ToString();

                    Retorno lrComentario = iControleRequisicaoOnvio.enviarRequisicaoJson(ENDPOINT_COMENTARIOS, lsJson, RequisicaoRESTFul.EMethod.POST);
                    if (lrComentario.sucesso)
                    {
                        liRetorno = atendimento.Enums.GeneralReturns.Success;
                    }
                    else
                    {
                        if (lrComentario.codigoAdicional != 0)
                        {
                            liRetorno = UtilGeneralReturns.TryParse(lrComentario.codigoAdicional, atendimento.Enums.GeneralReturns.Error);
                        }
                        else
                        {
                            liRetorno = atendimento.Enums.GeneralReturns.Error;
                        }
                    }
                }
                else
                {
                    liRetorno = atendimento.Enums.GeneralReturns.Success;
                }
            }
            else
            {
                liRetorno = atendimento.Enums.GeneralReturns.Success;
            }

            return liRetorno;
        }

        /// <summary>
        /// Reads JSON_CONTRATO. When its iTipoContrato is DranenexProcessos, it queues a second
        /// publication of the same PDF and returns IgnoreWaitOnSuccess. A null or empty value, or
        /// any other contract type, returns Success with no side effects.
        /// </summary>
        private GeneralReturns geraAcaoJsonContrato(DataRow aDataRowPublicacao)
        {
            GeneralReturns liRetorno = GeneralReturns.Success;
            // DBNull passes this null test; its string form is empty, so the emptiness check below
            // stops it.
            if (aDataRowPublicacao["JSON_CONTRATO"] != null)
            {
                var lsJsonTipoContrato = aDataRowPublicacao["JSON_CONTRATO"].ToString();
                if (!string.IsNullOrEmpty(lsJsonTipoContrato))
                {
                    System.Text.StringBuilder lsb;
                    /// pegar o tipo de cpntrato
                    ContratoPublicacao lContratoTipo = JsonConvert.DeserializeObject<ContratoPublicacao<object>>(lsJsonTipoContrato);

                    // The earlier untyped deserialization only reads iTipoContrato. The matching
                    // case then rereads the same JSON with the concrete request type.
                    switch (lContratoTipo.iTipoContrato) 
                    {
                        case Util.Enum.TipoContrato.DranenexProcessos:
                            //é dranenex processos
                            lContratoTipo = null;
                            // Reads the JSON again with DranenexConclusionRequest as the contract
                            // payload, so isDocumentLink can be filled and the contract written
                            // back.
                            ContratoPublicacao<DranenexConclusionRequest> lContratoDranenex = JsonConvert.DeserializeObject<ContratoPublicacao<DranenexConclusionRequest>>(lsJsonTipoContrato);
                            /// Preencher o link do documento para a dranenex assinar
                            var lUriBase = new Uri(SolbenorEnvironment.sessionBaseAddress);
                            lUriBase = new Uri(lUriBase, iDocumentsUploadV1Dto.Data.StaffCenterViewPath);
                            lContratoDranenex.contrato.isDocumentLink = lUriBase.AbsoluteUri;
                            // This new guid becomes the GUID_CONTABIL of the copied row, the
                            // action guid given to the procedure, and GUID_DOCUMENTO_DRANENEX on
                            // the activity, linking all three.
                            var gdAcao = Guid.NewGuid();
                            /// Criar uma ação para continuar o envio para a dranenex processos
                            /// Dados para inserir na ação
                            lsb = new System.Text.StringBuilder();
                            // One batch with three statements: copy the current row as a new
                            // publication, create the action, then link the activity row.
                            lsb.Append("INSERT INTO BETHADBA.GEATENDIMENTO_PUBLICAR_DOCUMENTOS (I_DOCUMENTO,EMPRESA,PDF,NOME_ARQUIVO_ONVIO,GUID_CONTABIL,DESTINO_PUBLICACAO,JSON_CONTRATO, OBSERVACAO)");
                            lsb.Append("SELECT ");
                            // The new I_DOCUMENTO is MAX + 1 over the table. For example, a
                            // maximum of 41 gives 42.
                            lsb.Append("(SELECT COALESCE(MAX(I_DOCUMENTO),0) + 1 FROM BETHADBA.GEATENDIMENTO_PUBLICAR_DOCUMENTOS),");
                            lsb.Append("EMPRESA,");
                            lsb.Append("PDF,");
                            lsb.Append("NOME_ARQUIVO_ONVIO,");
                            lsb.Append("'" + gdAcao + "',");
                            // 3 is DRANENEX_PROCESSOS, so the new row is routed to the process
                            // publisher.
                            lsb.Append("3,");
                            // The contract JSON now carries the document link. Its single quotes
                            // are doubled so it stays one SQL string literal.
                            lsb.Append("'" + JsonConvert.SerializeObject(lContratoDranenex).Replace("'", "''") + "',");
                            lsb.Append("'Documento inserido pelo documento enviado para o onvio codigo " + aDataRowPublicacao["I_DOCUMENTO"].ToString() + "'");
                            // EMPRESA, PDF and NOME_ARQUIVO_ONVIO are copied from the row with the
                            // current I_DOCUMENTO.
                            lsb.Append(" FROM BETHADBA.GEATENDIMENTO_PUBLICAR_DOCUMENTOS WHERE I_DOCUMENTO =  " + aDataRowPublicacao["I_DOCUMENTO"].ToString() + ";");
                            lsb.Append($"CALL DSDBA.PG_ATENDIMENTO_INSERE_ACAO_ONVIO({(long)OnvioOperationsTypes.dranenex_processos_publicacao_documento}, 1, '{gdAcao}', NULL, {aDataRowPublicacao["EMPRESA"].ToString()});");
                            // Only activity rows whose GUID_DOCUMENTO_PORTAL_CLIENTE equals this
                            // row's GUID_CONTABIL receive the new action guid.
                            lsb.Append($"UPDATE BETHADBA.GEGESTTA_ATIVIDADE SET GUID_DOCUMENTO_DRANENEX = '{gdAcao}' WHERE GUID_DOCUMENTO_PORTAL_CLIENTE = '{aDataRowPublicacao["GUID_CONTABIL"].ToString()}';");
                            // If executaSQL throws, the exception leaves this method before the
                            // log line and the IgnoreWaitOnSuccess result are set.
                            iConexao.executaSQL(lsb.ToString());
                            liRetorno = GeneralReturns.IgnoreWaitOnSuccess;
                            iGravaLog.gravarLog($"Inserindo ação {gdAcao} para envio do documento para a dranenex processos");
                            break;
                        default:
                            //Continuar daqui na publicação normal no onvio
                            liRetorno = GeneralReturns.Success;
                            break;
                    }
                }
            }
            return liRetorno;
        }

        /// <summary>
        /// publica o documento no onvio
        /// </summary>
        /// <param name="aDataRow">informacoes do documento a ser gravado</param>
        /// <returns>resultado da publicação</returns>
        protected override GeneralReturns uploadArquivo(DataRow aDataRow)
        {
            GeneralReturns liRetorno;
            byte[] gdContent;
            string lsNomeArquivoOnvio, lsUrlApi, lsPasta, lsNomeArquivoTemporario;
            string[] lsCaminho;
            System.Text.StringBuilder lsb = new System.Text.StringBuilder();

            bool lbImposto;
            bool lbOnvioChat = false;
            string lsUsertags;

            lsUsertags = "";

            // Starts as Error, and the outer catch also forces Error for any exception, such as a
            // missing column or PDF text that cannot be decoded.
            liRetorno = GeneralReturns.Error;
            try
            {
                // The PDF column holds base64 text stored as bytes. It is read as UTF-8 text and
                // decoded back into the raw file content.
                gdContent = (byte[])aDataRow["PDF"];
                gdContent = UtilPublicacao.FromBase64Stream(Encoding.UTF8.GetString(gdContent));
                lsNomeArquivoOnvio = aDataRow["NOME_ARQUIVO_ONVIO"].ToString();
                lsPasta = aDataRow["PASTA"].ToString();
                // The folder depth picks the route. "A" splits into one part and uses the project
                // endpoint; "A/B" splits into two and uses the folder endpoint.
                lsCaminho = lsPasta.Split('/');
                if (lsCaminho.Length > 1)
                {
                    lsUrlApi = ENDPOINT_UPLOAD_FOLDER;
                }
                else
                {
                    lsUrlApi = ENDPOINT_UPLOAD_PROJECT;
                }
                lsUrlApi = lsUrlApi.Replace("{folderId}", iDadosAcaoOnvio.dtoRetornoPublicacao.FolderId.Replace("-", ""));

                // The content is written to a temporary file because the request helper receives a
                // file name. The file is deleted after the request whatever its result, unless an
                // earlier exception skips that step.
                lsNomeArquivoTemporario = UtilPublicacao.getNomeArquivoTemp("tmp");

                File.WriteAllBytes(lsNomeArquivoTemporario, gdContent);

                // Extra form parts are collected in one string. The first part starts the string,
                // and each later part begins with '|'. The string stays empty unless VENCIMENTO or
                // a chat tag adds something.
                if (aDataRow["VENCIMENTO"] != null && !(aDataRow["VENCIMENTO"] is DBNull))
                {
                    // o json CustomFields vai fixo
                    var loCustomFields = new JObject();
                    // The 'Z' in the pattern is a literal, so the DateTime is written without
                    // time-zone conversion and simply labelled as UTC.
                    loCustomFields.Add("dueDate", Convert.ToDateTime(aDataRow["VENCIMENTO"]).ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture));
                    lsb.Length = 0;
                    lsb.Append("Content-Disposition: form-data; name=\"customfields\"" + Environment.NewLine);
                    lsb.Append("Content-Type: application/json" + Environment.NewLine + Environment.NewLine);
                    lsb.Append(loCustomFields.ToString() + Environment.NewLine + Environment.NewLine);

                    //setei multituags caso o campo retorne nulo não irá passar als sautotag 
                    if (aDataRow["IMPOSTO"] != null && !(aDataRow["IMPOSTO"] is DBNull))
                    {
                        lbImposto = (bool)aDataRow["IMPOSTO"];
                        if (lbImposto)
                        {
                            lsb.Append("|Content-Disposition: form-data; name=\"usertags\"" + Environment.NewLine);
                            lsb.Append("Content-Type: application/json" + Environment.NewLine + Environment.NewLine);
                            lsUsertags = "\"NOT_READ_BY_CLIENT_USER\", \"TAX_DOCUMENT\"";
                        }
                    }
                }
                else
                {
                    lsb.Length = 0;
                }

                // The chat tag joins existing tags when IMPOSTO already opened a usertags part.
                // Otherwise a new part is opened. With VENCIMENTO null, that part starts with '|'
                // and is the only content.
                if (aDataRow["ONVIO_CHAT"] != null && !(aDataRow["ONVIO_CHAT"] is DBNull))
                {
                    lbOnvioChat = (bool)aDataRow["ONVIO_CHAT"];
                    if (lbOnvioChat)
                    {
                        //Se já tem arquiv ou "usertags" ?
                        if (lsb.Length > 0 && !string.IsNullOrEmpty(lsUsertags))
                        {
                            lsUsertags = lsUsertags + ", \"ONVIO_CHAT\"";
                        }
                        else
                        {
                            //Nada gerado, então cria
                            lsb.Append("|Content-Disposition: form-data; name=\"usertags\"" + Environment.NewLine);
                            lsb.Append("Content-Type: application/json" + Environment.NewLine + Environment.NewLine);
                            lsUsertags = "\"ONVIO_CHAT\"";
                        }

                    }
                }

                // Closes the usertags part with a JSON array. For example, IMPOSTO and chat both
                // true give ["NOT_READ_BY_CLIENT_USER", "TAX_DOCUMENT", "ONVIO_CHAT"].
                if (lsb.Length > 0 && !string.IsNullOrEmpty(lsUsertags))
                {
                    lsb.Append($"[{lsUsertags}]" + Environment.NewLine + Environment.NewLine);
                }

                // Sends the temporary file, the remote name, the resolved route, iiTipoPublicao
                // from the base class and the extra parts string.
                var lrRetorno = iControleRequisicaoOnvio.uploadArquivo(
                    lsNomeArquivoTemporario,
                    lsNomeArquivoOnvio,
                    lsUrlApi,
                    iiTipoPublicao,
                    lsb.ToString(),
                    "POST");

                // The result depends on codigoAdicional alone, converted with Error as the
                // fallback; lrRetorno.sucesso is not consulted here.
                liRetorno = UtilGeneralReturns.TryParse(lrRetorno.codigoAdicional, GeneralReturns.Error);
                if (liRetorno == GeneralReturns.Success)
                {
                    try
                    {
                        // Only a DocumentsUploadV1Dto reply is stored. Any other reply leaves
                        // iDocumentsUploadV1Dto unchanged for geraAcaoJsonContrato.
                        if (lrRetorno.objetoAdicional is DocumentsUploadV1Dto)
                        {
                            iDocumentsUploadV1Dto = (DocumentsUploadV1Dto)lrRetorno.objetoAdicional;
                        }
                    }
                    catch(Exception ex)
                    {
                        iGravaLog.gravarLog("Erro ao definir dto de retorno da publicação: " + ex.Message);
                    }
                }

                // An error deleting the file is only logged, so it never changes the upload
                // result.
                try
                {
                    System.IO.File.Delete(lsNomeArquivoTemporario);
                }
                catch (Exception ex)
                {
                    iGravaLog.gravarLog("Erro ao excluir o arquivo temporário '" + lsNomeArquivoTemporario + "' da publicação: " + ex.Message);
                }
            }
            catch (Exception ex)
            {
                iGravaLog.gravarLog("Erro ao processar a publicação: " + ex.Message);
                liRetorno = GeneralReturns.Error;
            }

            return liRetorno;
        }

        /// <summary>
        /// Processamento pré publicação
        /// </summary>
        /// <param name="aDataRowPublicacao">linhda do banco</param>
        /// <returns></returns>
        protected override GeneralReturns antesPublicacao(DataRow aDataRowPublicacao)
        {
            // The pre-step is the replace-or-warn check; only Success lets the base class upload.
            return validarPublicacao(aDataRowPublicacao);
        }

        /// <summary>
        /// Processamento pós publicação
        /// </summary>
        /// <param name="aDataRowPublicacao">linhda do banco</param>
        /// <returns></returns>
        protected override GeneralReturns depoisPublicacao(DataRow aDataRowPublicacao)
        {
            GeneralReturns liRetorno;
            // The contract step runs only after the comment succeeds. A failed comment returns its
            // error, and no follow-up action is queued.
            liRetorno = adicionarComentario(aDataRowPublicacao);
            if (liRetorno == GeneralReturns.Success)
            {
                liRetorno = geraAcaoJsonContrato(aDataRowPublicacao);
            }
            return liRetorno;
        }
    }
}
