using System.Net;

namespace TorreTro.Engines
{
    /// <summary>The answer of a SoapClient post: its status and its text.</summary>
    public class SoapResponse
    {
        private readonly HttpStatusCode status;
        private readonly string text;

        public SoapResponse(HttpStatusCode status, string text)
        {
            this.status = status;
            this.text = text;
        }

        public HttpStatusCode Status()
        {
            return this.status;
        }

        public string ResponseText()
        {
            return this.text;
        }
    }
}
