/*
 * Builds regular expressions from a fixed character class or from a caller's pattern, and tests
 * text against them.
 */
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace wfa_gerenciador_atualizacoes
{
    class Utils
    {
        public enum REGEX_LIST
        {
            SECURE,
            CUSTOM,
        }

        public enum TipoCaminhoPasta
        {
            Rede,
            Local,
        }

        static string REGEX_SEGURANCA = @"[$&+,;?@#|'<>()%!]";

        public static string REGEX_SQLINJECT = @"[;]";

        public static Regex GetRegex(REGEX_LIST rx, string reg = "")
        {
            string result = reg;

            switch (rx)
            {
                case REGEX_LIST.SECURE: result = REGEX_SEGURANCA; break;
                case REGEX_LIST.CUSTOM: result = reg; break;
            }

            return new Regex(result.ToString());
        }

        public static bool IsSecure(string setence, string rx)
        {
            // True only when the pattern finds no match; for example, with REGEX_SQLINJECT "[;]"
            // the text "a;b" yields false and "ab" yields true.
            return GetRegex(REGEX_LIST.CUSTOM, rx).IsMatch(setence) == false;
        }
    }
}
