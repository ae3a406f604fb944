/*
 * Holds the installer's file name and switches, the special-character check run on the install
 * folder, and the Base64 decoding of the program argument.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace AtualizaArquivosAgente
{
    public class Utils
    {
        public static readonly string NOME_ARQUIVO_AGENTE = @"\InstalaAgente.exe";
        public static readonly string ARGUMENTO_INSTALACAO = " /verysilent /norestart /nocloseapplications /dir=\"{0}\"";
        /// <summary>
        /// Matches a string that contains any one of these characters anywhere.
        /// </summary>
        private static Regex regex = new Regex(@"[$&+,;?@#|'<>()%!]");
        public static Regex GetRegex()
        {
            return regex;
        }

        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
            return Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }
}
