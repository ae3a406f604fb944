/*
 * Drives a chat page hosted in a WinForms WebBrowser by building HTML and JavaScript strings in C#
 * and running them through Document.InvokeScript("eval"). It handles user and assistant messages,
 * streamed answers, typing and upload indicators, enabling of the input, the suggestion panel,
 * error blocks and HTML for PDF export. Assistant text passes through PreprocessHtmlContent before
 * injection, and user text through PreprocessUserMessageContent. UpdateStreamingMessage stores the
 * last completed raw answer in _lastResponseContentForPdf, TryGetLastReportForPdf reads it and
 * ClearConversationHistory resets it. Each browser method returns when the control is null,
 * disposed or has no Document, and swallows script exceptions.
 */
using System;
using System.Globalization;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelviLor.Providers;

namespace BelviLor.UI
{
    /// <summary>
    /// Base helper whose rubric, dashboard and auto-message hooks are virtual and return neutral
    /// values (false, null, default). The browser-facing methods below work on their own. Page
    /// functions such as addMessageToUI are probed with typeof, and a plain DOM fallback runs when
    /// a function is absent.
    /// </summary>
    public class ChatUIHelper
    {
        /// <summary>
        /// Fixed Portuguese texts shown to the user. The session constants are combined into
        /// cause/solution pairs by GetSessionErrorTexts, GetServerErrorCausaSolucao and
        /// ShowServerErrorAndClose.
        /// </summary>
        public const string NaoCompreendeuMessage = "Não foi possível compreender a sua resposta. Me diga novamente o que deseja fazer.";
        public const string ChatFinalizadoMessage = "Chat finalizado. Caso precise de nova ajuda, abra o assistente novamente.";
        /// <summary>
        /// Default cause wherever no status code, error code or detail applies. It is also the
        /// MessageBox fallback when both computed texts come out blank.
        /// </summary>
        public const string MsgErroSessaoIndisponivel = "Não foi possível acessar o assistente de IA devido a indisponibilidade ou erro de comunicação.";
        public const string MsgErroSessaoTenteNovamente = "Por favor, tente novamente mais tarde.";
        public const string MsgErroSessaoTenteReconectar = "Tente reconectar.";
        public const string MsgErroSessaoVerifiquePermissao = "Verifique suas permissões.";
        /// <summary>
        /// Cause/solution pairs with the same shape as the ones GetSessionErrorTexts produces,
        /// ready to pass as customCausa/customSolucao to ShowServerErrorAndClose.
        /// </summary>
        public const string MsgErroCarregamentoCausa = "Houve uma falha ao carregar seus dados";
        public const string MsgErroCarregamentoSolucao = "Por favor, tente novamente mais tarde.";
        public const string MsgErroArquivoNaoEncontradoCausa = "Arquivo não encontrado. Verifique o caminho e tente novamente.";
        public const string MsgErroArquivoNaoEncontradoSolucao = "Por favor, tente novamente mais tarde.";

        /// <summary>
        /// Raw text of the last completed, non-blank streamed answer, stored before any
        /// preprocessing. Partial chunks never overwrite it. TryGetLastReportForPdf returns it as
        /// is, and ClearConversationHistory sets it back to null.
        /// </summary>
        protected string _lastResponseContentForPdf;
        /// <summary>
        /// Null until SetSystemModule is called. No range check is made on the stored code.
        /// </summary>
        protected int? _systemModule;

        /// <summary>
        /// The SVG icons contain double quotes but no single quotes. They are placed inside
        /// single-quoted JavaScript literals after EscapeSvgForJsSingleQuoted, so the inner double
        /// quotes need no escaping.
        /// </summary>
        private static readonly string FeedbackSvgThumbsUp = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"#D64000\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"><path d=\"M14 9V5a3 3 0 0 0-3-3l-4 9v11h11.28a2 2 0 0 0 2-1.7l1.38-9a2 2 0 0 0-2-2.3zM7 22H4a2 2 0 0 1-2-2v-7a2 2 0 0 1 2-2h3\"/></svg>";
        private static readonly string FeedbackSvgThumbsDown = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"#D64000\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"><path d=\"M10 15v4a3 3 0 0 0 3 3l4-9V2H5.72a2 2 0 0 0-2 1.7l-1.38 9a2 2 0 0 0 2 2.3zm7-13h3a2 2 0 0 1 2 2v7a2 2 0 0 1-2 2h-3\"/></svg>";
        private static readonly string FeedbackSvgCopy = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"#D64000\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"><rect width=\"14\" height=\"14\" x=\"8\" y=\"8\" rx=\"2\" ry=\"2\"/><path d=\"M4 16c-1.1 0-2-.9-2-2V6c0-1.1.9-2 2-2h8c1.1 0 2 .9 2 2\"/></svg>";
        private static readonly string FeedbackSvgCheckmark = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"16\" height=\"16\" viewBox=\"0 0 24 24\" fill=\"none\" stroke=\"#387C2B\" stroke-width=\"2\" stroke-linecap=\"round\" stroke-linejoin=\"round\"><polyline points=\"20 6 9 17 4 12\"/></svg>";
        /// <summary>
        /// Three dots that share the typingDot animation with delays of 0 s, 0.2 s and 0.4 s, so
        /// they pulse one after another. The keyframes must come from the page stylesheet; without
        /// them the dots stay still.
        /// </summary>
        private static readonly string TypingDotsHtml = "<span style=\"width: 8px; height: 8px; background: #D64000; border-radius: 50%; animation: typingDot 1.4s infinite ease-in-out; display: inline-block; animation-delay: 0s;\"></span><span style=\"width: 8px; height: 8px; background: #D64000; border-radius: 50%; animation: typingDot 1.4s infinite ease-in-out; display: inline-block; animation-delay: 0.2s;\"></span><span style=\"width: 8px; height: 8px; background: #D64000; border-radius: 50%; animation: typingDot 1.4s infinite ease-in-out; display: inline-block; animation-delay: 0.4s;\"></span>";
        /// <summary>
        /// The !important flags let this inline style win over page rules for display, background,
        /// visibility and opacity. float: left is why the indicator scripts add clear: both spacers
        /// around it.
        /// </summary>
        private static readonly string TypingIndicatorContainerStyle = "display: flex !important; align-items: center; gap: 0.75rem; padding: 0.75rem 1rem; background: white !important; border-radius: 10px; float: left; clear: both; max-width: 80%; box-sizing: border-box; border: 1px solid #F2F2F2; margin-bottom: 1rem; visibility: visible !important; opacity: 1 !important;";

