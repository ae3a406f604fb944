using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace 꽀
{
    /// <summary>
    /// Removes from a text the snippets delimited by a list of known URLs.
    /// </summary>
    public class SnippetCleaner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SnippetCleaner"/> class.
        /// </summary>
        public SnippetCleaner()
        {
        }

        /// <summary>
        /// Removes the snippets delimited by the known URLs.
        /// </summary>
        /// <param name="entrada"> Input string to be cleaned. </param>
        /// <returns> Returns the input string without the snippets delimited by the known URLs. </returns>
        public string Clean(string entrada)
        {
            // The URLs are applied in list order, each one to the output of the previous pass, so
            // an earlier removal can change what a later pattern matches.
            string saida = entrada;

            foreach (string url in GetUrls())
            {
                // Blank entries are skipped, because an empty URL would produce a pattern whose
                // delimiters match almost anywhere.
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // Each URL is inserted into the pattern unescaped, so any regex metacharacters
                    // in a URL take part in the matching; it appears twice, once as each delimiter
                    // of the removed snippet.
                    saida = new Regex(a.gv.꽛() + url + a.gv.꽑() + url + a.gv.꽂(), RegexOptions.CultureInvariant).Replace(saida, string.Empty);
                }
            }

            return saida;
        }

        /// <summary>
        /// Gets a list of URLs.
        /// </summary>
        /// <returns> Returns a list of URL strings. </returns>
        private List<string> GetUrls()
        {
            return new List<string>
            {
                a.gv.꾄(),
                a.gv.꼬(),
                a.gv.꽭(),
                a.gv.꽱(),
                a.gv.꾖(),
                a.gv.꾎(),
                a.gv.꾌()
            };
        }
    }
}
