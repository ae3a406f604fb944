using System;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLor.Core.Utils
{
    /// <summary>
    /// Lê o JSON da rubrica que o agente devolve no meio do texto (bloco ```json, entre os marcadores
    /// RUBRICA_BLOCK ou solto entre chaves) e o devolve normalizado para validação pelo host.
    /// </summary>
    public static class RubricaResponseParser
    {
        private static readonly Regex FencedJsonRegex = new Regex(@"```(?:json)?\s*([\[{].*?[\]}])\s*```",
            RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);

        /// <summary>JSON compacto da rubrica (o objeto "rubrica" quando vier embrulhado), ou null.</summary>
        public static string ExtractAndBuildNormalizedJson(string content)
        {
            var rubrica = ExtractRubrica(content);
            return rubrica == null ? null : rubrica.ToString(Formatting.None);
        }

        /// <summary>True quando o texto traz um JSON de rubrica com descrição para cadastrar.</summary>
        public static bool HasValidRubricaForCadastro(string content)
        {
            return !string.IsNullOrWhiteSpace(DataTransformer.GetString(ExtractRubrica(content), "descricao"));
        }

        /// <summary>Texto para exibir sem o trecho JSON da rubrica; null quando não há JSON no texto.</summary>
        public static string RemoveRubricaJsonBlockFromDisplay(string content)
        {
            if (!TryFindJson(content, out int start, out int length, out _)) return null;
            return (content.Substring(0, start) + content.Substring(start + length)).Trim();
        }

        private static JObject ExtractRubrica(string content)
        {
            if (!TryFindJson(content, out _, out _, out JToken token)) return null;
            var obj = token as JObject ?? (token as JArray)?.First as JObject;
            return obj?["rubrica"] as JObject ?? obj;
        }

        /// <summary>
        /// Acha o primeiro JSON válido do texto: primeiro um bloco cercado por ```, senão o trecho do
        /// primeiro '{' (ou '[') até o último '}' (ou ']'). start/length cobrem o bloco inteiro.
        /// </summary>
        internal static bool TryFindJson(string content, out int start, out int length, out JToken token)
        {
            start = length = 0;
            token = null;
            if (string.IsNullOrWhiteSpace(content)) return false;

            var fenced = FencedJsonRegex.Match(content);
            if (fenced.Success && TryParse(fenced.Groups[1].Value, out token))
            {
                start = fenced.Index;
                length = fenced.Length;
                return true;
            }

            foreach (var (open, close) in new[] { ('{', '}'), ('[', ']') })
            {
                int i = content.IndexOf(open);
                int j = content.LastIndexOf(close);
                if (i >= 0 && j > i && TryParse(content.Substring(i, j - i + 1), out token))
                {
                    start = i;
                    length = j - i + 1;
                    return true;
                }
            }
            return false;
        }

        private static bool TryParse(string json, out JToken token)
        {
            try
            {
                token = JToken.Parse(json);
                return token is JObject || token is JArray;
            }
            catch (JsonException)
            {
                token = null;
                return false;
            }
        }
    }
}
