/*
 * Drives the chat suggestion bar in dashboard mode, on top of ChatUIHelper, inside a hosted
 * WebBrowser. The three initial analysis labels are shown first. When the user sends text that
 * exactly matches one of them, the suggestions are hidden, the input is cleared by script and the
 * text goes to the send callback. While a response streams, content carrying the ready marker is
 * stripped of it and the follow-up labels are shown. PDF export suggestions are suppressed by an
 * empty override.
 */
using System;
using System.Windows.Forms;

namespace BelviLor.UI
{

    /// <summary>
    /// Sugestões no chat do modo dashboard.
    /// Textos diferentes dos relatórios; sugestões de exportação PDF desabilitadas.
    /// </summary>
    public class ChatUIHelperDashboard : ChatUIHelper
    {
        /// <summary>Marcador na resposta da IA; é removido do texto e as sugestões pós-análise são exibidas.</summary>
        public const string AnaliseProntaTag = "<!-- ANALISE_PRONTA -->";

        /// <summary>
        /// These labels are both the buttons shown before analysis and the only messages
        /// IsDashboardAnalysisChoice accepts, so editing one changes both.
        /// </summary>
        private static readonly string[] InitialLabels =
        {
            "Análise Operacional do Escritório",
            "Análise Clientes do Escritório",
            "Análise Financeira do Escritório"
        };

        private static readonly string[] AfterAnalysisLabels =
        {
            "Criar um Dashboard",
            "Salvar conversa",
            "Versão resumida do relatório"
        };

        /// <summary>
        /// The submode argument is ignored, so every report submode gets the same initial labels.
        /// </summary>
        public override void SetReportSuggestionsContent(WebBrowser webBrowser, bool visible, string relatorioSubmode)
        {
            SetReportSuggestionsContent(webBrowser, visible, InitialLabels);
        }

        /// <summary>Após a análise: exibe as sugestões de continuação.</summary>
        public void SetDashboardSuggestionsAfterAnalysis(WebBrowser webBrowser)
        {
            SetReportSuggestionsContent(webBrowser, true, AfterAnalysisLabels);
        }

        private static bool IsDashboardAnalysisChoice(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
            {
                return false;
            }

            // Only surrounding whitespace is forgiven: the ordinal comparison means "análise
            // financeira do escritório" (lowercase) returns false.
            var trimmed = message.Trim();
            foreach (var label in InitialLabels)
            {
                if (string.Equals(trimmed, label, StringComparison.Ordinal))
                {
                    return true;
                }
            }

            return false;
        }

        public override bool TryHandleDashboardUserMessage(
            WebBrowser webBrowser,
            string trimmedMessage,
            string clearInputScript,
            Action onReenableChat,
            Action<string> onValidateContent,
            Action<string> onSendMessageFromScript)
        {
            if (webBrowser == null || string.IsNullOrWhiteSpace(trimmedMessage))
            {
                return false;
            }

            if (IsDashboardAnalysisChoice(trimmedMessage))
            {
                // The string cast selects the submode overload rather than the label-array one.
                SetReportSuggestionsContent(webBrowser, false, (string)null);
                SetReportSuggestionsVisible(webBrowser, false);
                try
                {
                    // Script failures are swallowed so that an input that cannot be cleared still
                    // lets the message be sent below.
                    webBrowser.Document?.InvokeScript("eval", new object[] { clearInputScript });
                }
                catch
                {
                    // ignore
                }

                onSendMessageFromScript(trimmedMessage);
                // Returning true reports the message as handled here, while false leaves it to the
                // caller.
                return true;
            }

            return false;
        }

        protected override void ShowPdfExportSuggestions(WebBrowser webBrowser)
        {
            // Dashboard: sugestões de exportação PDF desabilitadas neste modo.
        }

        /// <summary>Remove o marcador do texto e exibe as sugestões pós-análise.</summary>
        public override void UpdateStreamingMessage(
            WebBrowser webBrowser,
            string streamingId,
            string content,
            bool isComplete,
            double? cost = null,
            int? inputTokens = null,
            int? outputTokens = null)
        {
            var text = content;
            // Every call whose content contains the marker shows the follow-up suggestions again,
            // not just the final call where isComplete is true.
            if (!string.IsNullOrEmpty(content) && content.IndexOf(AnaliseProntaTag, StringComparison.Ordinal) >= 0)
            {
                // Trim also removes whitespace left around the marker, so "Done\n<!--
                // ANALISE_PRONTA -->" becomes "Done".
                text = content.Replace(AnaliseProntaTag, string.Empty).Trim();
                SetDashboardSuggestionsAfterAnalysis(webBrowser);
            }

            base.UpdateStreamingMessage(webBrowser, streamingId, text, isComplete, cost, inputTokens, outputTokens);
        }
    }
}
