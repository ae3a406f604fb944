using System.Security.Cryptography;

namespace EditorLayouts.Util
{
    public static class UtilCriptografia
    {
        /// <summary>
        /// Layout files are Rijndael-encrypted with a key that is not part of the project, so
        /// nothing is decoded here: every call fails.
        /// </summary>
        public static string descriptografaRijndael(string asTexto)
        {
            throw new CryptographicException("A chave dos layouts criptografados não faz parte do projeto: o layout não pode ser lido.");
        }
    }
}
