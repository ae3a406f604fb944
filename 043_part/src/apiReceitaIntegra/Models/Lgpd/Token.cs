namespace apiReceitaIntegra.Models.Lgpd
{
    /// <summary>
    /// The session of the Receita Integra LGPD API (GetToken's content): the access token sent with
    /// each request and the refresh token it is renewed with. Clear discards the access token only,
    /// so the refresh token stays for RenewToken (the services clear it first, then renew with it).
    /// Written from its callers.
    /// </summary>
    public class Token
    {
        public string AccessToken { get; set; }

        public string RefreshToken { get; set; }

        public void Clear()
        {
            this.AccessToken = null;
        }
    }
}
