/*
 * Builds URL strings from paths; any exception, such as one from null input, yields an empty
 * string.
 */
using System;

namespace Parser
{
    public static class StringUtility
    {
        public static string GerarUrlLocalChromium(string asCaminho)
        {
            string retorno = "";

            try
            {
                retorno = asCaminho.Replace("\\", "/");

                retorno = @"file:///" + retorno;

                retorno = Uri.EscapeUriString(retorno).Replace("#", "%23");

            }
            catch
            {
                retorno = "";
            }

            return retorno;
        }

        /// <summary>
        /// Same escaping, without slash conversion or the file prefix.
        /// </summary>
        public static string GerarUrlChromium(string asCaminho)
        {
            string retorno = asCaminho;

            try
            {
                retorno = Uri.EscapeUriString(retorno).Replace("#", "%23");

            }
            catch
            {
                retorno = "";
            }

            return retorno;
        }
    }
}
