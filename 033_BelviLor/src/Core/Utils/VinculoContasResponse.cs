using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLor.Core.Utils
{
    /// <summary>
    /// Lê os vínculos de conta referencial da resposta do agente e devolve {"vinculos":[...]}.
    /// </summary>
    public static class VinculoContasResponse
    {
        /// <summary>JSON {"vinculos":[...]} (um array solto também vale), ou null quando a resposta não traz vínculos.</summary>
        public static string ExtractAndBuildNormalizedJson(string content)
        {
            if (!RubricaResponseParser.TryFindJson(content, out _, out _, out JToken token)) return null;
            var vinculos = token as JArray ?? (token as JObject)?["vinculos"] as JArray;
            if (vinculos == null) return null;
            return new JObject { ["vinculos"] = vinculos }.ToString(Formatting.None);
        }
    }
}
