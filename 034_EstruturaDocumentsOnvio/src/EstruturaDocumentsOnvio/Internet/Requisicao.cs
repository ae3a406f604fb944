using System;
using System.IO;
using System.Net;
using System.Text;

namespace EstruturaDocumentsOnvio.Internet
{
    /// <summary>
    /// One JSON request of the folder dialog: GET, or POST with PostData sent as UTF-8. The proxy
    /// comes from DadosProxy when it is in use. An HTTP error status comes back as a Resposta; a
    /// failure with no reply throws.
    /// </summary>
    public class Requisicao
    {
        public enum EMethod { GET, POST }

        private readonly string isUrl;
        private readonly WebHeaderCollection iHeaders = new WebHeaderCollection();

        public EMethod Method { get; set; }
        public string PostData { get; set; }

        public Requisicao(string asUrl)
        {
            isUrl = asUrl;
            Method = EMethod.GET;
            PostData = "";
        }

        /// <summary>
        /// Content-Type goes to the request's own property; the rest are sent as given.
        /// </summary>
        public void addHeader(string asNome, string asValor)
        {
            iHeaders.Add(asNome, asValor);
        }

        public Resposta ExecutaRequisicao()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(isUrl);
            request.Method = Method.ToString();
            if (DadosProxy.ibUtilizaProxy)
            {
                request.Proxy = new WebProxy(DadosProxy.isEnderecoProxy, DadosProxy.iiPorta);
                request.Proxy.Credentials = new NetworkCredential(DadosProxy.isUsuario, DadosProxy.isSenha);
            }
            foreach (string lsNome in iHeaders.AllKeys)
            {
                if (string.Equals(lsNome, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    request.ContentType = iHeaders[lsNome];
                else
                    request.Headers[lsNome] = iHeaders[lsNome];
            }
            if (Method != EMethod.GET)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(PostData ?? "");
                request.ContentLength = bytes.Length;
                using (Stream saida = request.GetRequestStream())
                {
                    saida.Write(bytes, 0, bytes.Length);
                }
            }

            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)ex.Response;
            }
            using (response)
            using (StreamReader leitor = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return new Resposta(response.StatusCode, leitor.ReadToEnd(), response.StatusDescription);
            }
        }
    }
}
