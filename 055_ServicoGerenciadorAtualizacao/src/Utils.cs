/*
 * Regex helpers for checking text before it is used in SQL. IsSecure compiles the given pattern
 * and reports true only when the text contains none of its matches.
 */
using System.Text.RegularExpressions;

namespace ServicoGerenciadorAtualizacao
{
    public class Utils
    {
        public enum REGEX_LIST {
            SECURE,
            CUSTOM
        };

        /// <summary>
        /// Character class of punctuation, used when GetRegex is asked for SECURE.
        /// </summary>
        private static string REGEX_SEGURANCA = @"[$&+,;?@#|'<>()%!]";

        /// <summary>
        /// Constante que define Regex que verifica se contém (';'). 
        /// (No sqlite o ';' representa FIM da sentenca)
        /// </summary>
        public static string REGEX_SQLINJECT = @"[;]";

        /// <summary>
        /// SECURE ignores reg and uses REGEX_SEGURANCA; CUSTOM uses reg as the pattern. A new Regex
        /// is built on every call.
        /// </summary>
        public static Regex GetRegex(REGEX_LIST rx, string reg = "")
        {
            string strRegex = reg;

            switch (rx)
            {
                case REGEX_LIST.SECURE:
                    strRegex = REGEX_SEGURANCA;
                    break;
                case REGEX_LIST.CUSTOM:
                    strRegex = reg;
                    break;
            }

            return new Regex(strRegex);
        }

        /// <summary>
        /// With the pattern "[;]", "id = 3" gives true and "id = 3; x" gives false; a null text
        /// makes Regex.IsMatch throw ArgumentNullException.
        /// </summary>
        public static bool IsSecure(string setence, string rx)
        {
            var regex = GetRegex(REGEX_LIST.CUSTOM, rx);
            return !regex.IsMatch(setence);
        }
    }
}
