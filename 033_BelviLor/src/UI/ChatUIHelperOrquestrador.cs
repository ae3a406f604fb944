using System.Windows.Forms;

namespace BelviLor.UI
{
    /// <summary>
    /// Helper específico para o fluxo de Orquestrador.
    /// </summary>
    public class ChatUIHelperOrquestrador : ChatUIHelper
    {
        /// <summary>
        /// Sugestões de prompts exibidas na tela inicial (vazia) do orquestrador.
        /// </summary>
        private static readonly string[] OrquestradorSuggestions = new string[0];

        /// <summary>
        /// The base welcome message comes first, then the suggestion area is filled; the list is
        /// empty, so no prompts are offered.
        /// </summary>
        public override void ShowWelcomeMessage(WebBrowser webBrowser)
        {
            base.ShowWelcomeMessage(webBrowser);
            SetReportSuggestionsContent(webBrowser, true, OrquestradorSuggestions);
        }

        /// <summary>
        /// Only calls the base method, so streaming renders exactly as in the base helper.
        /// </summary>
        public override void UpdateStreamingMessage(
            WebBrowser webBrowser,
            string streamingId,
            string content,
            bool isComplete,
            double? cost = null,
            int? inputTokens = null,
            int? outputTokens = null)
        {
            base.UpdateStreamingMessage(webBrowser, streamingId, content, isComplete, cost, inputTokens, outputTokens);
        }
    }
}
