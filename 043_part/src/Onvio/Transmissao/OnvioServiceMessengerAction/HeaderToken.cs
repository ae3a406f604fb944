namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>The access token a request is sent with (none when empty).</summary>
    public class HeaderToken
    {
        private readonly string token;

        public HeaderToken(string token)
        {
            this.token = token;
        }

        public string Token()
        {
            return this.token;
        }
    }
}
