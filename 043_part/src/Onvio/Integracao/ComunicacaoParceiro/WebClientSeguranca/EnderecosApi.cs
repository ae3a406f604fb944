namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>The platform APIs the login client asks: its configuration and the user's validation.</summary>
    public enum EnderecosApi
    {
        Configuracao,
        Validacao
    }
}
