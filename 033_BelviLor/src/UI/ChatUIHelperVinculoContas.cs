/*
 * Specializes the chat helper for account-link conversations by turning the agent's final text
 * into the JSON handed to callers; streaming updates are passed to the base unchanged.
 */
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BelviLor.Core.Utils;

namespace BelviLor.UI
{
    /// <summary>
    /// Helper específico para o fluxo de Vínculo de Contas.
    /// </summary>
    public class ChatUIHelperVinculoContas : ChatUIHelper
    {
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

        /// <summary>
        /// Always returns a JSON object. Errors give {"erro": ...} with the content serialized as a
        /// string, and blank content or content the extractor cannot normalize gives {"vinculos":
        /// []}.
        /// </summary>
        public override string GetParsedJsonFromAgentResponse(string fullContent, bool isError)
        {
            if (isError)
            {
                return "{\"erro\": " + Newtonsoft.Json.JsonConvert.SerializeObject(fullContent ?? "") + "}";
            }
            if (string.IsNullOrWhiteSpace(fullContent))
            {
                return "{\"vinculos\": []}";
            }

            // Usar VinculoContasResponse.ExtractAndBuildNormalizedJson
            // para extrair o JSON de vínculos e devolver o JSON limpo.
            var normalized = BelviLor.Core.Utils.VinculoContasResponse.ExtractAndBuildNormalizedJson(fullContent);
            if (string.IsNullOrWhiteSpace(normalized))
            {
                return "{\"vinculos\": []}";
            }
            return normalized;
        }
    }
}
