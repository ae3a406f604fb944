/*
 * Holds the URI, body and HTTP method that RestTransmitter reads when sending. An unset Method
 * keeps the enum's default value.
 */
namespace 꽷
{
    /// <summary>
    /// Plain data with no validation; null Uri or Body pass through to the transmitter unchanged.
    /// </summary>
    public class RestRequest
    {
        private string _uri;
        private string _body;
        private atendimento.Transmissao.Banking.Request.Method _method;

        public string Uri
        {
            get
            {
                return this._uri;
            }
            set
            {
                this._uri = value;
            }
        }

        public string Body
        {
            get
            {
                return this._body;
            }
            set
            {
                this._body = value;
            }
        }

        public atendimento.Transmissao.Banking.Request.Method Method
        {
            get
            {
                return this._method;
            }
            set
            {
                this._method = value;
            }
        }
    }
}
