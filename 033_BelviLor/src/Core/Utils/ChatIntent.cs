using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace BelviLor.Core.Utils
{
    /// <summary>
    /// Intenção da resposta digitada pelo usuário depois das rubricas similares (Listar, Cadastrar,
    /// Alterar ou não seguir). Compara sem acentos e sem diferenciar maiúsculas.
    /// </summary>
    public static class ChatIntent
    {
        public static bool IsNaoSeguir(string message) =>
            Matches(message, @"^nao\b|\b(cancelar|desistir|encerrar)\b");

        public static bool IsListar(string message) => Matches(message, @"\b(listar|lista|mostrar|ver)\b");

        public static bool IsAlterar(string message) => Matches(message, @"\b(alterar|altere|mudar|mude|modificar|trocar|ajustar)\b");

        public static bool IsCadastrar(string message) => Matches(message, @"^(sim|ok)\b|\b(cadastrar|cadastre|criar|crie|seguir|prosseguir|confirmar)\b");

        private static bool Matches(string message, string pattern)
        {
            if (string.IsNullOrWhiteSpace(message)) return false;
            return Regex.IsMatch(RemoverAcentos(message.Trim().ToLowerInvariant()), pattern);
        }

        private static string RemoverAcentos(string text)
        {
            var chars = text.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(chars.ToArray()).Normalize(NormalizationForm.FormC);
        }
    }
}
