using System;
using System.Globalization;

namespace BelviLor.Core.Utils
{
    public static class StringUtils
    {
        /// <summary>
        /// Remove do fim do texto o trecho informado (ex.: o agente repetindo a pergunta do usuário
        /// no final da resposta). Sem o trecho no fim, devolve o texto como veio.
        /// </summary>
        public static string StripTrailingSubstring(string text, string trailing)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(trailing)) return text;
            var trimmed = text.TrimEnd();
            var suffix = trailing.Trim();
            if (trimmed.Length <= suffix.Length || !trimmed.EndsWith(suffix, StringComparison.Ordinal))
                return text;
            return trimmed.Substring(0, trimmed.Length - suffix.Length).TrimEnd();
        }

        /// <summary>Nome para a saudação: cada palavra com inicial maiúscula; vazio vira "Usuário".</summary>
        public static string ToDisplayName(string user)
        {
            if (string.IsNullOrWhiteSpace(user)) return "Usuário";
            var culture = CultureInfo.GetCultureInfo("pt-BR");
            return culture.TextInfo.ToTitleCase(user.Trim().ToLower(culture));
        }
    }
}