        /// <summary>
        /// Backslashes are doubled before quotes are escaped. In the other order, the backslash
        /// added for each quote would itself be doubled and the quote would end the literal.
        /// Example: a'b\c becomes a\'b\\c. Null or empty input yields an empty string.
        /// </summary>
        private static string EscapeSvgForJsSingleQuoted(string svg)
        {
            if (string.IsNullOrEmpty(svg)) return "";
            return svg.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Builds the label span and the dots container for a typing indicator. The label is
        /// HTML-encoded, so markup in it shows as text. dotsMarginLeft moves the 0.5rem gap: false
        /// puts margin-right on the label, true puts margin-left on the dots.
        /// </summary>
        private static string GetTypingIndicatorInnerHtml(string label, bool dotsMarginLeft = false)
        {
            var labelStyle = "color: #666; font-size: 0.85rem; font-style: italic; margin: 0;" + (dotsMarginLeft ? "" : " margin-right: 0.5rem;");
            var dotsStyle = "display: flex; gap: 4px; align-items: center; margin-left: " + (dotsMarginLeft ? "0.5rem" : "0") + ";";
            var safe = System.Net.WebUtility.HtmlEncode(label ?? string.Empty);
            return "<span class=\"typing-indicator-text\" style=\"" + labelStyle + "\">" + safe + "</span>" +
                "<div class=\"typing-dots\" style=\"" + dotsStyle + "\">" + TypingDotsHtml + "</div>";
        }

        /// <summary>
        /// CSS custom property with a #FFF fallback. It is pasted into single-quoted JavaScript in
        /// the DOM fallback paths, so an override must not return a single quote.
        /// </summary>
        protected string GetMessageBackgroundColor()
        {
            return "var(--surface-neutral-white, #FFF)";
        }

        /// <summary>
        /// Shown through ShowPdfExportSuggestions after every completed streamed answer.
        /// </summary>
        private static readonly string[] PdfExportSuggestionLabels = new[] { "Salvar conversa" };

        /// <summary>
        /// Starts from the generic unavailability cause and "try later", then compares the trimmed
        /// code case-insensitively against six known codes. Unknown, null or whitespace codes keep
        /// the defaults. Example: " unauthorized " matches Unauthorized and yields the
        /// login-failure pair.
        /// </summary>
        private static void GetSessionErrorTexts(string errorCode, out string causa, out string solucao)
        {
            causa = MsgErroSessaoIndisponivel;
            solucao = "Por favor, tente novamente mais tarde.";
            if (string.IsNullOrWhiteSpace(errorCode)) return;
            string c = errorCode.Trim();
            if (c.Equals("InvalidPayload", StringComparison.OrdinalIgnoreCase)) { causa = "Payload inválido"; solucao = "Verifique os campos obrigatórios"; return; }
            if (c.Equals("Unauthorized", StringComparison.OrdinalIgnoreCase)) { causa = "Falha no login"; solucao = "Revise os dados de acesso ao Onvio e tente novamente."; return; }
            if (c.Equals("RateLimitExceeded", StringComparison.OrdinalIgnoreCase)) { causa = "Limite de requisições excedido."; solucao = "Tente novamente em alguns instantes."; return; }
            if (c.Equals("IAProcessingError", StringComparison.OrdinalIgnoreCase)) { causa = "Falha ao processar requisição."; solucao = "Entre em contato com o suporte."; return; }
            if (c.Equals("TimeoutError", StringComparison.OrdinalIgnoreCase)) { causa = "Tempo Limite Excedido"; solucao = "O processamento excedeu o tempo limite permitido para esta categoria de arquivo."; return; }
            if (c.Equals("BadGateway", StringComparison.OrdinalIgnoreCase)) { causa = "Serviço indisponível."; solucao = "Por favor, tente novamente mais tarde."; return; }
        }

        /// <summary>
        /// Renders the error block for a failed session opening. Statuses 400, 401, 403, 404, 500,
        /// 502, 503 and 504 take their cause from ChatProvider.GetHttpStatusDescription. The
        /// solution is reconnect for 401, check permissions for 403, and try later otherwise. Any
        /// other status, such as 429, falls back to mapping errorCode.
        /// </summary>
        private static string BuildSessionOpenErrorHtml(int statusCode, string errorCode, string requestId, string category, string rawError)
        {
            string causa, solucao;
            if (statusCode == 400 || statusCode == 401 || statusCode == 403 || statusCode == 404 || statusCode == 500 || statusCode == 502 || statusCode == 503 || statusCode == 504)
            {
                causa = ChatProvider.GetHttpStatusDescription(statusCode);
                solucao = statusCode == 401 ? MsgErroSessaoTenteReconectar : (statusCode == 403 ? MsgErroSessaoVerifiquePermissao : MsgErroSessaoTenteNovamente);
            }
            else
            {
                GetSessionErrorTexts(errorCode, out causa, out solucao);
            }
            // Cause and solution are HTML-encoded because they go straight into element content.
            string causaHtml = System.Net.WebUtility.HtmlEncode(causa ?? "");
            string solucaoHtml = System.Net.WebUtility.HtmlEncode(solucao ?? "");
            // Only the non-blank parts are joined, each label line ending in a newline. Example:
            // requestId "r1", blank category and rawError "x" give "request_id: r1\nx". When all
            // three are blank the tooltip is empty and the icon gets no title.
            string tooltip = (string.IsNullOrWhiteSpace(requestId) ? "" : "request_id: " + requestId + "\n") + (string.IsNullOrWhiteSpace(category) ? "" : "categoria: " + category + "\n") + (string.IsNullOrWhiteSpace(rawError) ? "" : rawError);
            // Encoded again so quotes and angle brackets can sit inside the title attribute.
            string tooltipHtml = System.Net.WebUtility.HtmlEncode(tooltip);
            string iconChar = "!";
            var sb = new StringBuilder();
            sb.Append("<div class=\"tria-session-error\" style=\"")
                .Append("margin: 0.5rem 0; padding: 0.75rem 0.5rem; border-radius: 8px; ")
                .Append("font-family: var(--fontFamily-Source-Sans-3, \"Source Sans 3\"), Segoe UI, Arial, sans-serif; line-height: 1.35; min-width: 10em; box-sizing: border-box;")
                .Append("background-color: #F5F5F5; border-left: 4px solid #6B7280;")
                .Append(" display: flex; flex-direction: column; align-items: center; text-align: center;\">");
            // The help cursor is added only when there is tooltip text to hover over.
            string iconStyle = "display: flex; align-items: center; justify-content: center; width: 36px; height: 36px; border-radius: 50%; background-color: #E5E7EB; border: 2px solid #9CA3AF; color: #374151; font-size: 18px; font-weight: 700; margin: 0 auto 10px auto; flex-shrink: 0; box-shadow: 0 2px 6px rgba(0,0,0,0.2);" + (string.IsNullOrWhiteSpace(tooltipHtml) ? "" : "; cursor: help;");
            // With a tooltip, the icon carries the title and an aria-label so the details are
            // reachable. Without one it is hidden from assistive technology.
            if (!string.IsNullOrWhiteSpace(tooltipHtml))
                sb.Append("<span class=\"tria-session-error-icon\" style=\"").Append(iconStyle).Append("\" title=\"").Append(tooltipHtml).Append("\" aria-label=\"Detalhes do erro\">").Append(iconChar).Append("</span>");
            else
                sb.Append("<span class=\"tria-session-error-icon\" style=\"").Append(iconStyle).Append("\" aria-hidden=\"true\">").Append(iconChar).Append("</span>");
            sb.Append("<div class=\"tria-session-error-text\">");
            // The cause is clamped to two lines with an ellipsis. The solution on the next line is
            // kept to a single unwrapped line.
            sb.Append("<p class=\"tria-session-error-causa\" style=\"margin: 0 0 0.25rem 0; font-weight: 600; color: #374151; display: -webkit-box; -webkit-line-clamp: 2; -webkit-box-orient: vertical; overflow: hidden; text-overflow: ellipsis; text-align: center;\">").Append(causaHtml).Append("</p>");
            sb.Append("<p class=\"tria-session-error-solucao\" style=\"margin: 0; color: #6B7280; white-space: nowrap; overflow: hidden; text-overflow: ellipsis; text-align: center;\">").Append(solucaoHtml).Append("</p>");
            sb.Append("</div></div>");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the same block as BuildSessionOpenErrorHtml, with the same classes and inline
        /// styles, but from given texts and without a tooltip. A style change in one builder needs
        /// the same change in the other for both error views to match.
        /// </summary>
        private static string BuildSessionErrorHtmlFromMessage(string causa, string solucao)
        {
            string causaHtml = System.Net.WebUtility.HtmlEncode(causa ?? "");
            string solucaoHtml = System.Net.WebUtility.HtmlEncode(solucao ?? "");
            var sb = new StringBuilder();
            sb.Append("<div class=\"tria-session-error\" style=\"")
                .Append("margin: 0.5rem 0; padding: 0.75rem 0.5rem; border-radius: 8px; ")
                .Append("font-family: var(--fontFamily-Source-Sans-3, \"Source Sans 3\"), Segoe UI, Arial, sans-serif; line-height: 1.35; min-width: 10em; box-sizing: border-box;")
                .Append("background-color: #F5F5F5; border-left: 4px solid #6B7280;")
                .Append(" display: flex; flex-direction: column; align-items: center; text-align: center;\">");
            sb.Append("<span class=\"tria-session-error-icon\" style=\"")
                .Append("display: flex; align-items: center; justify-content: center; width: 36px; height: 36px; border-radius: 50%; ")
                .Append("background-color: #E5E7EB; border: 2px solid #9CA3AF; color: #374151; font-size: 18px; font-weight: 700; ")
                .Append("margin: 0 auto 10px auto; flex-shrink: 0; box-shadow: 0 2px 6px rgba(0,0,0,0.2);")
                .Append("\" aria-hidden=\"true\">!</span>");
            sb.Append("<div class=\"tria-session-error-text\">");
            sb.Append("<p class=\"tria-session-error-causa\" style=\"margin: 0 0 0.25rem 0; font-weight: 600; color: #374151; display: -webkit-box; -webkit-line-clamp: 2; -webkit-box-orient: vertical; overflow: hidden; text-overflow: ellipsis; text-align: center;\">").Append(causaHtml).Append("</p>");
            sb.Append("<p class=\"tria-session-error-solucao\" style=\"margin: 0; color: #6B7280; white-space: nowrap; overflow: hidden; text-overflow: ellipsis; text-align: center;\">").Append(solucaoHtml).Append("</p>");
            sb.Append("</div></div>");
            return sb.ToString();
        }

        #region Virtual: ações e extensão (implementação real só na Dashboard)

        /// <summary>
        /// Returns false by default. This makes AfterUpdateStreamingMessage stop before injecting
        /// formula copy buttons.
        /// </summary>
        public virtual bool ContentHasFormula(string content)
        {
            return false;
        }

        public virtual bool ContentHasRubrica(string content)
        {
            return false;
        }

        public virtual void OnContextFileUploaded(byte[] fileBytes, string fileName, string contentType)
        {
        }

        /// <summary>
        /// The base has no formula to copy and returns null.
        /// </summary>
        public virtual string CopyLastFormulaToClipboard(System.Windows.Forms.WebBrowser webBrowser)
        {
            return null;
        }

        public virtual string GetLastRubricasSimilaresJson()
        {
            return null;
        }

        /// <summary>
        /// The base keeps no rubric state. The matching setters below do nothing, so a Set followed
        /// by a Get still returns false or null.
        /// </summary>
        public virtual bool GetRubricaCadastroPendente()
        {
            return false;
        }

        public virtual string GetPendingRubricaNormalizedJson()
        {
            return null;
        }

        public virtual bool GetValidationResultReceived() { return false; }

        public virtual void SetPendingRubricaFromStreaming(string msg, string streamingId, string normalizedJson) { }

        public virtual void SetValidationResultReceived(bool value) { }

        public virtual void SetRubricaCadastroPendente(bool value) { }

        /// <summary>Atualiza o subtítulo dinamicamente via JavaScript.</summary>
        public static void UpdateSubtitleInBrowser(WebBrowser webBrowser, string subtitle)
        {
            // An empty subtitle returns early, so this method can set the subtitle but never clear
            // it.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null || string.IsNullOrEmpty(subtitle))
                return;

            try
            {
                // The subtitle becomes a JavaScript string literal through JSON serialization,
                // which escapes quotes, backslashes and line breaks. If #triaSubtitle is not yet
                // in the page, one retry runs 500 ms later. That retry sets the text, class and
                // display but not visibility.
                var updateScript = @"
                    (function() {
                        try {
                            var subtitleEl = document.getElementById('triaSubtitle');
                            if (subtitleEl) {
                                var subtitleText = " + Newtonsoft.Json.JsonConvert.SerializeObject(subtitle) + @";
                                subtitleEl.textContent = subtitleText;
                                subtitleEl.classList.add('has-content');
                                subtitleEl.style.display = 'block';
                                subtitleEl.style.visibility = 'visible';
                            } else {
                                setTimeout(function() {
                                    var el = document.getElementById('triaSubtitle');
                                    if (el) {
                                        var subtitleText = " + Newtonsoft.Json.JsonConvert.SerializeObject(subtitle) + @";
                                        el.textContent = subtitleText;
                                        el.classList.add('has-content');
                                        el.style.display = 'block';
                                    }
                                }, 500);
                            }
                        } catch(e) {
                        }
                    })();
                ";

                // Any COM or script error is dropped, so a page that has not loaded simply misses
                // the update.
                webBrowser.Document.InvokeScript("eval", new object[] { updateScript });
            }
            catch (Exception)
            {
                // Silenciar erros de invocação (página pode não estar carregada ainda)
            }
        }

        /// <summary>Atualiza o placeholder do chat dinamicamente via JavaScript.</summary>
        public static void UpdatePlaceholderInBrowser(WebBrowser webBrowser, string placeholder)
        {
            // Unlike the subtitle, an empty or null placeholder is applied, which clears the hint.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            var safePlaceholder = (placeholder ?? string.Empty);

            try
            {
                // The text is written to data-placeholder and to placeholder, and passed to
                // window.updateDataPlaceholder when the page defines it. When the input is empty,
                // the placeholder attribute is removed and set again 10 ms later. If #chatInput is
                // missing, one retry runs after 200 ms and sets only the two attributes.
                var updateScript = @"
                    (function() {
                        try {
                            var input = document.getElementById('chatInput');
                            if (input) {
                                var placeholderText = " + Newtonsoft.Json.JsonConvert.SerializeObject(safePlaceholder) + @";
                                input.setAttribute('data-placeholder', placeholderText);
                                if (typeof window.updateDataPlaceholder === 'function') {
                                    window.updateDataPlaceholder(placeholderText);
                                }
                                input.setAttribute('placeholder', placeholderText);
                                if (!input.value || input.value.trim() === '') {
                                    input.removeAttribute('placeholder');
                                    setTimeout(function() {
                                        input.setAttribute('placeholder', placeholderText);
                                    }, 10);
                                }
                            } else {
                                setTimeout(function() {
                                    var el = document.getElementById('chatInput');
                                    if (el) {
                                        var placeholderText = " + Newtonsoft.Json.JsonConvert.SerializeObject(safePlaceholder) + @";
                                        el.setAttribute('data-placeholder', placeholderText);
                                        el.setAttribute('placeholder', placeholderText);
                                    }
                                }, 200);
                            }
                        } catch(e) {
                        }
                    })();
                ";

                webBrowser.Document.InvokeScript("eval", new object[] { updateScript });
            }
            catch (Exception)
            {
                // Silenciar erros de invocação (página pode não estar carregada ainda)
            }
        }

        /// <summary>Trata o resultado da validação de rubrica; a Dashboard implementa as regras de rubrica.</summary>
        public virtual RubricaValidationHandling TryHandleRubricaValidationResult(System.Windows.Forms.WebBrowser webBrowser, JObject obj)
        {
            // The default struct has Handled, SetFormulaWarning and CallApply all false.
            return default;
        }

        /// <summary>
        /// Wraps the agent text in a small JSON object. isError is checked first, so even an empty
        /// error gives {"erro": ""}. A blank non-error gives {"vazio": true}. Otherwise "hi"
        /// becomes {"content": "hi"}. Serializing through JsonConvert escapes quotes and line
        /// breaks inside the value.
        /// </summary>
        public virtual string GetParsedJsonFromAgentResponse(string fullContent, bool isError)
        {
            if (isError)
                return "{\"erro\": " + Newtonsoft.Json.JsonConvert.SerializeObject(fullContent ?? "") + "}";
            if (string.IsNullOrWhiteSpace(fullContent))
                return "{\"vazio\": true}";
            return "{\"content\": " + Newtonsoft.Json.JsonConvert.SerializeObject(fullContent) + "}";
        }

        /// <summary>Fluxo de rubrica ao usuário clicar em Chat. Retorna true se tratou a mensagem; a Dashboard implementa fórmula, Solicitar Cadastro e Sim.</summary>
        public virtual bool TryHandleRubricaUserMessage(
            System.Windows.Forms.WebBrowser webBrowser,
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
            // False means the message was not consumed here. The base never takes any of the
            // callbacks.
            return false;
        }

        /// <summary>Fluxo de dashboard ao usuário clicar em Chat. Retorna true se tratou a mensagem (não encaminhar ao backend agora); a Dashboard implementa o tratamento.</summary>
        public virtual bool TryHandleDashboardUserMessage(
            System.Windows.Forms.WebBrowser webBrowser,
            string trimmedMessage,
            string clearInputScript,
            Action onReenableChat,
            Action<string> onValidateContent,
            Action<string> onSendMessageFromScript)
        {
            // As with the rubric hook, false leaves the message to the normal send path.
            return false;
        }
        #endregion

        #region Helpers para geração de HTML (compartilhados)

        /// <summary>Pré-processa o conteúdo HTML para remover tags inválidas e limpar o HTML</summary>
        protected virtual string PreprocessHtmlContent(string content, bool isComplete = true)
        {
            // Turns assistant text into display HTML in a fixed order. First, stray or
            // double-encoded strong tags are repaired and blank lines collapsed. Next come the
            // ChatStyleText spacing and alert-block wrappers, then a full entity decode, then
            // styling. Finally the remaining newlines become <br/>, icons are wrapped in spans and
            // strong tags are restored.
            content = content ?? string.Empty;
            
            // STEP 0: Reverter dupla codificação que vem do backend (&lt;strong&gt; → <strong>)
            content = content.Replace("&lt;strong&gt;", "<strong>").Replace("&lt;/strong&gt;", "</strong>");
            
            // STEP 1: Reparar tags strong órfãs (strong> sem < do início)
            content = System.Text.RegularExpressions.Regex.Replace(content, @"(?<!</?)strong>", "<strong>");
            
            // STEP 2: Normalizar quebras de linha para \n
            content = content.Replace("\r\n", "\n").Replace("\r", "\n");
            
            // STEP 3: Colapsar quebras de linha consecutivas em uma só
            content = System.Text.RegularExpressions.Regex.Replace(content, @"\n{2,}", "\n");
            
            // The block-spacing pass may add newlines again, which is why a second collapse
            // follows.
            content = ChatStyleText.EnsureBlockSpacing(content);
            
            // STEP 3.5: Colapsar qualquer \n{3,} que possa restar nas fronteiras de blocos entre-tags
            content = System.Text.RegularExpressions.Regex.Replace(content, @"\n{3,}", "\n\n");
            
            // The three alert-block wrappers run while entities are still encoded, before the
            // decode loop.
            content = ChatStyleText.WrapPlainObservacaoInAlertBlock(content);

            content = ChatStyleText.WrapTextAlertObsInAlertBlock(content);

            content = ChatStyleText.WrapTextAlertImportanteInAlertBlock(content);

            // Decodes HTML entities until the text stops changing. Example: "&amp;lt;b&amp;gt;"
            // becomes "&lt;b&gt;", then "<b>", then stays the same and the loop exits. Each pass
            // that changes something replaces an entity with a shorter string, so the text shrinks
            // and the loop always ends.
            while (true)
            {
                var decoded = WebUtility.HtmlDecode(content);
                if (decoded == content)
                    break;
                content = decoded;
            }
            
            // Styling runs on the fully decoded HTML, followed by removal of newlines that sit
            // between block elements.
            content = ChatStyleText.ApplyStyles(content);
            content = ChatStyleText.CollapseNewlinesBetweenBlockElements(content);
            
            // Newlines still present become <br/> line breaks. The check skips the three Replace
            // calls when there is nothing to convert.
            if (content.IndexOf('\n') >= 0 || content.IndexOf('\r') >= 0)
            {
                content = content.Replace("\r\n", "<br/>").Replace("\n", "<br/>").Replace("\r", "<br/>");
            }
            
            // Depois aplicar os ícones com tamanho maior
            content = content.Replace("✅", "<span class=\"chat-icon chat-icon-success\" aria-hidden=\"true\">✅</span>");
            content = content.Replace("✓", "<span class=\"chat-icon chat-icon-success\" aria-hidden=\"true\">✓</span>");
            content = content.Replace("✔", "<span class=\"chat-icon chat-icon-success\" aria-hidden=\"true\">✔</span>");
            // The optional U+FE0F selector is consumed, so "⚠" with or without it ends up as a
            // bare "⚠" inside the warning span.
            content = System.Text.RegularExpressions.Regex.Replace(content, "⚠\uFE0F?", "<span class=\"chat-icon chat-icon-warning\" aria-hidden=\"true\">⚠</span>");
            content = content.Replace("📋", "<span class=\"chat-icon chat-icon-info\" aria-hidden=\"true\">📋</span>");

            // Restoring strong tags comes last, after the icon spans, and metric cards then have
            // strong removed.
            content = ChatStyleText.RestoreStrongTags(content);
            content = ChatStyleText.StripStrongInMetricCards(content);

            return content;
        }

        /// <summary>
        /// Post-step for a streamed message. It works only on completion and only when
        /// ContentHasFormula is true, so in the base it always returns at the second check. It
        /// receives the already preprocessed content from UpdateStreamingMessage.
        /// </summary>
        protected virtual void AfterUpdateStreamingMessage(WebBrowser webBrowser, string streamingId, string content, bool isComplete)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null || !isComplete)
                return;
            if (!ContentHasFormula(content))
                return;

            try
            {
                // The id is escaped for the single-quoted getElementById literal, backslash first.
                var id = (streamingId ?? "").Replace("\\", "\\\\").Replace("'", "\\'");
                // Looks up the message by id and hands its .message-content to
                // window.injectFormulaCopyButtons when the page defines that function.
                var injectScript = @"
                    (function(){
                        try {
                            var el = document.getElementById('" + id + @"');
                            if (el) {
                                var contentDiv = el.querySelector('.message-content');
                                if (contentDiv && typeof window.injectFormulaCopyButtons === 'function')
                                    window.injectFormulaCopyButtons(contentDiv);
                            }
                        } catch(e) {}
                    })();
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { injectScript });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Produces PDF-ready HTML from raw assistant text. The same preprocessing as the chat view
        /// runs first, then HTML comments such as alert markers are removed, then leftover double
        /// encoding is undone.
        /// </summary>
        public virtual string GetStyledHtmlForPdf(string rawContent)
        {
            var content = PreprocessHtmlContent(rawContent ?? string.Empty, isComplete: true);
            // Singleline lets "." span line breaks, so comments over several lines are removed
            // too. The lazy ".*?" removes each comment on its own. Example: "a<!--x-->b<!--y-->c"
            // becomes "abc" rather than losing "b".
            content = System.Text.RegularExpressions.Regex.Replace(
                content ?? string.Empty,
                "<!--.*?-->",
                string.Empty,
                System.Text.RegularExpressions.RegexOptions.Singleline);
            content = CleanDoubleEncodingForPdf(content);
            return content;
        }

        /// <summary>Desencapa tags de formatação que vieram com dupla codificação.</summary>
        private static string CleanDoubleEncodingForPdf(string html)
        {
            if (string.IsNullOrEmpty(html)) return html;
            html = html.Replace("&lt;em&gt;", "<em>").Replace("&lt;/em&gt;", "</em>");
            html = html.Replace("&lt;strong&gt;", "<strong>").Replace("&lt;/strong&gt;", "</strong>");
            html = html.Replace("&lt;br&gt;", "<br>").Replace("&lt;br/&gt;", "<br/>");
            // Turns a doubly encoded numeric reference back into a single one. Example:
            // "&amp;#39;" becomes "&#39;" and "&amp;#x41;" becomes "&#x41;".
            html = System.Text.RegularExpressions.Regex.Replace(html, @"&amp;(#\d+;)", "&$1");
            html = System.Text.RegularExpressions.Regex.Replace(html, @"&amp;(#x[\da-fA-F]+;)", "&$1");
            return html;
        }

        #endregion

        #region Virtual: auto-envio da primeira mensagem (submodo, contexto)

        /// <summary>Sobrescrever na Dashboard: retorna a mensagem a ser enviada automaticamente ao abrir o chat.</summary>
        public virtual string GetInitialMessageToSend()
        {
            // The base has no automatic first message and returns null.
            return null;
        }

        /// <summary>
        /// Monta automaticamente a primeira mensagem do chat com base no submodo e no contexto.
        /// Retorna null se não houver monitoramento automático para o submodo.
        /// </summary>
        public virtual string GetAutoInitialMessage(string submode, object context = null)
        {
            // Null means no automatic message exists for the given submode. The context argument
            // is ignored in the base.
            return null;
        }

        /// <summary>True enquanto o host está aguardando o resultado da validação de arquivo do dashboard.</summary>
        public virtual bool GetWaitingDashboardValidateResult()
        {
            // The base never waits for a dashboard validation, so the Try-notify hooks below
            // return false.
            return false;
        }

        public virtual void SetWaitingDashboardValidateResult(bool value)
        {
        }

        /// <summary>Se aguardando notificação da dashboard com payload de paths, executa o pipeline (anexar + enviar inicial); retorna true se tratou.</summary>
        public virtual bool TryDashboardNotifyValidationRawPaths(
            System.Windows.Forms.WebBrowser webBrowser,
            string payloadTrimmed,
            Action<string[]> runAttachContextPipelineSendInitial)
        {
            // False means the payload was not handled and the attach-and-send pipeline callback
            // was not invoked.
            return false;
        }

        /// <summary>Se aguardando, processa o JObject da validação do arquivo e executa o pipeline; retorna true se tratou.</summary>
        public virtual bool TryDashboardNotifyValidationFromJsonObject(
            System.Windows.Forms.WebBrowser webBrowser,
            JObject validationObject,
            Action<string[]> runAttachContextPipelineSendInitial)
        {
            return false;
        }

        /// <summary>Resultado de operação do chat. Apenas mensagem de sucesso/atenção.</summary>
        public virtual void InjectOperationResult(System.Windows.Forms.WebBrowser webBrowser, string sender, bool success)
        {
        }

        #endregion

        #region Injeção de mensagens

        /// <summary>Pré-processa o conteúdo de mensagens do usuário: escapa HTML e preserva quebras de linha</summary>
        protected virtual string PreprocessUserMessageContent(string content)
        {
            // Escapes user text so it is shown literally, then turns line breaks into <br/>. "&"
            // must be replaced first, or the "&" in a new "&lt;" would become "&amp;lt;". Example:
            // "a<b & c\nd" becomes "a&lt;b &amp; c<br/>d".
            content = content ?? string.Empty;
            
            // Escapar caracteres HTML especiais para evitar interpretação como HTML
            content = content.Replace("&", "&amp;")
                            .Replace("<", "&lt;")
                            .Replace(">", "&gt;");
            
            // Converter quebras de linha para <br/> (todas as variantes)
            // IMPORTANTE: fazer DEPOIS do escape para não escapar as quebras
            content = content.Replace("\r\n", "<br/>")
                            .Replace("\n", "<br/>")
                            .Replace("\r", "<br/>");
            
            return content;
        }

        /// <summary>
        /// Appends one complete message, either through the page's addMessageToUI or by building
        /// the DOM directly. With rawHtml the content is inserted as given. Otherwise "user" text
        /// is escaped and any other sender goes through PreprocessHtmlContent. Sender is pasted
        /// unescaped into a JavaScript literal and a class name; this file passes only "user" and
        /// "assistant".
        /// </summary>
        public virtual void InjectMessage(WebBrowser webBrowser, string sender, string content, bool rawHtml = false, bool showFeedbackButtons = true)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                if (!rawHtml)
                {
                    if (sender == "user")
                        content = PreprocessUserMessageContent(content ?? string.Empty);
                    else
                        content = PreprocessHtmlContent(content ?? string.Empty, isComplete: true);
                }
                
                // Base64 over UTF-8 keeps quotes, backslashes and line breaks from ending the
                // JavaScript string. In the page, atob gives a byte string and
                // decodeURIComponent(escape(...)) turns it back into Unicode. If that fails, the
                // raw byte string is used.
                var safeContent = Convert.ToBase64String(Encoding.UTF8.GetBytes(content ?? string.Empty));

                // Decode base64 UTF-8 e entidades HTML (duplo-encode do backend) antes de exibir
                var hideFeedbackStr = (showFeedbackButtons == false && sender == "assistant") ? "true" : "false";
                // __dec decodes entities in a loop until stable, like the C# loop. It is not run
                // for "user", because it would undo PreprocessUserMessageContent and let user text
                // render as HTML. The fallback adds an HH:MM:SS local timestamp and, for assistant
                // messages, feedback buttons whose click does nothing. The copy button strips
                // script and style from a clone, copies innerText through a hidden textarea, and
                // shows a checkmark for 2000 ms. The original icon is saved once and the pending
                // timer cleared, so quick repeated clicks still restore the original icon.
                var decodeContentJs = @"
                    try {
                        var __p = (function() { var b = atob(""" + safeContent + @"""); try { return decodeURIComponent(escape(b)); } catch(e) { return b || ''; } })();
                        var __dec = function(s) { if (!s) return ''; var p; do { p = s; s = s.replace(/&amp;/g,'&').replace(/&lt;/g,'<').replace(/&gt;/g,'>').replace(/&#(\d+);/g,function(_,n){ return String.fromCharCode(parseInt(n,10)); }).replace(/&#x([0-9a-fA-F]+);/g,function(_,h){ return String.fromCharCode(parseInt(h,16)); }); } while (p !== s); return s; };
                        " + (sender == "user" ? "" : "__p = __dec(__p);") + @"
                        if (typeof window.addMessageToUI === 'function') {
                            window.addMessageToUI('" + sender + @"', __p, { hideFeedback: " + hideFeedbackStr + @" });
                            try { if (typeof window.hideWelcomeMessage === 'function') window.hideWelcomeMessage(); } catch(e2) {}
                        } else {
                            var messagesArea = document.getElementById('messagesArea');
                            if (messagesArea) {
                                var div = document.createElement('div');
                                div.className = 'chat-message " + sender + @"';
                                div.style.backgroundColor = '" + GetMessageBackgroundColor() + @"';
                                div.innerHTML = '<div class=""message-content"">' + __p + '</div>';
                                " + (sender == "assistant" ? @"
                                if (" + hideFeedbackStr + @") div.setAttribute('data-no-feedback', 'true');
                                var timestampContainer = document.createElement('div');
                                timestampContainer.className = 'message-timestamp-container';
                                timestampContainer.style.cssText = 'display: flex !important; align-items: center; justify-content: space-between; width: 100%; margin-top: 6px; gap: 8px; visibility: visible !important; opacity: 1 !important;';
                                
                                var timestampDiv = document.createElement('div');
                                timestampDiv.className = 'message-timestamp';
                                var now = new Date();
                                var hours = now.getHours();
                                var minutes = now.getMinutes();
                                var seconds = now.getSeconds();
                                timestampDiv.textContent = (hours < 10 ? '0' : '') + hours + ':' + (minutes < 10 ? '0' : '') + minutes + ':' + (seconds < 10 ? '0' : '') + seconds;
                                timestampContainer.appendChild(timestampDiv);
                                
                                var feedbackDiv = document.createElement('div');
                                feedbackDiv.className = 'message-feedback';
                                feedbackDiv.style.cssText = 'display: flex !important; align-items: center; justify-content: flex-end; gap: 8px; visibility: visible !important; opacity: 1 !important;';
                                if (!" + hideFeedbackStr + @") {
                                var thumbsUpBtn = document.createElement('button');
                                thumbsUpBtn.className = 'feedback-btn feedback-thumbs-up';
                                thumbsUpBtn.setAttribute('aria-label', 'Feedback positivo');
                                thumbsUpBtn.style.cssText = 'background: transparent; border: none; padding: 4px; cursor: pointer; display: flex !important; width: 24px; height: 24px; border-radius: 4px; visibility: visible !important; opacity: 1 !important;';
                                thumbsUpBtn.innerHTML = '" + EscapeSvgForJsSingleQuoted(FeedbackSvgThumbsUp) + @"';
                                thumbsUpBtn.onclick = function(e) { e.preventDefault(); e.stopPropagation(); return false; };
                                var thumbsDownBtn = document.createElement('button');
                                thumbsDownBtn.className = 'feedback-btn feedback-thumbs-down';
                                thumbsDownBtn.setAttribute('aria-label', 'Feedback negativo');
                                thumbsDownBtn.style.cssText = 'background: transparent; border: none; padding: 4px; cursor: pointer; display: flex !important; width: 24px; height: 24px; border-radius: 4px; visibility: visible !important; opacity: 1 !important;';
                                thumbsDownBtn.innerHTML = '" + EscapeSvgForJsSingleQuoted(FeedbackSvgThumbsDown) + @"';
                                thumbsDownBtn.onclick = function(e) { e.preventDefault(); e.stopPropagation(); return false; };
                                feedbackDiv.appendChild(thumbsUpBtn);
                                feedbackDiv.appendChild(thumbsDownBtn);
                                }
                                var copyBtn = document.createElement('button');
                                copyBtn.className = 'feedback-btn feedback-copy';
                                copyBtn.setAttribute('aria-label', 'Copiar resposta');
                                copyBtn.style.cssText = 'background: transparent; border: none; padding: 4px; cursor: pointer; display: flex !important; width: 24px; height: 24px; border-radius: 4px; visibility: visible !important; opacity: 1 !important;';
                                copyBtn.innerHTML = '" + EscapeSvgForJsSingleQuoted(FeedbackSvgCopy) + @"';
                                copyBtn.onclick = function(e) { e.preventDefault(); e.stopPropagation(); var b = this; var msg = b.closest ? b.closest('.chat-message') : (function() { var p = b.parentElement; while (p && !(p.classList && p.classList.contains('chat-message'))) p = p.parentElement; return p; })(); var contentEl = msg ? msg.querySelector('.message-content') : null; var plainText = ''; if (contentEl) { var clone = contentEl.cloneNode(true); var scripts = clone.getElementsByTagName('script'); var styles = clone.getElementsByTagName('style'); for (var i = scripts.length - 1; i >= 0; i--) { if (scripts[i].parentNode) scripts[i].parentNode.removeChild(scripts[i]); } for (var j = styles.length - 1; j >= 0; j--) { if (styles[j].parentNode) styles[j].parentNode.removeChild(styles[j]); } plainText = (clone.innerText || clone.textContent || '').trim(); } var ok = false; if (plainText) { try { var ta = document.createElement('textarea'); ta.value = plainText; ta.style.position = 'fixed'; ta.style.left = '-9999px'; document.body.appendChild(ta); ta.select(); ok = document.execCommand('copy'); document.body.removeChild(ta); } catch(err) { } } if (ok) { if (typeof b._origCopyHtml !== 'string') b._origCopyHtml = b.innerHTML; if (b._copyTmr) clearTimeout(b._copyTmr); b.innerHTML = '" + EscapeSvgForJsSingleQuoted(FeedbackSvgCheckmark) + @"'; b._copyTmr = setTimeout(function() { b.innerHTML = b._origCopyHtml; b._copyTmr = null; }, 2000); } return false; };
                                feedbackDiv.appendChild(copyBtn);
                                timestampContainer.appendChild(feedbackDiv);
                                div.appendChild(timestampContainer);
                                " : @"
                                var timestampRow = document.createElement('div');
                                timestampRow.className = 'message-timestamp-row';
                                timestampRow.style.cssText = 'display: flex; align-items: center; margin-top: 4px; min-height: 20px;';
                                var timestampDiv = document.createElement('div');
                                timestampDiv.className = 'message-timestamp';
                                timestampDiv.style.whiteSpace = 'nowrap';
                                var now = new Date();
                                var hours = now.getHours();
                                var minutes = now.getMinutes();
                                var seconds = now.getSeconds();
                                timestampDiv.textContent = (hours < 10 ? '0' : '') + hours + ':' + (minutes < 10 ? '0' : '') + minutes + ':' + (seconds < 10 ? '0' : '') + seconds;
                                timestampRow.appendChild(timestampDiv);
                                div.appendChild(timestampRow);
                                ") + @"
                                messagesArea.appendChild(div);
                                messagesArea.scrollTop = messagesArea.scrollHeight;
                                try { if (typeof window.hideWelcomeMessage === 'function') window.hideWelcomeMessage(); } catch(e2) {}
                            }
                        }
                    } catch(e) {
                    }
                ";
                // A failing script is swallowed and the message is not shown. No retry happens.
                webBrowser.Document.InvokeScript("eval", new object[] { decodeContentJs });
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Injeção de mensagens para Streaming

        /// <summary>Atualiza (ou cria) a mensagem do assistente durante o streaming da resposta.</summary>
        /// <param name="cost">Custo total em dólar(es). O controle de tokens e custo é sempre nesta moeda; apenas a exibição pode depender do país (Brasil, Estados Unidos, Comum).</param>
        /// <param name="inputTokens">Tokens de entrada desta interação (resposta).</param>
        /// <param name="outputTokens">Tokens de resposta desta interação (resposta).</param>
        public virtual void UpdateStreamingMessage(WebBrowser webBrowser, string streamingId, string content, bool isComplete, double? cost = null, int? inputTokens = null, int? outputTokens = null)
        {
            // Creates or refreshes the assistant message with the given id. Each call replaces the
            // message's whole innerHTML, so content must hold the full text so far, not the latest
            // chunk. Cost and token counts go as plain JavaScript arguments, with null when
            // absent.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                // Invariant culture with "F4" always uses a dot, so the number stays one
                // JavaScript argument. A culture comma would split it in two. Example: 0.012345
                // becomes "0.0123".
                var costStr = cost.HasValue ? cost.Value.ToString("F4", CultureInfo.InvariantCulture) : "null";
                var inputTokensStr = inputTokens.HasValue ? inputTokens.Value.ToString() : "null";
                var outputTokensStr = outputTokens.HasValue ? outputTokens.Value.ToString() : "null";

                // The raw text is stored before preprocessing so PDF export can style it on its
                // own. Partial or blank updates leave the previous stored answer.
                if (isComplete && !string.IsNullOrWhiteSpace(content))
                    _lastResponseContentForPdf = content;

                // Preprocessing runs on every chunk, so partial markup is rendered as it arrives.
                content = PreprocessHtmlContent(content ?? string.Empty, isComplete);
                
                // Codificar conteúdo de forma segura para JavaScript
                var safeContent = Convert.ToBase64String(Encoding.UTF8.GetBytes(content ?? string.Empty));
                
                // APENAS injetar via JavaScript - NÃO usar InjectMessage como fallback
                // Isso evita criar mensagens duplicadas
                var decodeStreamingJs = @"
                    try {
                        var __p = (function() { var b = atob(""" + safeContent + @"""); try { return decodeURIComponent(escape(b)); } catch(e) { return b || ''; } })();
                        var __dec = function(s) { if (!s) return ''; var p; do { p = s; s = s.replace(/&amp;/g,'&').replace(/&lt;/g,'<').replace(/&gt;/g,'>').replace(/&#(\d+);/g,function(_,n){ return String.fromCharCode(parseInt(n,10)); }).replace(/&#x([0-9a-fA-F]+);/g,function(_,h){ return String.fromCharCode(parseInt(h,16)); }); } while (p !== s); return s; };
                        __p = __dec(__p);
                        if (typeof window.updateStreamingMessage === 'function') {
                            window.updateStreamingMessage('" + streamingId + @"', __p, " + isComplete.ToString().ToLower() + @", " + costStr + @", " + inputTokensStr + @", " + outputTokensStr + @");
                        } else {
                            var messagesArea = document.getElementById('messagesArea');
                            if (messagesArea) {
                                var typingIndicator = messagesArea.querySelector('.typing-indicator, .typing-indicator-new');
                                if (typingIndicator) typingIndicator.remove();

                                var msgEl = document.getElementById('" + streamingId + @"');
                                if (!msgEl) {
                                    msgEl = document.createElement('div');
                                    msgEl.id = '" + streamingId + @"';
                                    msgEl.className = 'chat-message assistant';
                                    msgEl.style.backgroundColor = '" + GetMessageBackgroundColor() + @"';
                                    messagesArea.appendChild(msgEl);
                                }
                                if (msgEl) {
                                    var contentDiv = msgEl.querySelector('.message-content') || document.createElement('div');
                                    if (!contentDiv.parentNode) {
                                        contentDiv.className = 'message-content';
                                        msgEl.appendChild(contentDiv);
                                    }
                                    contentDiv.innerHTML = __p;
                                    
                                    if (" + isComplete.ToString().ToLower() + @") {
                                        var existingTimestamp = msgEl.querySelector('.message-timestamp-container');
                                        if (!existingTimestamp) {
                                            var timestampContainer = document.createElement('div');
                                            timestampContainer.className = 'message-timestamp-container';
                                            timestampContainer.style.cssText = 'display: flex !important; align-items: center; justify-content: space-between; width: 100%; margin-top: 6px; gap: 8px; visibility: visible !important; opacity: 1 !important;';
                                            
                                            var timestampDiv = document.createElement('div');
                                            timestampDiv.className = 'message-timestamp';
                                            var now = new Date();
                                            var hours = now.getHours();
                                            var minutes = now.getMinutes();
                                            var seconds = now.getSeconds();
                                            timestampDiv.textContent = (hours < 10 ? '0' : '') + hours + ':' + (minutes < 10 ? '0' : '') + minutes + ':' + (seconds < 10 ? '0' : '') + seconds;
                                            timestampContainer.appendChild(timestampDiv);
                                            
                                            var feedbackDiv = document.createElement('div');
                                            feedbackDiv.className = 'message-feedback';
                                            feedbackDiv.style.cssText = 'display: flex !important; align-items: center; justify-content: flex-end; gap: 8px; visibility: visible !important; opacity: 1 !important;';
                                            
                                            var thumbsUpBtn = document.createElement('button');
                                            thumbsUpBtn.className = 'feedback-btn feedback-thumbs-up';
                                            thumbsUpBtn.setAttribute('aria-label', 'Feedback positivo');
                                            thumbsUpBtn.style.cssText = 'background: transparent; border: none; padding: 4px; cursor: pointer; display: flex !important; width: 24px; height: 24px; border-radius: 4px; visibility: visible !important; opacity: 1 !important;';
                                            thumbsUpBtn.innerHTML = '" + EscapeSvgForJsSingleQuoted(FeedbackSvgThumbsUp) + @"';
                                            thumbsUpBtn.setAttribute('data-feedback', 'LIKE');
                                            thumbsUpBtn.onclick = function(e) { e.preventDefault(); e.stopPropagation(); var btn = this; var msg = btn; while (msg) { var cn = (msg.className || '').toString(); if (cn.indexOf('chat-message') >= 0) break; msg = msg.parentElement || msg.parentNode; } if (!msg) return false; var apiId = msg.getAttribute ? msg.getAttribute('data-api-message-id') : null; if (!apiId) apiId = msg.id; if (!apiId) return false; var fd = btn; while (fd) { var fcn = (fd.className || '').toString(); if (fcn.indexOf('message-feedback') >= 0) break; fd = fd.parentElement || fd.parentNode; } if (fd && fd.querySelector) { var u = fd.querySelector('.feedback-thumbs-up'); var d = fd.querySelector('.feedback-thumbs-down'); if (u) u.className = (u.className || '').toString().replace(' active', '').replace('active', ''); if (d) d.className = (d.className || '').toString().replace(' active', '').replace('active', ''); } var cls = (btn.className || '').toString(); if (cls.indexOf('active') < 0) btn.className = cls + ' active'; try { window.external.SendFeedback(apiId, 'LIKE'); } catch(ex) { } return false; };
                                            
                                            var thumbsDownBtn = document.createElement('button');
                                            thumbsDownBtn.className = 'feedback-btn feedback-thumbs-down';
                                            thumbsDownBtn.setAttribute('aria-label', 'Feedback negativo');
                                            thumbsDownBtn.style.cssText = 'background: transparent; border: none; padding: 4px; cursor: pointer; display: flex !important; width: 24px; height: 24px; border-radius: 4px; visibility: visible !important; opacity: 1 !important;';
                                            thumbsDownBtn.innerHTML = '" + EscapeSvgForJsSingleQuoted(FeedbackSvgThumbsDown) + @"';
                                            thumbsDownBtn.setAttribute('data-feedback', 'DISLIKE');
                                            thumbsDownBtn.onclick = function(e) { e.preventDefault(); e.stopPropagation(); var btn = this; var msg = btn; while (msg) { var cn = (msg.className || '').toString(); if (cn.indexOf('chat-message') >= 0) break; msg = msg.parentElement || msg.parentNode; } if (!msg) return false; var apiId = msg.getAttribute ? msg.getAttribute('data-api-message-id') : null; if (!apiId) apiId = msg.id; if (!apiId) return false; var fd = btn; while (fd) { var fcn = (fd.className || '').toString(); if (fcn.indexOf('message-feedback') >= 0) break; fd = fd.parentElement || fd.parentNode; } if (fd && fd.querySelector) { var u = fd.querySelector('.feedback-thumbs-up'); var d = fd.querySelector('.feedback-thumbs-down'); if (u) u.className = (u.className || '').toString().replace(' active', '').replace('active', ''); if (d) d.className = (d.className || '').toString().replace(' active', '').replace('active', ''); } var cls = (btn.className || '').toString(); if (cls.indexOf('active') < 0) btn.className = cls + ' active'; try { window.external.SendFeedback(apiId, 'DISLIKE'); } catch(ex) { } return false; };
                                            
                                            var copyBtn = document.createElement('button');
                                            copyBtn.className = 'feedback-btn feedback-copy';
                                            copyBtn.setAttribute('aria-label', 'Copiar resposta');
                                            copyBtn.style.cssText = 'background: transparent; border: none; padding: 4px; cursor: pointer; display: flex !important; width: 24px; height: 24px; border-radius: 4px; visibility: visible !important; opacity: 1 !important;';
                                            copyBtn.innerHTML = '" + EscapeSvgForJsSingleQuoted(FeedbackSvgCopy) + @"';
                                            copyBtn.onclick = function(e) { e.preventDefault(); e.stopPropagation(); var b = this; var msg = b.closest ? b.closest('.chat-message') : (function() { var p = b.parentElement; while (p && !(p.classList && p.classList.contains('chat-message'))) p = p.parentElement; return p; })(); var contentEl = msg ? msg.querySelector('.message-content') : null; var plainText = ''; if (contentEl) { var clone = contentEl.cloneNode(true); var scripts = clone.getElementsByTagName('script'); var styles = clone.getElementsByTagName('style'); for (var i = scripts.length - 1; i >= 0; i--) { if (scripts[i].parentNode) scripts[i].parentNode.removeChild(scripts[i]); } for (var j = styles.length - 1; j >= 0; j--) { if (styles[j].parentNode) styles[j].parentNode.removeChild(styles[j]); } plainText = (clone.innerText || clone.textContent || '').trim(); } var ok = false; if (plainText) { try { var ta = document.createElement('textarea'); ta.value = plainText; ta.style.position = 'fixed'; ta.style.left = '-9999px'; document.body.appendChild(ta); ta.select(); ok = document.execCommand('copy'); document.body.removeChild(ta); } catch(err) { } } if (ok) { if (typeof b._origCopyHtml !== 'string') b._origCopyHtml = b.innerHTML; if (b._copyTmr) clearTimeout(b._copyTmr); b.innerHTML = '" + EscapeSvgForJsSingleQuoted(FeedbackSvgCheckmark) + @"'; b._copyTmr = setTimeout(function() { b.innerHTML = b._origCopyHtml; b._copyTmr = null; }, 2000); } return false; };
                                            
                                            feedbackDiv.appendChild(thumbsUpBtn);
                                            feedbackDiv.appendChild(thumbsDownBtn);
                                            feedbackDiv.appendChild(copyBtn);
                                            
                                            timestampContainer.appendChild(feedbackDiv);
                                            msgEl.appendChild(timestampContainer);
                                        }
                                    }
                                    
                                    if (" + isComplete.ToString().ToLower() + @" && typeof setChatInputEnabled === 'function') {
                                        setChatInputEnabled(true);
                                        setTimeout(function() {
                                            var input = document.getElementById('chatInput');
                                            if (input && !input.disabled) {
                                                input.focus();
                                            }
                                        }, 100);
                                    }
                                    messagesArea.scrollTop = messagesArea.scrollHeight;
                                    setTimeout(function() { messagesArea.scrollTop = messagesArea.scrollHeight; }, 10);
                                    setTimeout(function() { messagesArea.scrollTop = messagesArea.scrollHeight; }, 50);
                                    setTimeout(function() { messagesArea.scrollTop = messagesArea.scrollHeight; }, 100);
                                }
                            }
                        }
                    } catch(e) {
                    }
                ";
                
                try
                {
                    // The update script runs first, so the element with streamingId exists before
                    // the suggestion panel and the formula hook act on it.
                    webBrowser.Document.InvokeScript("eval", new object[] { decodeStreamingJs });
                    if (isComplete)
                    {
                        // Each completed answer shows the "Salvar conversa" suggestion.
                        ShowPdfExportSuggestions(webBrowser);
                    }
                    // This runs after the eval so the formula hook finds the rendered message. It
                    // receives the preprocessed content, not the raw text.
                    AfterUpdateStreamingMessage(webBrowser, streamingId, content, isComplete);
                }
                catch (Exception)
                {
                    // Silenciar erros de injeção
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Mostra o indicador de "digitando..." (reticências texto em laranja e três bolinhas). Desabilita input e botão enviar.</summary>
        /// <param name="displayText">Texto opcional (ex.: "Pensando"). Default "Pensando".</param>
        public virtual void ShowTypingIndicator(WebBrowser webBrowser, string displayText = "Pensando")
        {
            // Runs two scripts. The first disables the input and send button at once. The second,
            // after 100 ms, replaces any indicator with a fresh one holding the label and animated
            // dots.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                // Null falls back to "Pensando". Double quotes become &quot; before the label goes
                // through the HTML encoding in GetTypingIndicatorInnerHtml.
                var safeLabel = (displayText ?? "Pensando").Replace("\"", "&quot;");

                // 1) Uma única operação: desabilitar input e botão (reduz flash)
                var barScript = @"
                    try {
                        if (typeof setChatInputEnabled === 'function') setChatInputEnabled(false);
                        var btn = document.getElementById('sendButton');
                        if (btn) { btn.setAttribute('disabled', 'true'); btn.disabled = true; btn.style.opacity = '0.5'; btn.style.cursor = 'not-allowed'; btn.style.pointerEvents = 'none'; }
                        var input = document.getElementById('chatInput');
                        if (input) { input.setAttribute('disabled', 'true'); input.disabled = true; input.style.opacity = '0.5'; input.style.cursor = 'not-allowed'; input.style.pointerEvents = 'none'; }
                    } catch(e) {}
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { barScript });

                // 2) Remover indicador anterior e adicionar o novo após um pequeno atraso (evita flash)
                var typingHtml = GetTypingIndicatorInnerHtml(safeLabel, dotsMarginLeft: false).Replace("\\", "\\\\").Replace("'", "\\'");
                // Removes every indicator of either class, so only one is shown. The spacer divs
                // with clear: both keep the floated indicator on its own row. Scrolling repeats at
                // 0, 50, 100, 200 and 500 ms. The input is disabled again after insertion,
                // overriding any enable that ran during the 100 ms delay.
                var deferScript = @"
                    setTimeout(function() {
                        try {
                            var messagesArea = document.getElementById('messagesArea');
                            if (!messagesArea) {
                                return;
                            }

                            var allIndicators = messagesArea.querySelectorAll('.typing-indicator, .typing-indicator-new');
                            for (var i = 0; i < allIndicators.length; i++) {
                                if (allIndicators[i] && allIndicators[i].parentNode) {
                                    allIndicators[i].parentNode.removeChild(allIndicators[i]);
                                }
                            }

                            var clearDiv = document.createElement('div');
                            clearDiv.style.cssText = 'clear: both; height: 0; overflow: hidden;';
                            messagesArea.appendChild(clearDiv);

                            var typingDiv = document.createElement('div');
                            typingDiv.className = 'typing-indicator-new';
                            typingDiv.style.cssText = '" + TypingIndicatorContainerStyle + @"';
                            typingDiv.innerHTML = '" + typingHtml + @"';
                            messagesArea.appendChild(typingDiv);

                            var clearDiv2 = document.createElement('div');
                            clearDiv2.style.cssText = 'clear: both; height: 0; overflow: hidden;';
                            messagesArea.appendChild(clearDiv2);

                            messagesArea.scrollTop = messagesArea.scrollHeight;
                            setTimeout(function() { messagesArea.scrollTop = messagesArea.scrollHeight; }, 50);
                            setTimeout(function() { messagesArea.scrollTop = messagesArea.scrollHeight; }, 100);
                            setTimeout(function() { messagesArea.scrollTop = messagesArea.scrollHeight; }, 200);
                            setTimeout(function() { messagesArea.scrollTop = messagesArea.scrollHeight; }, 500);
                            if (typeof setChatInputEnabled === 'function') setChatInputEnabled(false);
                        } catch(e) {
                        }
                    }, 100);
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { deferScript });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Atualiza o texto de "digitando" (ex.: "Pensando", "Escrevendo"). Não altera o estado do input.</summary>
        public virtual void SetTypingIndicatorText(WebBrowser webBrowser, string text)
        {
            // Changes only the first .typing-indicator-text in document order; the upload
            // indicator uses the same class. innerText shows the value as text. Null becomes
            // "Pensando", and single quotes are escaped for the literal.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;
            try
            {
                var safeText = (text ?? "Pensando").Replace("'", "\\'");
                var setScript = @"
                    try {
                        var el = document.querySelector('.typing-indicator-text');
                        if (el) el.innerText = '" + safeText + @"';
                    } catch(e) {}
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { setScript });
            }
            catch { }
        }

        /// <summary>Remove o indicador de "digitando...". Habilita input e botão enviar.</summary>
        public virtual void HideTypingIndicator(WebBrowser webBrowser)
        {
            // Removes every .typing-indicator and .typing-indicator-new, which also covers the
            // upload indicator, since that one uses .typing-indicator-new. It then re-enables the
            // input through setChatInputEnabled. Without that function, the send button and input
            // are re-enabled by hand, but the attach button is not.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                var script = @"
                    try {
                        var messagesArea = document.getElementById('messagesArea');
                        if (messagesArea) {
                            var allIndicators = messagesArea.querySelectorAll('.typing-indicator, .typing-indicator-new');
                            for (var i = 0; i < allIndicators.length; i++) {
                                if (allIndicators[i] && allIndicators[i].parentNode) {
                                    allIndicators[i].parentNode.removeChild(allIndicators[i]);
                                }
                            }
                        }
                        if (typeof setChatInputEnabled === 'function') setChatInputEnabled(true);
                        else {
                            var btn = document.getElementById('sendButton');
                            if (btn) { btn.removeAttribute('disabled'); btn.disabled = false; btn.style.opacity = '1'; btn.style.cursor = 'pointer'; btn.style.pointerEvents = 'auto'; }
                            var input = document.getElementById('chatInput');
                            if (input) { input.removeAttribute('disabled'); input.disabled = false; input.style.opacity = '1'; input.style.cursor = 'text'; input.style.pointerEvents = 'auto'; }
                        }
                    } catch(e) {
                    }
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Bloqueia apenas o input do chat (e os botões enviar e anexar) sem remover mensagens, indicador nem mexer em outros elementos.</summary>
        public virtual void BlockChatInputOnly(WebBrowser webBrowser)
        {
            // Disables send, attach and input directly even when setChatInputEnabled exists. It
            // leaves pointer-events alone and does not touch messages or indicators.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                var script = @"
                    try {
                        if (typeof setChatInputEnabled === 'function') setChatInputEnabled(false);
                        var btn = document.getElementById('sendButton');
                        if (btn) { btn.setAttribute('disabled', 'true'); btn.disabled = true; btn.style.opacity = '0.5'; btn.style.cursor = 'not-allowed'; }
                        var ab = document.getElementById('attachButton');
                        if (ab) { ab.setAttribute('disabled', 'true'); ab.disabled = true; ab.style.opacity = '0.5'; ab.style.cursor = 'not-allowed'; }
                        var input = document.getElementById('chatInput');
                        if (input) { input.setAttribute('disabled', 'true'); input.disabled = true; input.style.opacity = '0.5'; input.style.cursor = 'not-allowed'; }
                    } catch(e) {}
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Mostra o indicador de status de upload na área de mensagens. Desabilita imediatamente o chat completo.</summary>
        public virtual void ShowUploadStatusIndicator(WebBrowser webBrowser, string message)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                // The same lock as BlockChatInputOnly, applied before the indicator appears.
                var disableScript = @"
                    try {
                        if (typeof setChatInputEnabled === 'function') setChatInputEnabled(false);
                        var btn = document.getElementById('sendButton');
                        if (btn) { btn.setAttribute('disabled', 'true'); btn.disabled = true; btn.style.opacity = '0.5'; btn.style.cursor = 'not-allowed'; }
                        var ab = document.getElementById('attachButton');
                        if (ab) { ab.setAttribute('disabled', 'true'); ab.disabled = true; ab.style.opacity = '0.5'; ab.style.cursor = 'not-allowed'; }
                        var input = document.getElementById('chatInput');
                        if (input) { input.setAttribute('disabled', 'true'); input.disabled = true; input.style.opacity = '0.5'; input.style.cursor = 'not-allowed'; }
                    } catch(e) {}
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { disableScript });

                // Null falls back to "Processando...". Base64 carries the text into the script,
                // and a failed decode in the page falls back to the same literal.
                var safeMessage = message ?? "Processando...";
                var safeMessageBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(safeMessage));

                // After 50 ms, replaces any earlier #upload-status-indicator and appends a new
                // one. The message is escaped through a textContent-to-innerHTML round trip before
                // insertion. Typing indicators already present are not removed. The markup matches
                // GetTypingIndicatorInnerHtml with dotsMarginLeft true, built inside the page.
                var script = @"
                    setTimeout(function() {
                        try {
                            var messagesArea = document.getElementById('messagesArea');
                            if (!messagesArea) return;
                            var existing = document.getElementById('upload-status-indicator');
                            if (existing && existing.parentNode) existing.parentNode.removeChild(existing);

                            var clearDiv = document.createElement('div');
                            clearDiv.style.cssText = 'clear: both; height: 0; overflow: hidden;';
                            messagesArea.appendChild(clearDiv);

                            var div = document.createElement('div');
                            div.id = 'upload-status-indicator';
                            div.className = 'typing-indicator-new';
                            div.style.cssText = '" + TypingIndicatorContainerStyle + @"';
                            var msgDecoded = (function() { try { return decodeURIComponent(escape(atob(""" + safeMessageBase64 + @"""))); } catch(e) { return 'Processando...'; } })();
                            var __typingDots = '" + TypingDotsHtml.Replace("\\", "\\\\").Replace("'", "\\'") + @"';
                            var __esc = (function(s) { var d = document.createElement('div'); d.textContent = s; return d.innerHTML; })(msgDecoded);
                            div.innerHTML = '<span class=""typing-indicator-text"" style=""color: #666; font-size: 0.85rem; font-style: italic; margin: 0;"">' + __esc + '</span><div class=""typing-dots"" style=""display: flex; gap: 4px; align-items: center; margin-left: 0.5rem;"">' + __typingDots + '</div>';
                            messagesArea.appendChild(div);
                            messagesArea.scrollTop = messagesArea.scrollHeight;
                        } catch(e) {}
                    }, 50);
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Atualiza o texto do indicador de upload. Codificado em Base64 para evitar erros de JS com caracteres especiais.</summary>
        public virtual void UpdateUploadStatusText(WebBrowser webBrowser, string message)
        {
            // Null or empty messages are ignored, so the current text stays. textContent sets the
            // text without interpreting HTML.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null || string.IsNullOrEmpty(message))
                return;

            try
            {
                var safeMessageBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(message));
                var script = @"
                    try {
                        var el = document.getElementById('upload-status-indicator');
                        if (el) {
                            var span = el.querySelector('.typing-indicator-text');
                            if (span) {
                                try { span.textContent = decodeURIComponent(escape(atob(""" + safeMessageBase64 + @"""))); } catch(e) { span.textContent = 'Processando...'; }
                            }
                        }
                    } catch(e) {}
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Remove só os indicadores de upload e de digitação, sem reabilitar o input.</summary>
        public virtual void RemoveUploadStatusIndicatorOnly(WebBrowser webBrowser)
        {
            // Removes the upload indicator and all typing indicators but leaves the input
            // disabled, for flows where the chat must stay locked afterwards.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                var script = @"
                    try {
                        var messagesArea = document.getElementById('messagesArea');
                        if (messagesArea) {
                            var uploadEl = document.getElementById('upload-status-indicator');
                            if (uploadEl && uploadEl.parentNode) uploadEl.parentNode.removeChild(uploadEl);
                            var allIndicators = messagesArea.querySelectorAll('.typing-indicator, .typing-indicator-new');
                            for (var i = 0; i < allIndicators.length; i++) {
                                if (allIndicators[i] && allIndicators[i].parentNode) allIndicators[i].parentNode.removeChild(allIndicators[i]);
                            }
                        }
                    } catch(e) {}
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Remove o indicador de "Upload em andamento..." e reabilita a interface.</summary>
        public virtual void HideUploadStatusIndicator(WebBrowser webBrowser)
        {
            // Removes only #upload-status-indicator, leaving typing indicators, and re-enables the
            // input. Its manual fallback does not re-enable the attach button.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                var script = @"
                    try {
                        var el = document.getElementById('upload-status-indicator');
                        if (el && el.parentNode) el.parentNode.removeChild(el);
                        if (typeof setChatInputEnabled === 'function') setChatInputEnabled(true);
                        else {
                            var btn = document.getElementById('sendButton');
                            if (btn) { btn.removeAttribute('disabled'); btn.disabled = false; btn.style.opacity = '1'; btn.style.cursor = 'pointer'; }
                            var input = document.getElementById('chatInput');
                            if (input) { input.removeAttribute('disabled'); input.disabled = false; input.style.opacity = '1'; input.style.cursor = 'text'; }
                        }
                    } catch(e) {}
                ";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>Exibe o indicador de arquivo anexado abaixo da barra de mensagens, mostrando o nome do arquivo.</summary>
        public virtual void SetAttachedFileName(WebBrowser webBrowser, string fileName)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                // JSON serialization gives a quoted, escaped JavaScript string, and null becomes
                // "".
                var safeName = JsonConvert.SerializeObject(fileName ?? string.Empty);
                var script = $"try {{ if (typeof window.setAttachedFileName === 'function') window.setAttachedFileName({safeName}); }} catch(e) {{}}";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
                // A null or empty name also hides the suggestion panel. The named argument labels:
                // null selects the string[] overload; a bare null there would match both
                // overloads.
                if (string.IsNullOrEmpty(fileName))
                    SetReportSuggestionsContent(webBrowser, visible: false, labels: null);
            }
            catch
            {
            }
        }

        /// <summary>Remove o indicador de arquivo anexado e esconde o painel de sugestões de relatório (barra acima do input).</summary>
        public virtual void ClearAttachedFile(WebBrowser webBrowser)
        {
            // Clearing reuses SetAttachedFileName with null, which also hides the suggestions.
            SetAttachedFileName(webBrowser, null);
        }

        /// <summary>Após resposta concluída, exibe sugestões de exportação (ex.: Salvar conversa).</summary>
        protected virtual void ShowPdfExportSuggestions(WebBrowser webBrowser)
        {
            SetReportSuggestionsContent(webBrowser, visible: true, labels: PdfExportSuggestionLabels);
        }

        /// <summary>Exibe ou oculta o painel de sugestões de relatório (barra acima do campo de mensagem).</summary>
        public virtual void SetReportSuggestionsVisible(WebBrowser webBrowser, bool visible)
        {
            // Changes only visibility; the labels already in the panel are kept.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;
            try
            {
                var script = "try { if (typeof window.setReportSuggestionsVisible === 'function') window.setReportSuggestionsVisible(" + (visible ? "true" : "false") + "); } catch(e) {}";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch
            {
            }
        }

        /// <summary>Exibe o painel de sugestões com os rótulos informados.</summary>
        public virtual void SetReportSuggestionsContent(WebBrowser webBrowser, bool visible, string[] labels)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;
            try
            {
                // Null labels become an empty array, so the page always receives a JSON array.
                // Example: {"A","B"} becomes setReportSuggestionsContent(true, ["A","B"]).
                var arr = labels ?? Array.Empty<string>();
                var json = Newtonsoft.Json.JsonConvert.SerializeObject(arr);
                var script = "try { if (typeof window.setReportSuggestionsContent === 'function') window.setReportSuggestionsContent(" + (visible ? "true" : "false") + ", " + json + "); } catch(e) {}";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch
            {
            }
        }

        /// <summary>Exibe sugestões de análise conforme o tipo de relatório selecionado. GERAL/vazio → "Sumário Executivo"; caso contrário → "Análise do {relatório}", "Indicadores de liquidez", "Análise de contas com inconsistências".</summary>
        public virtual void SetReportSuggestionsContent(WebBrowser webBrowser, bool visible, string relatorioSubmode)
        {
            // Picks labels from a report submode and passes them to the string[] overload. Blank
            // or "GERAL" (trimmed, case-insensitive) gives the single "Sumário Executivo" label.
            // Any other value gives three labels, the first built from
            // RelatorioSubmode.GetDisplayNameForSubmode.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;
            string[] labels;
            if (string.IsNullOrWhiteSpace(relatorioSubmode) || string.Equals(relatorioSubmode.Trim(), "GERAL", StringComparison.OrdinalIgnoreCase))
            {
                labels = new[] { "Sumário Executivo" };
            }
            else
            {
                var displayName = Core.Models.RelatorioSubmode.GetDisplayNameForSubmode(relatorioSubmode);
                var primeiraSugestao = $"Análise do {displayName}";
                labels = new[] { primeiraSugestao, "Indicadores de liquidez", "Análise de contas com inconsistências" };
            }
            SetReportSuggestionsContent(webBrowser, visible, labels);
        }

        /// <summary>Obtém o conteúdo da última resposta do assistente e um nome de arquivo sugerido para exportação.</summary>
        public virtual bool TryGetLastReportForPdf(out string content, out string suggestedFileNamePrefix)
        {
            // Returns the raw stored answer without styling; GetStyledHtmlForPdf can turn it into
            // HTML. The prefix ends in the current month and year as six digits, month first. It
            // returns false when nothing completed since the last clear.
            content = _lastResponseContentForPdf;
            suggestedFileNamePrefix = "Resposta_Domínio IA_" + DateTime.Now.ToString("MMyyyy", System.Globalization.CultureInfo.InvariantCulture);

            return !string.IsNullOrWhiteSpace(content);
        }

        /// <summary>Obtém o conteúdo de uma mensagem específica em HTML estilizado e um nome de arquivo sugerido.</summary>
        public virtual bool TryGetSingleMessageForPdf(out string styledHtml, out string suggestedFileNamePrefix)
        {
            // The base has no per-message export: both outputs are null and the result is false.
            styledHtml = null;
            suggestedFileNamePrefix = null;

            return false;
        }

        /// <summary>Limpa o histórico de conversas acumulado (para forçar regeneração do contexto completo).</summary>
        public virtual void ClearConversationHistory()
        {
            // Only the stored answer is dropped. The messages in the page stay.
            _lastResponseContentForPdf = null;
        }

        /// <summary>Obtém o conteúdo de TODA a conversa em HTML estilizado para exportação em PDF.
        /// Captura o HTML real renderizado no chat (incluindo tabelas, imagens/gráficos, markdown, etc.)
        /// e acrescenta um cabeçalho.</summary>
        public virtual bool TryGetConversationForPdf(WebBrowser webBrowser, out string fullStyledHtml, out string suggestedFileNamePrefix)
        {
            // The prefix ends in a sortable local timestamp, yyyyMMdd_HHmmss. The export uses the
            // rendered page rather than stored text, so tables and images appear as displayed.
            suggestedFileNamePrefix = "Conversa_Domínio IA_" + DateTime.Now.ToString("yyyyMMdd_HHmmss", System.Globalization.CultureInfo.InvariantCulture);

            // Capturar o HTML real renderizado na página (inclui tabelas, imagens/gráficos, markdown renderizado)
            var renderedHtml = GetRenderedMessagesHtmlFromDom(webBrowser);

            // An empty or unreadable message area ends the export with false and a null HTML.
            if (string.IsNullOrWhiteSpace(renderedHtml))
            {
                fullStyledHtml = null;
                return false;
            }

            // Montar o HTML para PDF com cabeçalho
            fullStyledHtml = BuildConversationHtmlForPdf(renderedHtml);

            return !string.IsNullOrWhiteSpace(fullStyledHtml);
        }

        /// <summary>Lê o HTML real das mensagens renderizadas no chat via JavaScript, sem botões de feedback e indicadores.</summary>
        protected virtual string GetRenderedMessagesHtmlFromDom(WebBrowser webBrowser)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return null;

            try
            {
                // Works on a clone, so the live chat keeps its buttons and indicators. Feedback
                // rows and typing or upload indicators are removed from the clone, while
                // timestamps stay. A missing area or a script error returns an empty string.
                var result = webBrowser.Document.InvokeScript("eval", new object[] { @"(function(){
                    try {
                        var src = document.getElementById('messagesArea');
                        if (!src) return '';
                        var clone = src.cloneNode(true);
                        var toRemove = clone.querySelectorAll('.message-feedback, .typing-indicator, .typing-indicator-new');
                        for (var i = 0; i < toRemove.length; i++) {
                            if (toRemove[i] && toRemove[i].parentNode) toRemove[i].parentNode.removeChild(toRemove[i]);
                        }
                        return clone.innerHTML;
                    } catch(e) { return ''; }
                })();" });

                // A non-string script result becomes null, which the caller treats as no content.
                return result as string;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Monta o HTML da conversa para PDF, precedido de um cabeçalho com a data de exportação.</summary>
        protected virtual string BuildConversationHtmlForPdf(string messagesHtml)
        {
            if (string.IsNullOrWhiteSpace(messagesHtml))
                return string.Empty;

            // pt-BR formatting gives a day-first export stamp. It is HTML-encoded before
            // insertion.
            var dataHora = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.GetCultureInfo("pt-BR"));

            var sb = new StringBuilder();

            // The header is placed before the messages HTML, which is appended as given.
            sb.Append("<div class=\"tria-pdf-conversation-header\" style=\"margin-bottom: 1.25rem; padding-bottom: 0.5rem; border-bottom: 2px solid " + "#D64000" + ";\">");
            sb.Append("<h2 style=\"margin: 0 0 0.15rem 0; font-size: 1.25rem; font-weight: 600; color: " + "#1F1F1F" + ";\">Conversa com Assistente Domínio IA</h2>");
            sb.Append("<p style=\"margin: 0; font-size: 0.85rem; color: " + "#333" + ";\">Exportado em " + WebUtility.HtmlEncode(dataHora) + "</p>");
            sb.Append("</div>");

            sb.Append(messagesHtml);

            return sb.ToString();
        }

        /// <summary>Define o texto no input de chat.</summary>
        public virtual void SetChatInputValue(WebBrowser webBrowser, string text)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                // JSON serialization makes the text a safe JavaScript literal. Setting value from
                // script fires no input event, so page listeners tied to typing are not run.
                var safeText = Newtonsoft.Json.JsonConvert.SerializeObject(text ?? string.Empty);
                var script = $"try {{ var el = document.getElementById('chatInput'); if (el) {{ el.value = {safeText}; el.focus(); }} }} catch(e) {{}}";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch
            {
            }
        }

        /// <summary>Exibe um erro no console do navegador; sem texto, exibe o erro do servidor e bloqueia o chat.</summary>
        public virtual void ShowError(WebBrowser webBrowser, string error)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;

            try
            {
                // Only null escalates to the full blocking server error. Any other string,
                // including an empty one, goes to the browser console and shows nothing in the
                // chat.
                if (error == null)
                {
                    ShowServerErrorAndClose(webBrowser, null, true);
                    return;
                }
                var safeError = Newtonsoft.Json.JsonConvert.SerializeObject(error);
                var script = $"console.error({safeError});";
                webBrowser.Document.InvokeScript("eval", new object[] { script });
            }
            catch
            {
            }
        }

        /// <summary>Exibe a mensagem de boas-vindas quando o chat é carregado.</summary>
        public virtual void ShowWelcomeMessage(WebBrowser webBrowser)
        {
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null) return;

            try
            {
                webBrowser.Document.InvokeScript("eval", new object[] { "try { if (typeof window.showWelcomeMessage === 'function') window.showWelcomeMessage(); } catch(e) {}" });
            }
            catch
            {
            }
        }

        /// <summary>Monta causa (sem artigo) e solução. Quando blockChat e customCausa/customSolucao preenchidos, usa estes.</summary>
        private static void GetServerErrorCausaSolucao(string detail, bool blockChat, ChatResponse sessionOpenError, int? httpStatusCode, string customCausa, string customSolucao, out string causa, out string solucao)
        {
            // Computes plain-text cause and solution for the MessageBox fallback, with the same
            // precedence as the HTML branches in ShowServerErrorAndClose. The order is: a custom
            // pair with both parts set; then a session error with a status; then the detail when
            // blocking; otherwise the detail alone with an empty solution. Custom texts and
            // session errors apply only when blockChat is true.
            causa = null;
            solucao = null;
            if (!string.IsNullOrWhiteSpace(customCausa) && !string.IsNullOrWhiteSpace(customSolucao) && blockChat)
            {
                causa = customCausa.Trim();
                solucao = customSolucao.Trim();
                return;
            }
            if (sessionOpenError != null && sessionOpenError.HttpStatusCode.HasValue && blockChat)
            {
                int sc = sessionOpenError.HttpStatusCode.Value;
                // The same status list and solution choice as BuildSessionOpenErrorHtml; other
                // statuses use the error code mapping.
                if (sc == 400 || sc == 401 || sc == 403 || sc == 404 || sc == 500 || sc == 502 || sc == 503 || sc == 504)
                {
                    causa = ChatProvider.GetHttpStatusDescription(sc);
                    solucao = sc == 401 ? MsgErroSessaoTenteReconectar : (sc == 403 ? MsgErroSessaoVerifiquePermissao : MsgErroSessaoTenteNovamente);
                    return;
                }
                GetSessionErrorTexts(sessionOpenError.ErrorCode, out causa, out solucao);
                return;
            }
            if (blockChat)
            {
                causa = string.IsNullOrWhiteSpace(detail) ? MsgErroSessaoIndisponivel : detail.Trim();
                // Matches "Acesso negado" in any case, or the digits 403 anywhere in the cause. A
                // cause containing "14030" therefore also gets the permissions solution.
                bool isAccessDenied = causa.IndexOf("Acesso negado", System.StringComparison.OrdinalIgnoreCase) >= 0 || causa.IndexOf("403", System.StringComparison.Ordinal) >= 0;
                solucao = httpStatusCode == 401 ? MsgErroSessaoTenteReconectar : (httpStatusCode == 403 || isAccessDenied ? MsgErroSessaoVerifiquePermissao : MsgErroSessaoTenteNovamente);
                // For 401 the reconnect hint is moved from the cause to the solution so it is not
                // shown twice. Example: "Sessão expirada. Tente reconectar." becomes "Sessão
                // expirada". "Falhou Tente reconectar." becomes "Falhou" after trailing dots and
                // spaces are trimmed. A null httpStatusCode never equals 401.
                if (httpStatusCode == 401)
                {
                    var suffix = ". Tente reconectar.";
                    if (causa.EndsWith(suffix, System.StringComparison.OrdinalIgnoreCase))
                        causa = causa.Substring(0, causa.Length - suffix.Length).TrimEnd();
                    else if (causa.EndsWith(MsgErroSessaoTenteReconectar, System.StringComparison.OrdinalIgnoreCase))
                        causa = causa.Substring(0, causa.Length - MsgErroSessaoTenteReconectar.Length).TrimEnd('.', ' ');
                }
            }
            else
            {
                // Without blocking there is no separate solution line, and the default cause
                // already includes the "try later" advice.
                causa = string.IsNullOrWhiteSpace(detail) ? "Não foi possível acessar o assistente de IA devido a indisponibilidade ou erro de comunicação. Por favor, tente novamente mais tarde." : detail.Trim();
                solucao = "";
            }
        }

        /// <summary>Exibe o bloco de erro do servidor (sessões/chat). blockChat: bloquear input; false: só mensagem. sessionOpenError: resposta da abertura da sessão. customCausa/customSolucao: texto direto no erro (ex.: Validar arquivo). omitMessageBoxFallback: evita MessageBox em callbacks assíncronos (ex.: após browser descartado).</summary>
        public virtual void ShowServerErrorAndClose(WebBrowser webBrowser, string detail = null, bool blockChat = true, ChatResponse sessionOpenError = null, int? httpStatusCode = null, string customCausa = null, string customSolucao = null, bool omitMessageBoxFallback = false)
        {
            // Shows a server or session error in the chat and, when blockChat is true, locks the
            // input and asks the host to close the chat after 2 seconds. If the browser cannot be
            // used, a blocking error falls back to a MessageBox unless omitMessageBoxFallback is
            // set. A non-blocking error is then dropped.
            bool webBrowserUnavailable = false;
            try
            {
                // Reading IsDisposed or Document can throw once the control or its COM object is
                // gone, so any exception counts as unavailable.
                webBrowserUnavailable = webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null;
            }
            catch (InvalidCastException) { webBrowserUnavailable = true; }
            catch (InvalidComObjectException) { webBrowserUnavailable = true; }
            catch (Exception) { webBrowserUnavailable = true; }
            if (webBrowserUnavailable)
            {
                if (blockChat && !omitMessageBoxFallback)
                {
                    GetServerErrorCausaSolucao(detail, blockChat, sessionOpenError, httpStatusCode, customCausa, customSolucao, out string causaCaption, out string solucaoCaption);
                    // Cause and solution are separated by a blank line in the MessageBox.
                    var msgCaption = ((causaCaption ?? "").Trim() + "\r\n\r\n" + (solucaoCaption ?? "").Trim());
                    if (string.IsNullOrWhiteSpace(msgCaption)) msgCaption = MsgErroSessaoIndisponivel + " " + MsgErroSessaoTenteNovamente;
                    MessageBox.Show(msgCaption.Trim(), "Assistente Domínio IA", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }

            try
            {
            string innerHtml;

            // Chooses the HTML with the same precedence as GetServerErrorCausaSolucao. The custom
            // pair renders without a tooltip. A session error with a status renders with the
            // request id, category and raw error as tooltip. Other blocking errors use the detail.
            if (!string.IsNullOrWhiteSpace(customCausa) && !string.IsNullOrWhiteSpace(customSolucao) && blockChat)
            {
                innerHtml = BuildSessionErrorHtmlFromMessage(customCausa.Trim(), customSolucao.Trim());
            }
            else if (sessionOpenError != null && sessionOpenError.HttpStatusCode.HasValue && blockChat)
            {
                innerHtml = BuildSessionOpenErrorHtml(
                    sessionOpenError.HttpStatusCode.Value,
                    sessionOpenError.ErrorCode,
                    sessionOpenError.RequestId,
                    sessionOpenError.Category,
                    sessionOpenError.Error);
            }
            else if (blockChat)
            {
                // The same cause and solution rules as the blocking branch of
                // GetServerErrorCausaSolucao, including the 401 suffix trimming.
                var causa = string.IsNullOrWhiteSpace(detail) ? MsgErroSessaoIndisponivel : detail.Trim();
                var isAccessDenied = causa.IndexOf("Acesso negado", System.StringComparison.OrdinalIgnoreCase) >= 0 || causa.IndexOf("403", System.StringComparison.Ordinal) >= 0;
                var solucao = httpStatusCode == 401 ? MsgErroSessaoTenteReconectar : (httpStatusCode == 403 || isAccessDenied ? MsgErroSessaoVerifiquePermissao : MsgErroSessaoTenteNovamente);
                if (httpStatusCode == 401)
                {
                    var suffix = ". Tente reconectar.";
                    if (causa.EndsWith(suffix, System.StringComparison.OrdinalIgnoreCase))
                        causa = causa.Substring(0, causa.Length - suffix.Length).TrimEnd();
                    else if (causa.EndsWith(MsgErroSessaoTenteReconectar, System.StringComparison.OrdinalIgnoreCase))
                        causa = causa.Substring(0, causa.Length - MsgErroSessaoTenteReconectar.Length).TrimEnd('.', ' ');
                }
                innerHtml = BuildSessionErrorHtmlFromMessage(causa, solucao);
            }
            else
            {
                var msg = string.IsNullOrWhiteSpace(detail) ? MsgErroSessaoIndisponivel + " " + MsgErroSessaoTenteNovamente : detail.Trim();
                // A non-blocking error is wrapped in alert markers and later passes through
                // PreprocessHtmlContent via InjectMessage.
                innerHtml = "<!-- ALERT_BLOCK_START type=\"error\" -->\n" + msg + "\n<!-- ALERT_BLOCK_END -->";
            }

            // Hides the welcome message and removes the upload and typing indicators before the
            // error is shown, so no spinner stays next to it.
            var clearDisablePdfAndInjectScript = @"
                try {
                    if (typeof window.hideWelcomeMessage === 'function') window.hideWelcomeMessage();
                    var messagesArea = document.getElementById('messagesArea');
                    if (messagesArea) {
                        var uploadEl = document.getElementById('upload-status-indicator');
                        if (uploadEl && uploadEl.parentNode) uploadEl.parentNode.removeChild(uploadEl);
                        var allIndicators = messagesArea.querySelectorAll('.typing-indicator, .typing-indicator-new');
                        for (var i = 0; i < allIndicators.length; i++) {
                            if (allIndicators[i] && allIndicators[i].parentNode) allIndicators[i].parentNode.removeChild(allIndicators[i]);
                        }
                    }
                } catch(e) {}
            ";
            webBrowser.Document.InvokeScript("eval", new object[] { clearDisablePdfAndInjectScript });

            // Sempre usar #messagesArea para o erro: injetar no conteúdo da área de mensagens (em vez de overlay no input).
            // Bloco centralizado de forma consistente (flex centraliza tanto vertical quanto horizontal).
            if (blockChat)
            {
                // Defines a page function, then calls it by name with the HTML as an argument, so
                // the markup never needs escaping into script source. The function empties the
                // whole message area and centers the error in an absolutely positioned overlay. If
                // either call fails, the HTML is appended as a raw assistant message instead.
                var injectFromArg = @"
                    window.__triaInjectSessionError = function(html) {
                        try {
                            if (typeof window.hideWelcomeMessage === 'function') window.hideWelcomeMessage();
                            var m = document.getElementById('messagesArea');
                            if (!m) return;
                            m.innerHTML = '';
                            m.style.position = 'relative';
                            var w = document.createElement('div');
                            w.id = 'tria-session-error-wrapper';
                            w.className = 'tria-session-error-wrapper';
                            w.style.cssText = 'position: absolute; top: 0; left: 0; right: 0; bottom: 0; display: flex; align-items: center; justify-content: center; padding: 2rem; box-sizing: border-box;';
                            w.innerHTML = html || '';
                            m.appendChild(w);
                            m.scrollTop = 0;
                        } catch(e) {}
                    };
                ";
                try
                {
                    webBrowser.Document.InvokeScript("eval", new object[] { injectFromArg });
                    webBrowser.Document.InvokeScript("__triaInjectSessionError", new object[] { innerHtml });
                }
                catch
                {
                    InjectMessage(webBrowser, "assistant", innerHtml, rawHtml: true);
                }
            }
            else
            {
                // A non-blocking error is appended as a normal assistant message after the
                // existing ones, with feedback buttons.
                InjectMessage(webBrowser, "assistant", innerHtml, rawHtml: false);
            }

            if (blockChat)
            {
                // Locks the input now, locks it again at 100 and 400 ms, and after 2000 ms calls
                // window.external.CloseChat when the host exposes it.
                BlockChatInputOnly(webBrowser);
                var blockChatScriptStr = @"
                        setTimeout(function() { if (typeof setChatInputEnabled === 'function') setChatInputEnabled(false); }, 100);
                        setTimeout(function() { if (typeof setChatInputEnabled === 'function') setChatInputEnabled(false); }, 400);
                        setTimeout(function() {
                            if (typeof window.external !== 'undefined' && window.external.CloseChat) { try { window.external.CloseChat(); } catch(e) {} }
                        }, 2000);
                    ";
                try { webBrowser.Document.InvokeScript("eval", new object[] { blockChatScriptStr }); } catch { }
            }
            }
            catch
            {
                // Browser em processo de dispose ou erro COM (acesso noutra thread); não relançar para não crashar o app
            }
        }

        /// <summary>Exibe o erro técnico (provider respondeu com erro) no chat no padrão da mensagem de problema técnico.</summary>
        public virtual void ShowSendError(WebBrowser webBrowser, string detail = null)
        {
            // Shows a send failure as an assistant message with an error alert block. It does not
            // lock or close the chat. Blank detail uses a fixed retry-and-support message.
            if (webBrowser == null || webBrowser.IsDisposed || webBrowser.Document == null)
                return;
            try
            {
                var content = string.IsNullOrWhiteSpace(detail)
                    ? "Não foi possível enviar sua mensagem ao provedor de IA. Por favor, tente novamente em alguns segundos. Se o problema persistir, entre em contato com o suporte técnico."
                    : detail.Trim();
                // The alert markers pass through PreprocessHtmlContent, since rawHtml is false.
                var erroInner = "<!-- ALERT_BLOCK_START type=\"error\" -->\n" + content + "\n<!-- ALERT_BLOCK_END -->";
                InjectMessage(webBrowser, "assistant", erroInner, rawHtml: false, showFeedbackButtons: true);
            }
            catch { }
        }

        #endregion

        #region Módulo do Sistema (para processamento de documentos)

        /// <summary>Define o código do módulo do sistema.</summary>
        public virtual void SetSystemModule(int moduleCode)
        {
            // Stores the code as given; GetSystemModule returns null until the first call.
            _systemModule = moduleCode;
        }

        /// <summary>Obtém o código do módulo do sistema definido.</summary>
        public virtual int? GetSystemModule()
        {
            return _systemModule;
        }

        #endregion

        /// <summary>Resultado do tratamento da resposta de validação de rubrica (Dashboard).</summary>
        public struct RubricaValidationHandling {
            /// <summary>
            /// Filled by TryHandleRubricaValidationResult. The default value, with every flag
            /// false, is what the base returns.
            /// </summary>
            public bool Handled;
            public bool SetFormulaWarning;
            public bool CallApply;
        }
    }
}
