using System;
using System.IO;
using System.Security.Cryptography;

namespace atendimento.AtendimentoOnvio.Publicacao.Util
{
    /// <summary>
    /// Classe que provê algumas funções úteis relacionadas com o processo de publicação
    /// </summary>
    public static class UtilPublicacao
    {
        /// <summary>
        /// Converte um arquivo em string do tipo base64 para uma lista de bytes
        /// </summary>
        /// <param name="asBase64">String do arquivo em base64</param>
        /// <returns>Lista de bytes do arquivo base64</returns>
        public static byte[] FromBase64Stream(string asBase64)
        {
            // Base64 text is decoded by writing it through a CryptoStream with FromBase64Transform
            // into memory.
            byte[] laRetorno;
            using (MemoryStream loMemoryStream = new MemoryStream())
            {
                using (CryptoStream loCryptoStream = new CryptoStream(loMemoryStream, new FromBase64Transform(), CryptoStreamMode.Write))
                {
                    using (StreamWriter loStreamWriter = new StreamWriter(loCryptoStream))
                    {
                        loStreamWriter.Write(asBase64);
                        loStreamWriter.Flush();
                        loCryptoStream.FlushFinalBlock();

                        // The bytes are read after the final block is flushed,
                        // so every block the transform produces is included.
                        laRetorno = loMemoryStream.ToArray();
                    }
                }
            }

            return laRetorno;
        }

        /// <summary>
        /// Obtém um path temporário para um arquivo a ser publicado
        /// </summary>
        /// <param name="asExtensao">Extensão a ser utilizado no arquivo temporário</param>
        /// <returns>Caminho do arquivo temporário</returns>
        public static string getNomeArquivoTemp(string asExtensao = "tmp")
        {
            // A new GUID in the name keeps parallel publications from sharing a temporary file.
            return Path.GetTempPath() + Guid.NewGuid() + "." + asExtensao;
        }
    }
}
