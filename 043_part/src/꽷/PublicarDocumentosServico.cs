/*
 * Publishes one stored document row to the document platform and then records the outcome in the
 * database. 꽫(DataRow) decodes the row's content to a temporary file, uploads it, and keeps the
 * upload response in uploadedDocument. 꼻(DataRow) reads that response to post a position
 * annotation, point the storage row at the new document URI and register the transfer, so it
 * depends on a successful upload of the same row first. 꽀(DataRow) checks the existing-document
 * state reported by the action and may record a warning instead. The public methods read or write
 * single flags in GenParametro through the given connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using atendimento.AtendimentoOnvio.Publicacao.Util.Enum;
using atendimento.Enums;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using OnvioMessengerCommons.Enums;
using gv = a.gv;

namespace 꽷
{
    /// <summary>
    /// Overrides the three per-row steps of ControlePublicar; the instance keeps state between them
    /// (contingency fields and uploadedDocument), so one instance should handle one row's steps in
    /// sequence.
    /// </summary>
    public class PublicarDocumentosServico : 꼻.ControlePublicar
    {
        /// <summary>
        /// Client for the platform REST calls; every POST here goes through DtoPost or
        /// EnviarDocumento on it.
        /// </summary>
        private readonly 꽇.AtendimentoOnvioMethods dranenexApi;
        private readonly 꽀.LogGrupo logger;
        /// <summary>
        /// The publishing action being processed; its RetornoPublicacao supplies file, folder and
        /// lock state, and it receives the error text when a row fails.
        /// </summary>
        private readonly DadosAcaoOnvioServico document;
        /// <summary>
        /// Shared database connection, cast to ConexaoDBODBC wherever a command or transaction is
        /// executed.
        /// </summary>
        private readonly MultiConexaoSybase connectionLayer;

        /// <summary>
        /// Both are overwritten at the start of every upload in 꽫 and then sent as
        /// contingencyEntity by gv_AtualizarReferenciaPastaDranenex. That reference update must keep
        /// running after 꽫 has filled them for the same row.
        /// </summary>
        private string contingencyPassword = string.Empty;
        private string contingencyUser = string.Empty;
        /// <summary>
        /// Relative platform storage and notes API paths; {folderId} is a literal placeholder token
        /// inside the first two.
        /// </summary>
        private const string urlPastaTrocarReferencia = "api/storage/v1/projects/{folderId}/documents";
        private const string urlPastaDranenexFGTrocarReferencia = "api/storage/v1/folders/{folderId}/documents";
        private const string urlDranenexDeleteTrocaReferencia = "api/storage/v1/trash/documents";
        private const string annotationDranenexAnotacoes = "api/notes/v1/comments";
        private const string dranenexReferenciaPesquisaDocumientoV2 = "api/br-document-notification/v1/document/information";
        /// <summary>
        /// Set only after a successful upload in 꽫. AtualizarConteudoStorage,
        /// RegistrarTransferencia and gv_AtualizarReferenciaPastaDranenex build their URIs from it,
        /// so before any upload has succeeded they have no document to work with.
        /// </summary>
        private 꼻.RespostaUploadDocumento uploadedDocument;

        /// <summary>
        /// The destination code goes to the base class; the other arguments are stored as given,
        /// with no null checks.
        /// </summary>
        public PublicarDocumentosServico(꽇.AtendimentoOnvioMethods apiDranenexOperations, 꽀.LogGrupo logger, DadosAcaoOnvioServico document, MultiConexaoSybase connetionLayer
            , int iDestination) : base(iDestination)
        {
            this.dranenexApi = apiDranenexOperations;
            this.logger = logger;
            this.document = document;
            this.connectionLayer = connetionLayer;
        }

        /// <summary>
        /// Looks up the storage row named by the JSON envelope in data and returns a two-item list,
        /// client code first and the content's id second, or null when no row matches.
        /// </summary>
        private List<string> ObterDadosStorage(string data)
        {
            // data is the JSON envelope stored in the row's NU_ID column; only its storage id is
            // used here, as the query argument.
            var dataUtil = JsonConvert.DeserializeObject<EnvelopePublicacao<꾈.DadosChatbotPublicacao>>(data);

            var sbCommand = new StringBuilder();
            sbCommand.Length = 0;
            // Parameterized query; NOLOCK reads without waiting on writers, so an uncommitted row
            // can be seen.
            sbCommand.Append(@"SELECT [clientCode] AS [DtCliente], [content] AS [Conteudo] FROM [CHATBOTV2].[DBO].[STORAGE] (NOLOCK) WHERE [ID] = @pIDStorage ");

            var odbcManager = new ODBCManager() { CommandModel = sbCommand.ToString(), TableName = gv.꼳꽦() };

            odbcManager.AddArgumentsValue(@"pIDStorage", dataUtil.꼱꽴.꽸꾋.ToString());

            using (var itemsDataTable = connectionLayer.GetDataTable(odbcManager))
            {
                if (itemsDataTable.Rows.Count > 0)
                {
                    var list = new List<string>();
                    // The content column must hold a JSON object with an id property, otherwise
                    // Parse or the ToString on the missing property throws and the exception
                    // reaches the caller.
                    var cData = JObject.Parse(itemsDataTable.Rows[0][gv.꼳꽎()].ToString());

                    list.Add(itemsDataTable.Rows[0][@"DtCliente"].ToString());
                    list.Add(cData[@"id"].ToString());

                    return list;
                }
                // Null means no storage row; gv_AtualizarReferenciaPastaDranenex then keeps its
                // default token and party key.
                return null;
            }
        }

        /// <summary>
        /// Posts a reference update for the document just uploaded, sending its content id, folder
        /// id, absolute URI, the given name and type, and the contingency credentials filled by 꽫;
        /// returns Success or a converted error code.
        /// </summary>
        private GeneralReturns gv_AtualizarReferenciaPastaDranenex(DataRow drRow, string sTypeAction, string sTypeSave)
        {
            var generalReturn = GeneralReturns.Error;
            var data = @"";
            var keyParty = gv.꽵();
            var token = gv.꽵();

            꽀.ResultadoOperacao oParser;
            var uri = new Uri(global::꽫.GarveLiaApi.UrlBlueMoonApp);
            // new Uri(base, relative) keeps the base's last path segment only when the base ends
            // with a slash, and a relative path that starts with a slash replaces the whole base
            // path.
            uri = new Uri(uri, uploadedDocument.꼣꽡.꼣꽯);

            if (sTypeAction == @"edit")
            {
                // An empty NU_ID skips the lookup; DBNull converts to an empty string, so a null
                // database value lands here as well.
                var needExpireDocument = drRow[@"NU_ID"] != null && !string.IsNullOrEmpty(drRow[@"NU_ID"].ToString());
                if (needExpireDocument)
                {
                    // When the storage row is found, index 0 (client code) becomes the token and
                    // index 1 (content id) becomes the party key.
                    var documentInformation = ObterDadosStorage(drRow[@"NU_ID"].ToString());

                    if (documentInformation != null)
                    {
                        token = documentInformation[0];
                        keyParty = documentInformation[1];
                    }
                }
            }

            // The platform expects content as an array, here holding the single uploaded item.
            var array = new JArray
            {
                uploadedDocument.꼣꽡.꼣꼫
            };

            var json = new JObject
            {
                {@"content", array},
                {"folderId", uploadedDocument.꼣꽡.꼣꽖},
                {@"name", sTypeSave},
                {@"type", sTypeAction},
                {@"url", uri.AbsoluteUri},
                {@"partyKey", keyParty},
                {@"token", token}
            };

            // Credentials are read from the fields at call time, so they reflect the row that 꽫
            // last processed.
            var jEntidade = new JObject();
            jEntidade.Add(@"password", contingencyPassword);
            jEntidade.Add(@"user", contingencyUser);
            json.Add(@"contingencyEntity", jEntidade);

            data = json.ToString();

            // The HTTP result is read only through Sucesso and Codigo; no exception handling here,
            // callers catch.
            oParser = dranenexApi.DtoPost(@"post/document", data, global::꽀.RequisicaoRestServico.EMethod.POST);
            if (oParser.Sucesso())
            {
                generalReturn = GeneralReturns.Success;
            }
            else
            {
                // A zero code maps straight to Error; any other code goes through
                // ConversorGeneralReturns with Error as the fallback.
                generalReturn = oParser.Codigo() == 0 ? GeneralReturns.Error : global::꼻.ConversorGeneralReturns.꽀(oParser.Codigo(), GeneralReturns.Error);
            }

            return generalReturn;
        }

        /// <summary>
        /// Decides, from the action's existing-file flags, whether the row can go on, needs the
        /// existing document deleted first, or only records a warning and returns Warning.
        /// </summary>
        private GeneralReturns ValidarEnvioOnvioMessenger(DataRow oRow)
        {
            bool forceContinueExecution = false;
            bool forceGoNext = false, forceContinue = false;
            var generalReturn = GeneralReturns.Success;
            var warningType = WarningType.None;

            // Only when the action reports no existing file and a locked file are the row's
            // columns read; with no existing file and no lock the method returns Success
            // untouched.
            if (!document.RetornoPublicacao().XmlFileExistsDranenex)
            {
                //Valida as condições de envio para a Caixa de Entrada OnVio Messenger Atendimento
                if (document.RetornoPublicacao().XmlFileLockedDranenex)
                {
                    // A DBNull in this column makes the cast throw InvalidCastException, which
                    // leaves the method.
                    forceGoNext = (bool)oRow[@"NU_IS_VIEWED_ONVIO_MESSENGER"];

                    // Access denied ends with a warning whose type depends on whether the row was
                    // already viewed.
                    if (document.RetornoPublicacao().XmlPathAccessDeniedDranenex)
                    {
                        warningType = forceGoNext ? WarningType.DocumentAlreadyViewedOnvioMessenger : WarningType.OnlyWarning;
                        forceContinueExecution = false;
                        forceContinue = true;
                    }
                    else if (Convert.ToInt16(oRow[@"strFlagConfirmaFoco"].ToString()) == 1)
                    {
                        // A confirmation flag of 1 deletes the existing document and returns that
                        // call's result, with no warning recorded; a non-numeric value makes
                        // Convert.ToInt16 throw.
                        generalReturn = gv_UploadDocumentoParaCaixaEntradaOnvioMessenger();
                    }
                    else
                    {
                        forceContinueExecution = false;
                        forceContinue = true;

                        // Example: viewed flag true gives DocumentAlreadyExistsOnvioMessenger and
                        // a row-level warning; false gives ResendInformation through InserirAviso.
                        warningType = forceGoNext ? WarningType.DocumentAlreadyExistsOnvioMessenger : WarningType.ResendInformation;
                    }
                }
            }
            else
            {
                // An existing file always produces ResendInformation with execution allowed to
                // continue; forceGoNext stays false here, so the action-level warning path below
                // is taken.
                forceContinueExecution = true;
                forceContinue = true;

                warningType = WarningType.ResendInformation;
            }

            // forceContinue marks every branch that ends in a warning instead of the normal
            // result.
            if (forceContinue)
            {
                var gVersioning = new 꽀.InteracaoBancoServico();
                gVersioning.DefinirConexao(connectionLayer);
                gVersioning.Acao = document;

                // A viewed row records the warning against that row's NU_ID; otherwise the warning
                // goes to the action with the platform's warning message.
                if (forceGoNext)
                {
                    gVersioning.InserirAvisoRegistro(((꽀.DadosAcaoServico)document).CodigoAcao(), oRow[@"NU_ID"].ToString(), warningType, null);
                }
                else
                {
                    gVersioning.InserirAviso(DestinationType.AtendimentoOnvio, warningType, forceContinueExecution, document.RetornoPublicacao().XmlWarningMessageDranenex, true);
                }

                // Whatever branch set the warning, the method reports Warning, replacing any
                // earlier result.
                generalReturn = GeneralReturns.Warning;
            }

            return generalReturn;
        }

        /// <summary>
        /// Posts a delete for the file and folder ids reported by the action; despite its name it
        /// performs no upload and returns Success or a converted error code.
        /// </summary>
        private GeneralReturns gv_UploadDocumentoParaCaixaEntradaOnvioMessenger()
        {
            GeneralReturns generalReturn;
            // Both ids come from the action's RetornoPublicacao, not from the row.
            var json = new JObject { { gv.꾅꼴(), document.RetornoPublicacao().XmlFileIdDranenex }, { @"folderId", document.RetornoPublicacao().XmlFolderIdDranenex }, { @"name", gv.꼳꽤() } };
            var data = json.ToString();
            var oParser = dranenexApi.DtoPost(@"post/deleteDocument", data, global::꽀.RequisicaoRestServico.EMethod.POST);

            if (oParser.Sucesso())
            {
                generalReturn = GeneralReturns.Success;
            }
            else
            {
                generalReturn = oParser.Codigo() == 0 ? GeneralReturns.Error : global::꼻.ConversorGeneralReturns.꽀(oParser.Codigo(), GeneralReturns.Error);
            }

            return generalReturn;
        }

        /// <summary>
        /// Posts a position annotation for the action's document when the row carries position
        /// data; no data means Success with no call.
        /// </summary>
        private GeneralReturns EnviarAnotacaoPosicao(DataRow oRow)
        {
            var generalReturn = GeneralReturns.Success;
            // For a DBNull value, ToString below yields an empty string, which takes the no-call
            // Success branch.
            var oGenericJson = oRow[@"strDadosPosicao"];

            if (oGenericJson != null)
            {
                var data = oGenericJson.ToString();

                if (!string.IsNullOrEmpty(data))
                {
                    // The annotation id is the action's GUID text with a separator removed.
                    var yearBdInsert = document.GuidOnvio().ToString().Replace(gv.꼻꼝(), @"");
                    var json = new JObject();
                    json.Add(@"id", yearBdInsert);
                    json.Add(@"position", data);
                    json.Add(@"type", gv.꼳꾋());
                    json.Add(@"page", gv.꼳꼾());

                    var jArray = new JArray();
                    jArray.Add(json);

                    var j = new JObject { { @"annotations", jArray } };
                    var dataUp = j.ToString();
                    // The position text is sent as a string value inside a one-element annotations
                    // array.
                    var oParser = dranenexApi.DtoPost(gv.꼳꼘(), dataUp, global::꽀.RequisicaoRestServico.EMethod.POST);
                    if (oParser.Sucesso())
                    {
                        generalReturn = GeneralReturns.Success;
                    }
                    else
                    {
                        generalReturn = oParser.Codigo() == 0 ? GeneralReturns.Error : global::꼻.ConversorGeneralReturns.꽀(oParser.Codigo(), GeneralReturns.Error);
                    }

                }
                else
                {
                    generalReturn = GeneralReturns.Success;
                }
            }
            else
            {
                generalReturn = GeneralReturns.Success;
            }

            return generalReturn;
        }

        /// <summary>
        /// Records the finished transfer according to the contract type stored in NU_ID: a
        /// transaction of three statements for DranenexProcessos, one command for Chatbot, nothing
        /// otherwise.
        /// </summary>
        private GeneralReturns RegistrarTransferencia(DataRow oRow)
        {
            var generalReturn = GeneralReturns.Success;
            // An empty NU_ID text also returns Success without any database work.
            if (oRow[@"NU_ID"] != null)
            {
                var id = oRow[@"NU_ID"].ToString();
                if (!string.IsNullOrEmpty(id))
                {
                    // The envelope is read once untyped just to get the contract type, then read
                    // again with the payload type that case needs.
                    switch (JsonConvert.DeserializeObject<EnvelopePublicacao<object>>(id).꽄꼮)
                    {
                        case TipoContrato.DranenexProcessos:
                        {
                            // The payload gets the uploaded document's absolute URI before it is
                            // serialized back as a command argument.
                            var generalData = JsonConvert.DeserializeObject<EnvelopePublicacao<꼻.꼻꽡>>(id);
                            var pgUri = new Uri(global::꽫.GarveLiaApi.UrlBlueMoonApp);
                            pgUri = new Uri(pgUri, uploadedDocument.꼣꽡.꼣꽯);
                            generalData.꼱꽴.꼣꽱 = pgUri.AbsoluteUri;

                            // One new GUID links the three statements and the log line, so they
                            // can be matched later.
                            var guId = System.Guid.NewGuid();

                            var sbCommand = new StringBuilder();
                            var sbUpdateProtocolDranenexFG = new StringBuilder();
                            var sbInsert = new StringBuilder();

                            sbCommand.Append(gv.꼳꼣());
                            sbCommand.Append(gv.꼵꾆());
                            sbCommand.Append(gv.꼳꼮());
                            sbCommand.Append(gv.꼳꾗());
                            sbCommand.Append(gv.꼳꽯());
                            sbCommand.Append(gv.꼳꽻());
                            sbCommand.Append(gv.꼨꽻() + guId + gv.꼴꽾());
                            sbCommand.Append(gv.꼳꽥());
                            sbCommand.Append(gv.꼳꽸());
                            // This value is concatenated into the SQL text; doubling each single
                            // quote keeps a quote in the value from ending the literal early.
                            sbCommand.Append(gv.꼳꼚() + oRow[gv.꼳꽗()].ToString().Replace("'", "''") + gv.꼨꽻());
                            sbCommand.Append(gv.꼳꽹());

                            // The representative code is concatenated the same way with quotes
                            // doubled; the GUID and number are concatenated as text.
                            sbInsert.Append(gv.꼳꽜() + 151 + gv.꼳꽾() + guId + gv.꼳꾍() + oRow[gv.꾃꽱()].ToString().Replace("'", "''") + gv.꼻꽴());

                            sbUpdateProtocolDranenexFG.Append(gv.꼳꼳());

                            ((ConexaoDBODBC)connectionLayer).BeginTransaction();
                            // The three statements commit together or are all rolled back; a
                            // failure rethrows to the caller after the rollback.
                            try
                            {
                                var odbcManager = new ODBCManager() { CommandModel = sbCommand.ToString() };
                                odbcManager.AddArgumentsValue(gv.꾍꼯(), JsonConvert.SerializeObject(generalData));
                                odbcManager.AddArgumentsValue(gv.꼳꽗(), oRow[gv.꼳꽗()]);
                                ((ConexaoDBODBC)connectionLayer).ExecuteCommand(odbcManager, true);

                                var odbcManagerV2 = new ODBCManager() {CommandModel = sbInsert.ToString()};
                                ((ConexaoDBODBC)connectionLayer).ExecuteCommand(odbcManagerV2, true);

                                var odbcManagerV3 = new ODBCManager() { CommandModel = sbUpdateProtocolDranenexFG.ToString() };
                                odbcManagerV3.AddArgumentsValue(gv.꼳꽣(), guId);
                                odbcManagerV3.AddArgumentsValue(gv.꼳꼙(), oRow[gv.꼨꽘()]);
                                ((ConexaoDBODBC)connectionLayer).ExecuteCommand(odbcManagerV3, true);

                                ((ConexaoDBODBC)connectionLayer).CommitTransaction();
                            }
                            catch
                            {
                                // The shared connection must not stay in the open transaction.
                                ((ConexaoDBODBC)connectionLayer).RollbackTransaction();
                                throw;
                            }

                            // IgnoreWaitOnSuccess, not Success, so 꼻(DataRow) skips the cloud
                            // check after this case.
                            generalReturn = GeneralReturns.IgnoreWaitOnSuccess;

                            logger.GravarLog($@"[{guId}]Anotação aguardando upload.", 1, 0, atendimento.Enums.SolutionCodes.None);
                            break;
                        }
                        case TipoContrato.Chatbot:
                        {
                            // The Chatbot case runs a single parameterized command outside any
                            // transaction and leaves the result as Success.
                            var chatbotData = JsonConvert.DeserializeObject<EnvelopePublicacao<꾈.DadosChatbotPublicacao>>(id);
                            var chatUri = new Uri(global::꽫.GarveLiaApi.UrlBlueMoonApp);
                            var session = dranenexApi.꽫();
                            chatUri = new Uri(chatUri, uploadedDocument.꼣꽡.꼣꽯);

                            var jContent = new JObject { { chatbotData.꼱꽴.꽸꼾, chatUri.AbsoluteUri } };
                            // Segments[8] needs the built URI to have at least nine path segments,
                            // otherwise ArgumentOutOfRangeException is thrown.
                            var jMetadata = new JObject
                            {
                                { gv.꼳꽘(), chatUri.Segments[8].ToUpper() },
                                { gv.꽖꼣(), session.꾈().ToString() },
                                { gv.꽍꽆(), global::꽫.GarveLiaApi.UrlGarveLia }
                            };

                            // Create maps to Created; every other action type is recorded as
                            // Updated.
                            var responseType = OnvioMessengerResponseType.Updated;
                            if (chatbotData.꼱꽴.꽸꽐 == OnvioMessegerActionType.Create)
                            {
                                responseType = OnvioMessengerResponseType.Created;
                            }

                            var odbcManagerChatbot = new ODBCManager() { CommandModel = gv.꼳꼝() };
                            odbcManagerChatbot.AddArgumentsValue(gv.꼾꼣(), jContent.ToString());
                            odbcManagerChatbot.AddArgumentsValue(gv.꼨꼟(), 3);
                            odbcManagerChatbot.AddArgumentsValue(gv.꼾꽯(), (int)responseType);
                            odbcManagerChatbot.AddArgumentsValue(gv.꼳꽶(), oRow[gv.꼳꽊()]);
                            odbcManagerChatbot.AddArgumentsValue(gv.꼾꽾(), jMetadata.ToString());
                            odbcManagerChatbot.AddArgumentsValue(gv.꼨꽞(), chatbotData.꼱꽴.꽸꾋.ToString());
                            ((ConexaoDBODBC)connectionLayer).ExecuteCommand(odbcManagerChatbot);
                            break;
                        }
                        // Unknown contract types are treated as nothing to record.
                        default:
                            generalReturn = GeneralReturns.Success;
                            break;
                    }
                }
                else
                {
                    generalReturn = GeneralReturns.Success;
                }
            }

            return generalReturn;
        }
        /// <summary>
        /// Reads the ValidateUniqueDocuments flag; it is queried afresh on each call, and 꽫 calls
        /// it up to twice per row.
        /// </summary>
        private bool ValidarDocumentosUnicos()
        {
            var sbCommand = new StringBuilder();
            sbCommand.Length = 0;
            sbCommand.Append(@"SELECT VALOR FROM DBO.GENPARAMETRO WHERE PARAMETRO = 'ValidateUniqueDocuments'");

            var odbcManager = new ODBCManager() { CommandModel = sbCommand.ToString(), TableName = gv.꼴꼘() };
            using (var itemsDataTable = connectionLayer.GetDataTable(odbcManager))
            {
                if (itemsDataTable.Rows.Count > 0)
                {
                    // bool.TryParse accepts only true or false in any letter case; a value such as
                    // 1 fails and yields false.
                    return bool.TryParse(itemsDataTable.Rows[0][@"VALOR"].ToString(), out var result) && result;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Points the storage row at the uploaded document's absolute URI; every exception is
        /// logged and swallowed, so this step never changes the row's result.
        /// </summary>
        private void AtualizarConteudoStorage(DataRow oRow)
        {
            var sbCommand = new StringBuilder();
            try
            {
                // With no successful upload yet, uploadedDocument is null and the resulting
                // exception is caught below.
                var uri = new Uri(global::꽫.GarveLiaApi.UrlBlueMoonApp);
                uri = new Uri(uri, uploadedDocument.꼣꽡.꼣꽯);
                sbCommand.Append(@"UPDATE [CHATBOTV2].[DBO].[STORAGE] SET [content] = @pUriAbsoluteUri  WHERE [ID] = @pIdStorage");
                var odbcManager = new ODBCManager { CommandModel = sbCommand.ToString() };
                odbcManager.AddArgumentsValue(@"pUriAbsoluteUri", uri.AbsoluteUri);
                odbcManager.AddArgumentsValue(gv.꼳꽗(), oRow[gv.꼳꽗()]);
                ((ConexaoDBODBC)connectionLayer).ExecuteCommand(odbcManager);
            }
            catch (Exception ex)
            {
                // Only the message is logged; the caller continues to RegistrarTransferencia
                // regardless.
                logger.GravarLog(gv.꼳꽴() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
            }
        }

        /// <summary>
        /// Uploads one row. The stored bytes are UTF-8 text that UtilPublicacao.FromBase64Stream decodes back into the file
        /// bytes. The file goes to a temporary path, the platform call is made, then the file is
        /// deleted. Any exception becomes Error through 꽀(Exception).
        /// </summary>
        protected override GeneralReturns 꽫(DataRow oRow)
        {
            // Stays Error unless the upload call returns a code that converts to something else.
            var returns = GeneralReturns.Error;

            try
            {
                // The column must hold a byte array; any other value makes the cast throw and the
                // row ends through 꽀(Exception).
                var bDocs = (byte[])oRow[gv.꾍꾕()];
                var sContent = Encoding.UTF8.GetString(bDocs);
                bDocs = atendimento.AtendimentoOnvio.Publicacao.Util.UtilPublicacao.FromBase64Stream(sContent);

                string sIdDoc = oRow[gv.꾍꽬()].ToString();
                var sNomeDoc = oRow[gv.꼳꽊()].ToString();
                // Both contingency values are overwritten before the upload, so they hold this
                // row's values even if the upload later fails.
                contingencyPassword = sNomeDoc;
                contingencyUser = BuscarTokenRepresentante(oRow[gv.꾃꽱()].ToString());

                string sType = @"";
                string nameDranenex;
                // Example: a name of a/b splits into two parts and takes _pg; a name with no slash
                // stays one part and takes _pc.
                if (sNomeDoc.Split('/').Length > 1)
                {
                    sType = @"_pg";
                    nameDranenex = gv.꼳꽕();
                }
                else
                {
                    sType = @"_pc";
                    nameDranenex = gv.꼳꼟();
                }

                var gestaAnnotation = gv.꼳꾕();

                // The two Dranenex publication tables add the action's notify flag, lower-cased,
                // to the type and use another annotation action; other tables choose a suffix by
                // the unique-documents flag.
                if (((꽀.DadosAcaoServico)document).Tabela().Tabela() == TransferTables.PublicacaoDocumentsOnvioDranenex ||
                    ((꽀.DadosAcaoServico)document).Tabela().Tabela() == TransferTables.PublicacaoExternaDocumentsOnvioDranenex)
                {
                    sType = sType + gv.꼳꾒() + document.RetornoPublicacao().XmlNotifyDranenex.ToString().ToLower();
                    gestaAnnotation = gv.꼳꽞();
                }
                else if (ValidarDocumentosUnicos())
                {
                    // Unique-documents mode picks one suffix; the else branch picks the other.
                    sType += gv.꼳꼧();
                }
                else
                {
                    sType += gv.꼳꽝();
                }

                // A placeholder inside sType is replaced by the folder id with a separator
                // removed.
                sType = sType.Replace(gv.꼳꼜(), document.RetornoPublicacao().XmlFolderIdDranenex.Replace(gv.꼻꼝(), @""));

                // The temporary file is written first because EnviarDocumento takes a file path,
                // not bytes.
                var sFile = atendimento.AtendimentoOnvio.Publicacao.Util.UtilPublicacao.getNomeArquivoTemp(gv.꾍꼽());
                File.WriteAllBytes(sFile, bDocs);

                var sbAnnotation = new StringBuilder();
                var sAnnotationTag = gv.꽵();

                // The date block is added only when the date column has a value; a second flag may
                // then add another section and set the tag.
                if (oRow[gv.꼱꽉()] != null && !(oRow[gv.꼱꽉()] is DBNull))
                {
                    var jDate = new JObject();
                    jDate.Add(gv.꼳꽠(), Convert.ToDateTime(oRow[gv.꼱꽉()]).ToString(gv.꽫꽱(), CultureInfo.InvariantCulture));

                    sbAnnotation.Length = 0;
                    sbAnnotation.Append(gv.꼳꼽() + Environment.NewLine);
                    sbAnnotation.Append(gv.꼳꼡() + Environment.NewLine + Environment.NewLine);
                    sbAnnotation.Append(jDate.ToString() + Environment.NewLine + Environment.NewLine);

                    // Each flag column is tested for null and DBNull before the cast, so a missing
                    // value counts as false.
                    if (oRow[gv.꽹꼟()] != null && !(oRow[gv.꽹꼟()] is DBNull) && (bool)oRow[gv.꽹꼟()])
                    {
                        sbAnnotation.Append(gv.꼳꼯() + Environment.NewLine);
                        sbAnnotation.Append(gv.꼳꼡() + Environment.NewLine + Environment.NewLine);
                        sAnnotationTag = gv.꼳꼿();
                    }
                }
                else
                {
                    sbAnnotation.Length = 0;
                }

                // This flag switches the annotation action; if text and a tag already exist only
                // the tag gets a suffix, otherwise its own section and tag are added.
                if (oRow[gv.꼳꾊()] != null && !(oRow[gv.꼳꾊()] is DBNull) && (bool)oRow[gv.꼳꾊()])
                {
                    gestaAnnotation = gv.꼳꽼();
                    if (sbAnnotation.Length > 0 && !string.IsNullOrEmpty(sAnnotationTag))
                    {
                        sAnnotationTag += gv.꼳꽔();
                    }
                    else
                    {
                        sbAnnotation.Append(gv.꼳꼯() + Environment.NewLine);
                        sbAnnotation.Append(gv.꼳꼡() + Environment.NewLine + Environment.NewLine);
                        sAnnotationTag = gv.꼳꽉();
                    }
                }

                // The tag line is appended only when there is annotation text and a non-empty tag.
                if (sbAnnotation.Length > 0 && !string.IsNullOrEmpty(sAnnotationTag))
                {
                    sbAnnotation.Append(gv.꾈꼧() + sAnnotationTag + gv.꾈꽝() + Environment.NewLine + Environment.NewLine);
                }

                // The annotation text goes along with the file in the same upload call.
                var oReturn = dranenexApi.EnviarDocumento(sFile, sIdDoc, sType, base.꽀(), sbAnnotation.ToString(), gv.꾉꼥());

                // Unlike the other calls, the code is converted directly, zero included, with
                // Error as the fallback.
                returns = global::꼻.ConversorGeneralReturns.꽀(oReturn.Codigo(), GeneralReturns.Error);

                if (returns == GeneralReturns.Success)
                {
                    try
                    {
                        // uploadedDocument changes only when the response data is of this type;
                        // otherwise it keeps the previous row's document.
                        if (oReturn.Dados() is 꼻.RespostaUploadDocumento variable)
                        {
                            variable = (꼻.RespostaUploadDocumento)oReturn.Dados();
                            uploadedDocument = variable;
                        }

                        // Failures in the reference update are only logged; the row's result stays
                        // Success.
                        if (ValidarDocumentosUnicos())
                        {
                            gv_AtualizarReferenciaPastaDranenex(oRow, gestaAnnotation, nameDranenex);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.GravarLog(gv.꼳꼷() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                    }
                }

                // Deletion failures are logged and do not change the result.
                try
                {
                    File.Delete(sFile);
                }
                catch (Exception ex)
                {
                    logger.GravarLog(gv.꾍꽉() + sFile + gv.꾍꼷() + ex.Message, 1,0, atendimento.Enums.SolutionCodes.None);
                }
            }
            catch (Exception ex)
            {
                // Any earlier exception marks the action with the message and allows a resend.
                returns = 꽀(ex);
            }

            return returns;
        }

        /// <summary>
        /// Logs the exception, stores its message as the action's error, allows the action to be
        /// resent and returns Error.
        /// </summary>
        internal GeneralReturns 꽀(Exception ex)
        {
            logger.GravarLog(gv.꾍꼼() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);

            ((꽀.DadosAcaoServico)document).DefinirErro(ex.Message);
            document.DefinirPermiteReenvio(true);

            return GeneralReturns.Error;
        }

        /// <summary>
        /// The validation step is the Onvio Messenger check; see ValidarEnvioOnvioMessenger.
        /// </summary>
        protected override GeneralReturns 꽀(DataRow oRow)
        {
            return ValidarEnvioOnvioMessenger(oRow);
        }

        /// <summary>
        /// Runs the post-upload steps in order; each later step runs only if the previous result is
        /// Success, so a Warning or error from one stops the chain.
        /// </summary>
        protected override GeneralReturns 꼻(DataRow oRow)
        {
            var generalReturn = EnviarAnotacaoPosicao(oRow);
            if (generalReturn == GeneralReturns.Success)
            {
                // Runs before RegistrarTransferencia and never fails the row, since its exceptions
                // are logged.
                AtualizarConteudoStorage(oRow);

                // An exception here, such as from the transaction, propagates out of this method.
                generalReturn = RegistrarTransferencia(oRow);

                // The cloud check runs only when the API client reports a loaded token.
                if (generalReturn == GeneralReturns.Success && dranenexApi.TokenCarregado())
                {
                    generalReturn = ValidarSincronizacaoNuvem(oRow);
                }
            }

            return generalReturn;
        }

        /// <summary>
        /// Logs whether the row has a cloud storage code; every path, including an exception,
        /// returns Success.
        /// </summary>
        private GeneralReturns ValidarSincronizacaoNuvem(DataRow row)
        {
            try
            {
                if (row[@"NU_STORAGE_CLOUD_CODE"] != null && !string.IsNullOrEmpty(row[@"NU_STORAGE_CLOUD_CODE"].ToString()))
                {
                    logger.GravarLog(gv.꼳꼼(), 1, 0, atendimento.Enums.SolutionCodes.None); 
                    return GeneralReturns.Success;
                }
                else
                {
                    logger.GravarLog(gv.꼳꽚(), 1, 0, atendimento.Enums.SolutionCodes.None);
                    return GeneralReturns.Success;
                }     
            }
            catch (Exception ex)
            {
                logger.GravarLog(gv.꼳꼪() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                return GeneralReturns.Success;
            }
        }

        /// <summary>
        /// Returns the first matching representative code from StorageObject, or an empty string
        /// when none match; 꽫 uses it as the contingency user.
        /// </summary>
        private string BuscarTokenRepresentante(string sCodRepresentanteLegal)
        {
            var token = string.Empty;
            var sbCommand = new StringBuilder();
            sbCommand.Length = 0;
            // Top 1 without ORDER BY leaves the chosen row open when several match.
            sbCommand.Append(@"Select Top 1 [strCodRepresentanteLegal] FROM [DBO].[StorageObject] (NOLOCK) WHERE strCodRepresentanteLegalClass = @pCodRepresentanteLegal");

            var odbcManager = new ODBCManager() { CommandModel = sbCommand.ToString(), TableName = gv.꽦꾀() };
            odbcManager.AddArgumentsValue(gv.꾃꽱(), sCodRepresentanteLegal);

            using (var dataTable = connectionLayer.GetDataTable(odbcManager))
            {
                if (dataTable.Rows.Count > 0)
                {
                    token = dataTable.Rows[0][gv.꽋()].ToString();
                }
            }

            return token;
        }

        /// <summary>
        /// Reads the EnvMsgDocumentosHab flag; a missing row or column, an unparsable value or any
        /// exception all give false.
        /// </summary>
        public bool 꼻()
        {
            try
            {
                var sbCommand = new StringBuilder();
                sbCommand.Length = 0;
                sbCommand.Append(@"SELECT Valor FROM DBO.GenParametro WHERE Parametro = 'EnvMsgDocumentosHab'");

                var odbcManager = new ODBCManager() { CommandModel = sbCommand.ToString(), TableName = gv.꼴꼘() };
                using (var itemsDataTable = connectionLayer.GetDataTable(odbcManager))
                {
                    if (itemsDataTable.Rows.Count > 0 && itemsDataTable.Columns.Contains(@"Valor"))
                    {
                        // Only the text true, in any letter case, yields true.
                        return bool.TryParse(itemsDataTable.Rows[0][@"Valor"].ToString(), out var result) && result;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.GravarLog(gv.꼳꽨() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                return false;
            }
        }

        /// <summary>
        /// Writes lResult as 1 or 0 to the row whose ID comes from the first result of a lookup
        /// query; no matching row means no update, and exceptions are only logged.
        /// </summary>
        public void 꽀(MultiConexaoSybase odbcDataContext, bool lResult)
        {
            try
            {
                var sSelect = gv.꼳꽅();
                var oItem = new ODBCManager { CommandModel = sSelect, TableName = gv.꼴꼘() };
                using (var dtTable = odbcDataContext.GetDataTable(oItem))
                {
                    if (dtTable.Rows.Count > 0)
                    {
                        var sIdItem = dtTable.Rows[0][@"ID"].ToString();
                        var sUpdate = gv.꼳꽧();
                        var oBConnec = new ODBCManager { CommandModel = sUpdate, TableName = gv.꼴꼘() };
                        // Example: lResult true stores 1, false stores 0.
                        var rejected = lResult ? 1 : 0;
                        oBConnec.AddArgumentsValue(@"Valor", rejected);
                        oBConnec.AddArgumentsValue(@"ID", sIdItem);

                        ((ConexaoDBODBC)odbcDataContext).ExecuteCommand(oBConnec);
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.GravarLog(gv.꼳꾁() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
            }
        }

        /// <summary>
        /// Reads MarcarVistoDocumentosNaoPertinentes with the same rules as 꼻(): missing,
        /// unparsable or failing reads give false.
        /// </summary>
        public bool 꽒()
        {
            try
            {
                var sbCommand = new StringBuilder();
                sbCommand.Length = 0;
                sbCommand.Append(@"SELECT Valor FROM DBO.GenParametro WHERE Parametro = 'MarcarVistoDocumentosNaoPertinentes'");

                var odbcManager = new ODBCManager() { CommandModel = sbCommand.ToString(), TableName = gv.꼴꼘() };
                using (var itemsDataTable = connectionLayer.GetDataTable(odbcManager))
                {
                    if (itemsDataTable.Rows.Count > 0 && itemsDataTable.Columns.Contains(@"Valor"))
                    {
                        return bool.TryParse(itemsDataTable.Rows[0][@"Valor"].ToString(), out var result) && result;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.GravarLog(gv.꼳꽂() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                return false;
            }
        }

        /// <summary>
        /// Same read pattern as the other flag methods, with the query and column name both taken
        /// from gv.
        /// </summary>
        public bool 꼨()
        {
            try
            {
                var sbCommand = new StringBuilder();
                sbCommand.Length = 0;
                sbCommand.Append(gv.꼳꼛());

                var odbcManager = new ODBCManager() { CommandModel = sbCommand.ToString(), TableName = gv.꼴꼘() };
                using (var itemsDataTable = connectionLayer.GetDataTable(odbcManager))
                {
                    if (itemsDataTable.Rows.Count > 0 && itemsDataTable.Columns.Contains(gv.꼳꼸()))
                    {
                        return bool.TryParse(itemsDataTable.Rows[0][gv.꼳꼸()].ToString(), out var result) && result;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.GravarLog(gv.꼳꾆() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                return false;
            }
        }

        /// <summary>
        /// Same lookup-then-update pattern as 꽀(MultiConexaoSybase, bool) but with a different
        /// update statement; an empty lookup does nothing.
        /// </summary>
        public void 꼻(MultiConexaoSybase odbcDataContext, bool lResult)
        {
            try
            {
                var sSelect = gv.꼳꽅();
                var oItem = new ODBCManager { CommandModel = sSelect, TableName = gv.꼴꼘() };
                using (var dtTable = odbcDataContext.GetDataTable(oItem))
                {
                    if (dtTable.Rows.Count > 0)
                    {
                        var sIdItem = dtTable.Rows[0][@"ID"].ToString();
                        var sUpdate = gv.꼳꽁();
                        var oBConnec = new ODBCManager { CommandModel = sUpdate, TableName = gv.꼴꼘() };
                        var rejected = lResult ? 1 : 0;
                        oBConnec.AddArgumentsValue(@"Valor", rejected);
                        oBConnec.AddArgumentsValue(@"ID", sIdItem);

                        ((ConexaoDBODBC)odbcDataContext).ExecuteCommand(oBConnec);
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.GravarLog(gv.꼳꽳() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
            }
        }

        /// <summary>
        /// Takes the ID and argument names from gv and writes 1 or 0; the connection is the one
        /// passed in, not the instance's.
        /// </summary>
        public void 꽫(MultiConexaoSybase odbcDataContext, bool lResult)
        {
            try
            {
                var sSelect = gv.꼳꽅();
                var oItem = new ODBCManager { CommandModel = sSelect, TableName = gv.꼴꼘() };
                using (var dtTable = odbcDataContext.GetDataTable(oItem))
                {
                    if (dtTable.Rows.Count > 0)
                    {
                        var sIdItem = dtTable.Rows[0][gv.꽫꾓()].ToString();
                        var sUpdate = gv.꼳꼭();
                        var oBConnec = new ODBCManager { CommandModel = sUpdate, TableName = gv.꼴꼘() };
                        var rejected = lResult ? 1 : 0;
                        oBConnec.AddArgumentsValue(gv.꾔꼻(), rejected);
                        oBConnec.AddArgumentsValue(gv.꽫꾓(), sIdItem);

                        ((ConexaoDBODBC)odbcDataContext).ExecuteCommand(oBConnec);
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.GravarLog(gv.꼳꾁() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
            }
        }

        /// <summary>
        /// Runs the same lookup and update statements as 꽫(MultiConexaoSybase, bool); only the
        /// logged prefix differs.
        /// </summary>
        public void 꼨(MultiConexaoSybase odbcDataContext, bool lResult)
        {
            try
            {
                var sSelect = gv.꼳꽅();
                var oItem = new ODBCManager { CommandModel = sSelect, TableName = gv.꼴꼘() };
                using (var dtTable = odbcDataContext.GetDataTable(oItem))
                {
                    if (dtTable.Rows.Count > 0)
                    {
                        var sIdItem = dtTable.Rows[0][gv.꽫꾓()].ToString();
                        var sUpdate = gv.꼳꼭();
                        var oBConnec = new ODBCManager { CommandModel = sUpdate, TableName = gv.꼴꼘() };
                        var rejected = lResult ? 1 : 0;
                        oBConnec.AddArgumentsValue(gv.꾔꼻(), rejected);
                        oBConnec.AddArgumentsValue(gv.꽫꾓(), sIdItem);

                        ((ConexaoDBODBC)odbcDataContext).ExecuteCommand(oBConnec);
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.GravarLog(gv.꼳꽛() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
            }
        }

        /// <summary>
        /// Reads EnvMsgDocumentosPublicacaoChatbot; missing rows or columns, unparsable values and
        /// exceptions give false.
        /// </summary>
        public bool 꾈()
        {
            try
            {
                var sbCommand = new StringBuilder();
                sbCommand.Length = 0;
                sbCommand.Append(@"SELECT Valor FROM DBO.GenParametro WHERE Parametro = 'EnvMsgDocumentosPublicacaoChatbot'");

                var odbcManager = new ODBCManager() { CommandModel = sbCommand.ToString(), TableName = gv.꼴꼘() };
                using (var itemsDataTable = connectionLayer.GetDataTable(odbcManager))
                {
                    if (itemsDataTable.Rows.Count > 0 && itemsDataTable.Columns.Contains(gv.꼳꼬()))
                    {
                        // A failed TryParse already leaves the out value false, so the result is
                        // true only for the text true.
                        if (!bool.TryParse(itemsDataTable.Rows[0][gv.꼳꼬()].ToString(), out var rejected))
                        {
                            rejected = false;
                        }

                        return rejected;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.GravarLog(gv.꼳꾖() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
                return false;
            }
        }

        /// <summary>
        /// Writes 1 or 0 for lResult through its own update statement, again keyed by the first ID
        /// from the lookup; errors are logged and not rethrown.
        /// </summary>
        public void 꽒(MultiConexaoSybase odbcDataContext, bool lResult)
        {
            try
            {
                var sSelect = gv.꼳꽅();
                var oItem = new ODBCManager { CommandModel = sSelect, TableName = gv.꼴꼘() };
                using (var dtTable = odbcDataContext.GetDataTable(oItem))
                {
                    if (dtTable.Rows.Count > 0)
                    {
                        var sIdItem = dtTable.Rows[0][gv.꽫꾓()].ToString();
                        var sUpdate = gv.꼳꾄();
                        var oBConnec = new ODBCManager { CommandModel = sUpdate, TableName = gv.꼴꼘() };
                        var rejected = lResult ? 1 : 0;
                        oBConnec.AddArgumentsValue(gv.꼳꼬(), rejected);
                        oBConnec.AddArgumentsValue(@"ID", sIdItem);

                        ((ConexaoDBODBC)odbcDataContext).ExecuteCommand(oBConnec);
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.GravarLog(gv.꼳꽭() + ex.Message, 1, 0, atendimento.Enums.SolutionCodes.None);
            }
        }
    }
}
