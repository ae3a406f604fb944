using System;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLor.Core.Utils
{
    /// <summary>
    /// Leitura tolerante de campos JSON e limpeza dos textos que vêm do agente antes da exibição.
    /// </summary>
    public static class DataTransformer
    {
        /// <summary>Texto do campo, sem espaços nas pontas; null quando o campo falta, é null ou vazio.</summary>
        public static string GetString(JObject obj, string key)
        {
            var text = SafeTokenString(obj?[key])?.Trim();
            return string.IsNullOrEmpty(text) ? null : text;
        }

        /// <summary>Texto do campo como veio (espaços e quebras preservados, para juntar chunks); null quando falta.</summary>
        public static string GetRawString(JObject obj, string key)
        {
            return SafeTokenString(obj?[key]);
        }

        /// <summary>Número do campo; 0 quando falta ou não é número.</summary>
        public static double GetDouble(JObject obj, string key)
        {
            var text = SafeTokenString(obj?[key]);
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0d;
        }

        /// <summary>Valor escalar como texto (invariante); objeto ou array como JSON compacto; null para null.</summary>
        public static string SafeTokenString(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
                return null;
            if (token is JValue value)
                return value.Type == JTokenType.String ? (string)value.Value : Convert.ToString(value.Value, CultureInfo.InvariantCulture);
            return token.ToString(Formatting.None);
        }

        /// <summary>Decodifica entidades HTML (&amp;amp;, &amp;#39; ...).</summary>
        public static string DecodeHtmlEntities(string text)
        {
            return string.IsNullOrEmpty(text) ? text : WebUtility.HtmlDecode(text);
        }

        /// <summary>Remove caracteres de controle (menos tab e quebras), BOM, U+FFFD e surrogates sem par.</summary>
        public static string CleanUnicodeCharacters(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var sb = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (char.IsHighSurrogate(c))
                {
                    if (i + 1 < text.Length && char.IsLowSurrogate(text[i + 1])) { sb.Append(c).Append(text[++i]); }
                    continue;
                }
                if (char.IsLowSurrogate(c) || c == '\uFEFF' || c == '\uFFFD') continue;
                if (char.IsControl(c) && c != '\n' && c != '\r' && c != '\t') continue;
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>Título em uma linha: sem caracteres de controle, espaços colapsados e sem espaços nas pontas.</summary>
        public static string SanitizeTitleForDisplay(string title)
        {
            if (string.IsNullOrEmpty(title)) return string.Empty;
            return Regex.Replace(CleanUnicodeCharacters(title), @"\s+", " ").Trim();
        }

        /// <summary>Mensagem do usuário que pode ser enviada: algum texto além de espaços.</summary>
        public static bool ValidateInput(string input)
        {
            return !string.IsNullOrWhiteSpace(input);
        }
    }
}
