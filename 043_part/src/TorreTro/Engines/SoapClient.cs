using System.IO;
using System.Net;
using System.Text;

namespace TorreTro.Engines
{
    /// <summary>
    /// The robotics API's post: a form field (SetData) carrying the message (SetParameter), sent
    /// with the content type, encoding, timeout and user agent set, as the window's controller
    /// posts (ControleRequisicao.getRequisicao); the answer's text comes back whatever its status.
    /// </summary>
    public class SoapClient
    {
        public enum EMethod { GET, POST }

        private readonly string url;
        private readonly EMethod method;
        private string contentType;
        private string data = string.Empty;
        private string parameter = string.Empty;
        private string encoding = Encoding.UTF8.BodyName;
        private int timeOut = atendimento.RequisicaoRESTFul.TIMEOUT_PADRAO;
        private string userAgent;

        public SoapClient(string url, EMethod method)
        {
            this.url = url;
            this.method = method;
        }

        public void SetContentType(string value) { this.contentType = value; }

        public void SetData(string value) { this.data = value; }

        public void SetParameter(string value) { this.parameter = value; }

        public void SetEncoding(string value) { this.encoding = value; }

        public void SetTimeOut(int value) { this.timeOut = value; }

        public void SetUserAgent(string value) { this.userAgent = value; }

        /// <summary>Sends the form, with the parameters appended to the address.</summary>
        public SoapResponse Send(string parameters)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(this.url + parameters);
            request.Method = this.method.ToString();
            request.Timeout = this.timeOut;
            request.ContentType = this.contentType;
            request.UserAgent = this.userAgent;
            Encoding bodyEncoding = Encoding.GetEncoding(this.encoding);
            if (this.method == EMethod.POST)
            {
                byte[] body = bodyEncoding.GetBytes(this.data + "=" + this.parameter);
                request.ContentLength = body.Length;
                using (Stream output = request.GetRequestStream())
                {
                    output.Write(body, 0, body.Length);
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
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), bodyEncoding))
            {
                return new SoapResponse(response.StatusCode, reader.ReadToEnd());
            }
        }
    }
}
