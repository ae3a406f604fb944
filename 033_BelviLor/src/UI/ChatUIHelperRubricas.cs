/*
 * Drives the rubric-creation chat and styles its HTML. When a completed agent message holds a
 * valid rubric, PreprocessHtmlContent removes the JSON from the shown text, appends a registration
 * prompt with a button that carries the normalized JSON in base64, and styles the rubric block. A
 * validation reply with "quantidade" or "rubricas" stores the similar rubricas and then either
 * shows the Cadastrar/Listar buttons or tells the caller to apply. From then on,
 * TryHandleRubricaUserMessage routes every user message by intent. The fields
 * _lastRubricasSimilaresJson, _validationResultReceived and _rubricaCadastroPendente carry state
 * between these calls, while the static classes turn marker comments into styled HTML for rubric
 * blocks, rubric lists, reports and dashboards.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelviLor.Core.Utils;
using System.Text;
using BelviLor.Providers;

namespace BelviLor.UI
{
    public class ChatUIHelperRubricas : ChatUIHelper
    {
        /// <summary>
        /// Holds the serialized similar-rubricas array from the last validation reply, or "[]" when
        /// the reply had no array. Together with _validationResultReceived it opens the intent
        /// routing in TryHandleRubricaUserMessage, and "[]" counts as stored.
        /// </summary>
        private string _lastRubricasSimilaresJson;
        /// <summary>
        /// Becomes true when the user confirms registration in TryHandleRubricaUserMessage; callers
        /// read and reset it through the accessor overrides below.
        /// </summary>
        private bool _rubricaCadastroPendente;
        /// <summary>
        /// Normalized rubric JSON handed in by SetPendingRubricaFromStreaming and returned
        /// unchanged by GetPendingRubricaNormalizedJson.
        /// </summary>
        private string _pendingRubricaNormalizedJson;
        /// <summary>Indica que o resultado da validação da rubrica já chegou.</summary>
        private bool _validationResultReceived;
        /// <summary>
        /// These two fields are set by SetPendingRubricaFromStreaming and set back to null as soon
        /// as a validation reply is handled.
        /// </summary>
        private string _pendingRubricaAiMessage;
        private string _pendingRubricaStreamingId;

        /// <summary>
        /// Appended after a completed, structurally valid rubric. PreprocessHtmlContent treats its
        /// wording, or any quest alert, as a sign that the prompt is already present.
        /// </summary>
        private const string RubricaCadastroPromptMessage =
            "<!-- ALERT_BLOCK_START type=\"quest\" -->\n" +
            "Para cadastrar a rubrica, clique no botão \"Cadastrar\" abaixo.\n" +
            "<!-- ALERT_BLOCK_END -->";

        /// <summary>
        /// Shown together with RubricaSimilaresButtonsWrapperHtml when the validation reply reports
        /// at least one similar rubric.
        /// </summary>
        private const string RubricaSimilaresPromptMessage =
            "<!-- ALERT_BLOCK_START type=\"quest\" -->\n" +
            "Foram encontradas rubricas similares a que você está tentando criar, se realmente deseja cadastrar, clique no botão \"Cadastrar\", ou você pode listar as rubricas similares clicando no botão \"Listar\".\n" +
            "<!-- ALERT_BLOCK_END -->";

        public const string SimilarRubricasQuestAlert =
            "<!-- ALERT_BLOCK_START type=\"quest\" -->\n" +
            "Deseja seguir com a criação da rubrica ou alterar alguma informação nos parâmetros?\n" +
            "<!-- ALERT_BLOCK_END -->";

        /// <summary>
        /// Shown when the user chooses not to proceed. onDisableChat follows it at once, so the
        /// conversation cannot continue.
        /// </summary>
        public const string ChatFinalizadoMessage = "Chat finalizado. Caso precise criar uma nova rubrica, clique no botão Criar com IA.";

        /// <summary>
        /// Injected only by InjectOperationResult, and only when the operation failed.
        /// </summary>
        private const string RubricaCreationErrorMessage =
            "<!-- ALERT_BLOCK_START type=\"error\" -->\n" +
            "Não foi possível criar a rubrica. Verifique e tente novamente.\n" +
            "<!-- ALERT_BLOCK_END -->";

        private const string RubricaCadastrarApplyButtonHtml =
            "<button type=\"button\" class=\"rubrica-cadastrar-btn\" data-rubrica-action=\"apply\" style=\"background-color:#D64000;color:#FFFFFF;border:none;border-radius:6px;padding:8px 18px;font-size:14px;font-weight:600;cursor:pointer;font-family:inherit;line-height:1.4;\">Cadastrar</button>";

        private const string RubricaListarSimilaresButtonHtml =
            "<button type=\"button\" class=\"rubrica-listar-btn\" data-rubrica-action=\"list\" style=\"background-color:#D64000;color:#FFFFFF;border:none;border-radius:6px;padding:8px 18px;font-size:14px;font-weight:600;cursor:pointer;font-family:inherit;line-height:1.4;margin-left:0.75rem;\">Listar</button>";

        /// <summary>
        /// Both buttons have data-rubrica-action values ("apply" and "list") and no inline handler,
        /// unlike the validate button from BuildRubricaCadastrarValidateButton.
        /// </summary>
        private const string RubricaSimilaresButtonsWrapperHtml =
            "<div class=\"rubrica-similares-btns-wrapper\" style=\"display:flex;justify-content:flex-start;margin-top:0.5rem;flex-wrap:wrap;\">" +
            "<button type=\"button\" class=\"rubrica-cadastrar-btn\" data-rubrica-action=\"apply\" style=\"background-color:#D64000;color:#FFFFFF;border:none;border-radius:6px;padding:8px 18px;font-size:14px;font-weight:600;cursor:pointer;font-family:inherit;line-height:1.4;\">Cadastrar</button>" +
            "<button type=\"button\" class=\"rubrica-listar-btn\" data-rubrica-action=\"list\" style=\"background-color:#D64000;color:#FFFFFF;border:none;border-radius:6px;padding:8px 18px;font-size:14px;font-weight:600;cursor:pointer;font-family:inherit;line-height:1.4;margin-left:0.75rem;\">Listar</button>" +
            "</div>";

        /// <summary>
        /// These override the ChatUIHelper accessors, so the form can read the flow state and reset
        /// the validation and pending-registration flags.
        /// </summary>
        public override string GetLastRubricasSimilaresJson() => _lastRubricasSimilaresJson;
        public override bool GetRubricaCadastroPendente() => _rubricaCadastroPendente;
        public override string GetPendingRubricaNormalizedJson() => _pendingRubricaNormalizedJson;
        public override bool GetValidationResultReceived() => _validationResultReceived;
        public override void SetValidationResultReceived(bool value) => _validationResultReceived = value;
        public override void SetRubricaCadastroPendente(bool value) => _rubricaCadastroPendente = value;

        /// <summary>
        /// Stores the message, streaming id and normalized JSON together without checking them; a
        /// later validation reply clears only the message and the id.
        /// </summary>
        public override void SetPendingRubricaFromStreaming(string msg, string streamingId, string normalizedJson)
        {
            _pendingRubricaAiMessage = msg;
            _pendingRubricaStreamingId = streamingId;
            _pendingRubricaNormalizedJson = normalizedJson;
        }

        /// <summary>
        /// Returns a JSON string in every case. On error the content is serialized as a JSON
        /// string, with null becoming "", so {"Erro": "a\"b"} comes from a"b. Blank content, or
        /// content the parser cannot normalize, gives {"vazio": true}. Anything else returns the
        /// parser's normalized JSON.
        /// </summary>
        public override string GetParsedJsonFromAgentResponse(string fullContent, bool isError)
        {
            if (isError)
            {
                return "{\"Erro\": " + Newtonsoft.Json.JsonConvert.SerializeObject(fullContent ?? "") + "}";
            }
            if (string.IsNullOrWhiteSpace(fullContent))
            {
                // Quando não há conteúdo, retornar { "vazio": true }
                return "{\"vazio\": true}";
            }

            // Usar RubricaResponseParser para extrair/normalizar
            // o JSON da rubrica a partir do streaming do agente.
            var normalized = BelviLor.Core.Utils.RubricaResponseParser.ExtractAndBuildNormalizedJson(fullContent);
            if (string.IsNullOrWhiteSpace(normalized))
            {
                return "{\"vazio\": true}";
            }

            return normalized;
        }

        /// <summary>
        /// An object counts as a validation reply when it has "rubricas" or "quantidade". Any other
        /// object, or a missing, disposed or document-less browser, returns default with Handled
        /// false, so the caller deals with the object itself.
        /// </summary>
        public override ChatUIHelper.RubricaValidationHandling TryHandleRubricaValidationResult(
            WebBrowser webBrowser,
            JObject obj)
        {
            // So tratar resposta de validacao: {"quantidade":N,"rubricas":[...]}
            if (obj["rubricas"] == null && obj["quantidade"] == null)
                return default(ChatUIHelper.RubricaValidationHandling); // nao e resultado de rubrica

            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return default(ChatUIHelper.RubricaValidationHandling);
            // The explicit "quantidade" wins over the array length. For example,
            // {"rubricas":[{},{}]} gives 2, while {"quantidade":0,"rubricas":[{}]} gives 0 and
            // takes the apply path.
            int quantidade = obj["quantidade"] != null ? obj["quantidade"].Value<int>() : ((obj["rubricas"] as JArray)?.Count ?? 0);
            JArray rubricasArray = obj["rubricas"] as JArray;
            // The array is kept serialized so that the Listar intent can render it again later
            // with ChatStyleRubricas.RenderRubricasList.
            string rubricasJson = rubricasArray != null ? JsonConvert.SerializeObject(rubricasArray) : "[]";
            _lastRubricasSimilaresJson = rubricasJson;
            // The pending streaming message is dropped and the typing indicator hidden before the
            // result is shown.
            _pendingRubricaAiMessage = null;
            _pendingRubricaStreamingId = null;
            HideTypingIndicator(webBrowser);
            // Once this flag is set and the JSON is stored, TryHandleRubricaUserMessage takes over
            // every later user message.
            _validationResultReceived = true;
            // With one or more similar rubricas, the user chooses between Cadastrar and Listar,
            // and SetFormulaWarning is raised instead of apply. With none, CallApply asks the
            // caller to register directly.
            if (quantidade > 0)
            {
                InjectMessage(webBrowser, "assistant", RubricaSimilaresPromptMessage + RubricaSimilaresButtonsWrapperHtml, false, false);
                return new ChatUIHelper.RubricaValidationHandling
                {
                    Handled = true,
                    SetFormulaWarning = true,
                    CallApply = false
                };
            }

            return new ChatUIHelper.RubricaValidationHandling
            {
                Handled = true,
                SetFormulaWarning = false,
                CallApply = true
            };
        }

        /// <summary>
        /// Encapsula o bloco de comportamento especifico de Validar/Rubricas.
        /// Usa delegates para executar os efeitos de UI/estado em ChatForm.
        /// </summary>
        public override bool TryHandleRubricaUserMessage(
            WebBrowser webBrowser,
            string trimmedMessage,
            string scriptUltimaMensagemTemRubricaEQuest,
            string scriptGetLastAssistantRubricaBlockHtml,
            string placeholder,
            string clearInputScript,
            Action onApply,
            Action<string> onValidateContent,
            Action onDisableChat,
            Action<string> onSendMessageFromScript)
        {
            // Returns false, leaving the message to the normal flow, until a validation reply has
            // been stored. After that every branch returns true, so each message is treated as
            // handled here.
            if (webBrowser?.Document == null) return false;
            bool resultadoSimilaresRecebido = !string.IsNullOrEmpty(_lastRubricasSimilaresJson) && _validationResultReceived;
            if (!resultadoSimilaresRecebido) return false;

            // Fluxo de Rubricas: Não seguir / Listar / Alterar
            if (ChatIntent.IsNaoSeguir(trimmedMessage))
            {
                // Intents are tested in this order: not proceed, list, alter, register. A message
                // matching several intents goes to the first one. Here the user text is echoed,
                // the closing message is shown and the chat is disabled before the input is
                // cleared.
                InjectMessage(webBrowser, "user", trimmedMessage, false, true);
                InjectMessage(webBrowser, "assistant", ChatUIHelperRubricas.ChatFinalizadoMessage, false, false);
                onDisableChat();
                RunEval(webBrowser, clearInputScript);
                return true;
            }

            if (ChatIntent.IsListar(trimmedMessage))
            {
                InjectMessage(webBrowser, "user", trimmedMessage, false, true);
                // The list is rendered from the stored JSON, so it can be shown again any number
                // of times and the chat stays enabled.
                string listHtml = ChatStyleRubricas.RenderRubricasList(_lastRubricasSimilaresJson);
                string assistantContent = BuildAssistantContentForListarRubricas(listHtml);
                InjectMessage(webBrowser, "assistant", assistantContent, false, false);
                RunEval(webBrowser, clearInputScript);
                return true;
            }

            // The placeholder is serialized with JsonConvert so that quotes in it cannot break the
            // script. The input is emptied and disabled, and onApply and onDisableChat are not
            // called.
            if (ChatIntent.IsAlterar(trimmedMessage))
            {
                // Limpa e desabilita o input. Nao chamar onApply() nem onDisableChat() para permitir nova mensagem ao agente.
                RunEval(webBrowser,
                    "var input = document.getElementById('chatInput');\r\n" +
                    "                                  if (input) {\r\n" +
                    "                                      input.innerText = ''; input.value = ''; input.textContent = '';\r\n" +
                    "                                      var placeholderText = " + Newtonsoft.Json.JsonConvert.SerializeObject(placeholder) + ";\r\n" +
                    "                                      input.setAttribute('data-placeholder', placeholderText);\r\n" +
                    "                                      input.setAttribute('placeholder', placeholderText);\r\n" +
                    "                                      if (typeof window.updateDataPlaceholder === 'function') window.updateDataPlaceholder(placeholderText);\r\n" +
                    "                                      if (typeof setChatInputEnabled === 'function') setChatInputEnabled(false);\r\n" +
                    "                                      input.blur();\r\n" +
                    "                                      if (typeof resetChatInputHeight === 'function') resetChatInputHeight();\r\n" +
                    "                                  }");
                // The raw text is forwarded unchanged through onSendMessageFromScript, so the
                // change request leaves this helper as a normal message.
                onSendMessageFromScript(trimmedMessage);
                return true;
            }

            // The order is echo, "Pensando" indicator, onApply, then the pending flag. Because the
            // flag is set only after onApply returns, onApply still sees the previous flag value
            // if it reads it synchronously.
            if (ChatIntent.IsCadastrar(trimmedMessage))
            {
                InjectMessage(webBrowser, "user", trimmedMessage, false, true);
                ShowTypingIndicator(webBrowser, "Pensando");
                onApply();
                _rubricaCadastroPendente = true;
                // In string.Format, doubled braces produce literal braces, and {0} inserts the
                // JSON-encoded placeholder three times. Unlike the alter path, this script does
                // not disable the input.
                RunEval(webBrowser, string.Format(
                    "var input = document.getElementById('chatInput');" +
                    " if (input) {{" +
                    " input.innerText = ''; input.value = ''; input.textContent = '';" +
                    " input.setAttribute('data-placeholder', {0});" +
                    " input.setAttribute('placeholder', {0});" +
                    " if (typeof window.updateDataPlaceholder === 'function') window.updateDataPlaceholder({0});" +
                    " }}" +
                    " if (typeof resetChatInputHeight === 'function') resetChatInputHeight();",
                    Newtonsoft.Json.JsonConvert.SerializeObject(placeholder)));
                return true;
            }

            // Any other text is echoed and answered with the base not-understood message. True is
            // still returned, so the message counts as handled.
            InjectMessage(webBrowser, "user", trimmedMessage, false, true);
            InjectMessage(webBrowser, "assistant", NaoCompreendeuMessage, false, false);
            RunEval(webBrowser, clearInputScript);
            return true;
        }

        /// <summary>
        /// Does nothing for a missing document or an empty script. Any exception from InvokeScript
        /// is caught and ignored, so a failing script changes nothing on the C# side.
        /// </summary>
        private static void RunEval(WebBrowser webBrowser, string script)
        {
            if (webBrowser?.Document == null || string.IsNullOrEmpty(script)) return;
            try { webBrowser.Document.InvokeScript("eval", new object[] { script }); } catch { }
        }

        /// <summary>
        /// The inline handler disables the button after the first click, then writes the base64
        /// value into hiddenFormulaContext and confirmRubricaValidate into hiddenAction. Base64 has
        /// no quote characters that could end the attribute value early.
        /// </summary>
        private static string BuildRubricaCadastrarValidateButton(string rubricaJsonBase64)
        {
            // O botão apenas grava o JSON e a ação confirmRubricaValidate em campos ocultos da página;
            // o envio é feito pelo ChatForm, para evitar que o agente receba o JSON em texto.
            return "<div class=\"rubrica-cadastrar-btn-wrapper\" style=\"display:flex;justify-content:flex-start;margin-top:0.5rem;\">" +
                   "<button type=\"button\" class=\"rubrica-cadastrar-btn\" data-rubrica-action=\"validate\" data-rubrica-json-base64=\"" + (rubricaJsonBase64 ?? string.Empty) + "\" " +
                   "onclick=\"try{this.disabled=true;this.style.opacity='0.6';this.style.cursor='not-allowed';this.style.pointerEvents='none';var b64=this.getAttribute('data-rubrica-json-base64')||'';var hCtx=document.getElementById('hiddenFormulaContext');if(hCtx){hCtx.value=b64;hCtx.setAttribute('value',b64);}var h=document.getElementById('hiddenAction');if(h){h.value='confirmRubricaValidate';h.setAttribute('value','confirmRubricaValidate');}}catch(e){}return false;\" " +
                   "style=\"background-color:#D64000;color:#FFFFFF;border:none;border-radius:6px;padding:8px 18px;font-size:14px;font-weight:600;cursor:pointer;font-family:inherit;line-height:1.4;\">" +
                   "Cadastrar</button></div>";
        }

        /// <summary>
        /// The list HTML is appended as given, so any encoding has to happen in RenderRubricasList.
        /// </summary>
        public static string BuildAssistantContentForListarRubricas(string listHtml)
        {
            return "Segue visualização das rubricas:<br/>" + listHtml;
        }

        /// <summary>
        /// Returns true when the start marker is present, and otherwise whenever some '{' comes
        /// before the last '}'. So "a {x} b" returns true while "}{" returns false.
        /// </summary>
        public override bool ContentHasRubrica(string content)
        {
            if (string.IsNullOrEmpty(content)) return false;
            if (content.IndexOf("RUBRICA_BLOCK_START", StringComparison.Ordinal) >= 0)
                return true;

            int i = content.IndexOf('{');
            int j = content.LastIndexOf('}');
            return (i >= 0 && j > i);
        }

        /// <summary>
        /// Builds the displayed HTML in four steps: detect a valid rubric, strip its JSON, maybe
        /// append the Cadastrar prompt, then run the base processing and restyle the rubric block.
        /// </summary>
        protected override string PreprocessHtmlContent(string content, bool isComplete = true)
        {
            content = content ?? string.Empty;

            // Flag derivada da estrutura do JSON, independentemente de ter markers de rubrica.
            string rubricaNormalizedJson = null;
            // Validity and the normalized JSON are both taken from the raw content, before the
            // JSON block is removed from the displayed text below.
            bool structuralRubricaValida = RubricaResponseParser.HasValidRubricaForCadastro(content);
            if (structuralRubricaValida)
            {
                rubricaNormalizedJson = BelviLor.Core.Utils.RubricaResponseParser.ExtractAndBuildNormalizedJson(content);
            }

            // Se o conteúdo contém JSON de rubrica (markers ou estrutura), remover do texto exibido.
            if (ContentHasRubrica(content))
            {
                // If the remover returns null, the unstripped content is kept.
                content = RubricaResponseParser.RemoveRubricaJsonBlockFromDisplay(content) ?? content;
            }

            // This check stops a second prompt from being added when the text already contains the
            // registration wording or any quest alert.
            bool mensagemJaNoEstiloCadastro =
                content.IndexOf("Para cadastrar a rubrica", StringComparison.OrdinalIgnoreCase) >= 0 ||
                content.IndexOf("type=\"quest\"", StringComparison.Ordinal) >= 0;

            // Para cadastro de rubrica: injetar a mensagem em estilo quest + botão "Cadastrar".
            if (isComplete && ContentHasRubrica(content) && structuralRubricaValida && !mensagemJaNoEstiloCadastro)
            {
                // ContentHasRubrica is tested again on the stripped text, so the button appears
                // only if a marker or a brace pair is still left. An empty normalized JSON
                // produces an empty data attribute.
                string rubricaJsonBase64 = string.IsNullOrEmpty(rubricaNormalizedJson)
                    ? string.Empty
                : Convert.ToBase64String(Encoding.UTF8.GetBytes(rubricaNormalizedJson));
                string bubbleToAppend =
                    RubricaCadastroPromptMessage + "\n" +
                    BuildRubricaCadastrarValidateButton(rubricaJsonBase64);
                // The prompt goes right after the end marker, which the marker's length of 26
                // characters places after the block. For example, a marker at index 40 gives
                // insertPos 66. Without the marker, the prompt is appended at the end.
                int endIdx = content.IndexOf("<!-- RUBRICA_BLOCK_END -->", StringComparison.Ordinal);
                if (endIdx >= 0)
                {
                    int insertPos = endIdx + "<!-- RUBRICA_BLOCK_END -->".Length;
                    content = content.Insert(insertPos, "\n" + bubbleToAppend);
                }
                else
                {
                    content += bubbleToAppend;
                }
            }

            // Executar o fluxo padrão (com bloco quest injetado).
            content = base.PreprocessHtmlContent(content, isComplete);

            // Apenas se o conteúdo retornado contém bloco de rubrica: aplicar estilo especial do bloco.
            if (content.IndexOf("RUBRICA_BLOCK_START", StringComparison.Ordinal) >= 0)
            {
                const string startMarker = "<!-- RUBRICA_BLOCK_START -->";
                const string endMarker = "<!-- RUBRICA_BLOCK_END -->";
                // Only the first start marker and the first end marker are used. For example,
                // start 10 and end 50 give a section of 50 - 10 + 26 = 66 characters, which is
                // styled and put back only if styling changed it.
                int start = content.IndexOf(startMarker, StringComparison.Ordinal);
                int end = content.IndexOf(endMarker, StringComparison.Ordinal);
                if (start >= 0 && end > start)
                {
                    string blockSection = content.Substring(start, end - start + endMarker.Length);
                    string stylized = ChatStyleRubricas.ApplyRubricaBlockStyle(blockSection);
                    if (stylized != blockSection)
                        content = content.Substring(0, start) + stylized + content.Substring(start + blockSection.Length);
                }
            }

            return content;
        }

        /// <summary>
        /// Success needs no action here; failure adds the error alert as a message from the given
        /// sender.
        /// </summary>
        public override void InjectOperationResult(WebBrowser webBrowser, string sender, bool success)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;
            if (success)
                return; // já tratado no TryHandleRubricaValidationResult
            InjectMessage(webBrowser, sender, RubricaCreationErrorMessage, false, false);
        }
    }

    /// <summary>
    /// Static HTML builders for rubric blocks and for the list of similar rubricas shown by the
    /// Listar intent.
    /// </summary>
    public static class ChatStyleRubricas
    {
        public const string RubricaBlockStart = "<!-- RUBRICA_BLOCK_START -->";
        public const string RubricaBlockEnd = "<!-- RUBRICA_BLOCK_END -->";
        /// <summary>
        /// Matches a "Cadastro de Rubrica" title at the start or after line breaks, optionally
        /// wrapped in asterisks and optionally followed by "- text". Group 1 holds the title,
        /// including any asterisks.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex CadastroTitleLineRegex = new System.Text.RegularExpressions.Regex(
            @"(?:^|[\r\n]+)\s*(\**\s*Cadastro de Rubrica\s*\**\s*(?:-\s*[^\r\n]*)?)\s*(?=[\r\n]|$)",
            System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.Compiled);
        private static readonly string RubricaBlockTitleStyle =
            "font-family: 'Source Sans 3', sans-serif; font-size: 16px; font-weight: 600; line-height: normal; color: #1F1F1F; margin: 0 0 0.4rem 0;";
        private const string RubricaListContainerStyle = "font-family: 'Source Sans 3', sans-serif; margin: 0.5rem 0; padding: 0; list-style: none;";
        private static readonly string RubricaLine1Style =
            "font-size: 14px; font-weight: 400; color: #1F1F1F; line-height: 1.4; margin: 0;";
        private const string RubricaItemStyle = "margin-bottom: 1rem; padding: 0;";

        /// <summary>
        /// Replaces each start/end marker pair with an optional title div followed by a highlighted
        /// block. Text outside the pairs is copied unchanged, and a start marker with no end marker
        /// is copied verbatim along with the rest of the text.
        /// </summary>
        public static string ApplyRubricaBlockStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            var sb = new System.Text.StringBuilder();
            int last = 0;
            while (true)
            {
                int start = html.IndexOf(RubricaBlockStart, last, StringComparison.Ordinal);
                if (start < 0)
                {
                    sb.Append(html.Substring(last));
                    break;
                }
                string beforeSegment = html.Substring(last, start - last);
                sb.Append(beforeSegment);
                int contentStart = start + RubricaBlockStart.Length;
                int end = html.IndexOf(RubricaBlockEnd, contentStart, StringComparison.Ordinal);
                if (end < 0)
                {
                    sb.Append(html.Substring(start));
                    break;
                }
                string content = html.Substring(contentStart, end - contentStart).Trim();
                System.Text.RegularExpressions.Match titleMatch = CadastroTitleLineRegex.Match(content);
                string contentWithoutTitle = content;
                string titleBlockHtml = "";
                if (titleMatch.Success)
                {
                    // Asterisks are removed from the title, so "**Cadastro de Rubrica**" becomes
                    // "Cadastro de Rubrica". If nothing is left, the default title is used, and
                    // the title is HTML-encoded.
                    string titleText = titleMatch.Groups[1].Value.Trim();
                    titleText = System.Text.RegularExpressions.Regex.Replace(titleText, @"\*+", "").Trim();
                    if (string.IsNullOrEmpty(titleText))
                        titleText = "Cadastro de Rubrica";
                    titleBlockHtml = "<div class=\"formula-title\" style=\"" + RubricaBlockTitleStyle + "\">" +
                                     System.Net.WebUtility.HtmlEncode(titleText) + "</div>";
                    // With a count of 1, only the first title line is removed; any later matching
                    // lines stay in the body.
                    contentWithoutTitle = CadastroTitleLineRegex.Replace(content, "", 1).Trim();
                }
                string processed = contentWithoutTitle;
                // Alert and comment styling run before newlines become br tags, so both steps
                // still see the original line breaks.
                processed = ChatStyleText.ApplyAlertStyle(processed);
                processed = ChatStyleText.ApplyCommentStyleToHtml(processed);
                processed = processed.Replace("\r\n", "<br/>").Replace("\n", "<br/>").Replace("\r", "<br/>");
                string blockContent = ChatStyleText.WrapWithHighlightBlockStyle(processed);
                string formattedBlock = titleBlockHtml + blockContent;
                sb.Append(formattedBlock);
                // Continuing after the end marker lets several blocks in one string be styled in
                // turn.
                last = end + RubricaBlockEnd.Length;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Renderiza uma lista de rubricas (JSON) como HTML, usando a mesma fonte
        /// (Source Sans 3) e tamanho (14px) das rubricas finalizadas.
        /// </summary>
        public static string RenderRubricasList(string jsonRubricas)
        {
            if (string.IsNullOrWhiteSpace(jsonRubricas))
                return string.Empty;

            // Accepts an object with a "rubricas" array, a bare array, or any other value wrapped
            // into a one-element array; for example, {"codigo":"1"} becomes a one-item list.
            // Unparsable JSON returns an empty string.
            JArray items;
            try
            {
                JToken root = JToken.Parse(jsonRubricas.Trim());
                JObject obj = root as JObject;
                if (obj != null)
                {
                    JArray rubricasArray = obj["rubricas"] as JArray;
                    if (rubricasArray != null)
                    {
                        items = rubricasArray;
                    }
                    else
                    {
                        items = root as JArray ?? new JArray(root);
                    }
                }
                else
                {
                    items = root as JArray ?? new JArray(root);
                }
            }
            catch
            {
                return string.Empty;
            }

            if (items == null || items.Count == 0)
                return string.Empty;

            // If every item is skipped, the result is an empty container div rather than an empty
            // string.
            StringBuilder sb = new StringBuilder();
            sb.Append("<div class=\"rubricas-list\" style=\"").Append(RubricaListContainerStyle).Append("\">");

            foreach (JToken it in items)
            {
                JObject r = it as JObject;
                if (r == null) continue;

                // Each line reads "codigo - descricao", or just descricao when the code is blank.
                // For example, "101" with "Horas" gives "101 - Horas", and "101" with a blank
                // description gives "101 -" after Trim.
                string code = DataTransformer.GetString(r, "codigo");
                string name = DataTransformer.GetString(r, "descricao");
                string line1 = (string.IsNullOrWhiteSpace(code) && string.IsNullOrWhiteSpace(name))
                    ? ""
                    : ((string.IsNullOrWhiteSpace(code) ? name : code + " - " + name).Trim());

                if (string.IsNullOrEmpty(line1))
                    continue;

                sb.Append("<div class=\"rubrica-item\" style=\"").Append(RubricaItemStyle).Append("\">");
                // Uma única linha: Código - Descrição
                sb.Append("<div class=\"rubrica-line1\" style=\"").Append(RubricaLine1Style).Append("\">");
                sb.Append(System.Net.WebUtility.HtmlEncode(line1));
                sb.Append("</div>");
                sb.Append("</div>");
            }

            sb.Append("</div>");
            return sb.ToString();
        }
    }

    /// <summary>
    /// Replaces report empty and error marker pairs with styled divs. The lazy group, combined with
    /// Singleline, crosses line breaks and stops at the nearest end marker.
    /// </summary>
    public static class ChatStyleRelatorios
    {
        public const string RelatorioEmptyStart = "<!-- RELATORIO_EMPTY -->";
        public const string RelatorioEmptyEnd = "<!-- RELATORIO_EMPTY_END -->";
        public const string RelatorioErrorStart = "<!-- RELATORIO_ERROR -->";
        public const string RelatorioErrorEnd = "<!-- RELATORIO_ERROR_END -->";

        private static readonly System.Text.RegularExpressions.Regex RelatorioEmptyRegex = new System.Text.RegularExpressions.Regex(
            System.Text.RegularExpressions.Regex.Escape(RelatorioEmptyStart) + "(.*?)" + System.Text.RegularExpressions.Regex.Escape(RelatorioEmptyEnd),
            System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline);

        private static readonly System.Text.RegularExpressions.Regex RelatorioErrorRegex = new System.Text.RegularExpressions.Regex(
            System.Text.RegularExpressions.Regex.Escape(RelatorioErrorStart) + "(.*?)" + System.Text.RegularExpressions.Regex.Escape(RelatorioErrorEnd),
            System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline);

        /// <summary>
        /// Empty markers are replaced before error markers, and each regex replaces every
        /// non-overlapping pair.
        /// </summary>
        public static string ApplyRelatorioEmptyAndErrorStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            html = RelatorioEmptyRegex.Replace(html, ReplaceEmptyMatch);
            html = RelatorioErrorRegex.Replace(html, ReplaceErrorMatch);
            return html;
        }

        /// <summary>
        /// Blank inner text falls back to a default sentence. Other text is HTML-encoded, so any
        /// markup between the markers is shown as plain text.
        /// </summary>
        private static string ReplaceEmptyMatch(System.Text.RegularExpressions.Match m)
        {
            string msg = m.Groups[1].Value.Trim();
            string inner = string.IsNullOrEmpty(msg) ? "Nenhum conteúdo para exibir." : System.Net.WebUtility.HtmlEncode(msg);
            return "<div class=\"tria-relatorio-empty\" style=\"color: #666; font-size: 14px; margin: 0.4rem 0; padding: 10px 14px; background-color: #F9FAFC; border-radius: 6px; border: 1px solid #E0E0E0;\">" + inner + "</div>";
        }

        private static string ReplaceErrorMatch(System.Text.RegularExpressions.Match m)
        {
            string msg = m.Groups[1].Value.Trim();
            string inner = string.IsNullOrEmpty(msg) ? "Erro ao processar." : System.Net.WebUtility.HtmlEncode(msg);
            return "<div class=\"tria-relatorio-error\" style=\"color: #DC0A0A; font-size: 14px; margin: 0.4rem 0; padding: 10px 14px; background-color: #FEE7E7; border-radius: 6px; border: 1px solid #DC0A0A;\">" + inner + "</div>";
        }
    }

    /// <summary>
    /// Applies the same replacement as ChatStyleRelatorios, but with dashboard markers and
    /// dashboard CSS classes.
    /// </summary>
    public static class ChatStyleDashboard
    {
        public const string DashboardEmptyStart = "<!-- DASHBOARD_EMPTY -->";
        public const string DashboardEmptyEnd = "<!-- DASHBOARD_EMPTY_END -->";
        public const string DashboardErrorStart = "<!-- DASHBOARD_ERROR -->";
        public const string DashboardErrorEnd = "<!-- DASHBOARD_ERROR_END -->";

        private static readonly System.Text.RegularExpressions.Regex DashboardEmptyRegex = new System.Text.RegularExpressions.Regex(
            System.Text.RegularExpressions.Regex.Escape(DashboardEmptyStart) + "(.*?)" + System.Text.RegularExpressions.Regex.Escape(DashboardEmptyEnd),
            System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline);

        private static readonly System.Text.RegularExpressions.Regex DashboardErrorRegex = new System.Text.RegularExpressions.Regex(
            System.Text.RegularExpressions.Regex.Escape(DashboardErrorStart) + "(.*?)" + System.Text.RegularExpressions.Regex.Escape(DashboardErrorEnd),
            System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.Singleline);

        public static string ApplyDashboardEmptyAndErrorStyle(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            html = DashboardEmptyRegex.Replace(html, ReplaceEmptyMatch);
            html = DashboardErrorRegex.Replace(html, ReplaceErrorMatch);
            return html;
        }

        private static string ReplaceEmptyMatch(System.Text.RegularExpressions.Match m)
        {
            string msg = m.Groups[1].Value.Trim();
            string inner = string.IsNullOrEmpty(msg) ? "Nenhum conteúdo para exibir." : System.Net.WebUtility.HtmlEncode(msg);
            return "<div class=\"tria-dashboard-empty\" style=\"color: #666; font-size: 14px; margin: 0.4rem 0; padding: 10px 14px; background-color: #F9FAFC; border-radius: 6px; border: 1px solid #E0E0E0;\">" + inner + "</div>";
        }

        /// <summary>
        /// Like the empty case, a blank message falls back to a default and other text is
        /// HTML-encoded inside the red error box.
        /// </summary>
        private static string ReplaceErrorMatch(System.Text.RegularExpressions.Match m)
        {
            string msg = m.Groups[1].Value.Trim();
            string inner = string.IsNullOrEmpty(msg) ? "Erro ao processar." : System.Net.WebUtility.HtmlEncode(msg);
            return "<div class=\"tria-dashboard-error\" style=\"color: #DC0A0A; font-size: 14px; margin: 0.4rem 0; padding: 10px 14px; background-color: #FEE7E7; border-radius: 6px; border: 1px solid #DC0A0A;\">" + inner + "</div>";
        }
    }
}
