/*
 * Returns the text of the first match of the pattern in the content, or an empty string when
 * nothing matches.
 */
using System.Text.RegularExpressions;

namespace Uteis.RegExp
{
    public class RegexExecute
    {
        public string ExecutarRegexMatch(string aConteudo, string aPattern)
        {
            Match match = Regex.Match(aConteudo, aPattern);
            if (match.Success)
            {
                return match.Value;
            }
            return "";
        }
    }
}
