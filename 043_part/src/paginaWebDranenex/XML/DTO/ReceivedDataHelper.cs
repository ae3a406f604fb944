using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;

namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// Posts a checker's query to the web page's service and gives back the answer's text in the
    /// encoding asked for (EmailChecker). The query goes as XML, like the folder's other DTOs, with the
    /// user agent and the extra headers given. No user agent: RotinasUserAgentInvalidoException; a 401
    /// or 403: RotinasUserAgentException; any other error status: RotinasRequestException. A
    /// read-only query goes to the service's read-only address. The addresses are not in the
    /// checkout: they are read from the hidden table, and fail there.
    /// </summary>
    public static class ReceivedDataHelper
    {
        public static string postReceivedCustomEncoding(BaseQueryDTO query, string userAgent, bool readOnly, WebHeaderCollection headers, string encoding)
        {
            if (string.IsNullOrWhiteSpace(userAgent))
            {
                throw new RotinasUserAgentInvalidoException(TextosPaginaWeb.UserAgentAusente());
            }

            string endereco = readOnly ? TextosPaginaWeb.EnderecoSomenteLeitura() : TextosPaginaWeb.Endereco();
            HttpWebRequest requisicao = (HttpWebRequest)WebRequest.Create(endereco);
            requisicao.Method = "POST";
            requisicao.UserAgent = userAgent;
            requisicao.ContentType = "application/xml";
            requisicao.Proxy = TorreTro.ConfiguracaoProxy.Obter();
            if (headers != null)
            {
                requisicao.Headers.Add(headers);
            }

            byte[] corpo;
            using (MemoryStream fluxo = new MemoryStream())
            {
                new XmlSerializer(query.GetType()).Serialize(fluxo, query);
                corpo = fluxo.ToArray();
            }
            requisicao.ContentLength = corpo.Length;
            using (Stream envio = requisicao.GetRequestStream())
            {
                envio.Write(corpo, 0, corpo.Length);
            }

            try
            {
                using (HttpWebResponse resposta = (HttpWebResponse)requisicao.GetResponse())
                using (StreamReader leitor = new StreamReader(resposta.GetResponseStream(), Encoding.GetEncoding(encoding)))
                {
                    return leitor.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                HttpStatusCode status = ((HttpWebResponse)ex.Response).StatusCode;
                if (status == HttpStatusCode.Unauthorized || status == HttpStatusCode.Forbidden)
                {
                    throw new RotinasUserAgentException(status, ex.Message);
                }
                throw new RotinasRequestException(status, ex.Message);
            }
        }
    }
}
