using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace 꼨
{
    /// <summary>
    /// Unpacks the compressed payloads of the service-desk and transport messages (GerenciadorAtendimentos, 꼨꽆): 꽀
    /// tells whether a text is packed (Base64 of GZip data: it decodes and starts with the GZip
    /// signature 1F 8B), 꽫 gives the UTF-8 text it holds. Written from those callers, which expand
    /// the payload only when 꽀 accepts it and parse any other text as it is.
    /// </summary>
    public class DescompactadorConteudo
    {
        public bool 꽀(string texto)
        {
            byte[] dados = Decodificar(texto);
            return dados != null && dados.Length > 2 && dados[0] == 0x1F && dados[1] == 0x8B;
        }

        public string 꽫(string texto)
        {
            byte[] dados = Decodificar(texto);
            if (dados == null)
            {
                throw new FormatException("conteúdo não está em Base64");
            }
            using (MemoryStream origem = new MemoryStream(dados))
            using (GZipStream descompactador = new GZipStream(origem, CompressionMode.Decompress))
            using (StreamReader leitor = new StreamReader(descompactador, Encoding.UTF8))
            {
                return leitor.ReadToEnd();
            }
        }

        private static byte[] Decodificar(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto))
            {
                return null;
            }
            try
            {
                return Convert.FromBase64String(texto.Trim());
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }
}
