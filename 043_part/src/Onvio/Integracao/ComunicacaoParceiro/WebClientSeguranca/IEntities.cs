namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>The settings a login-client connection class builds (TAP_Configuracao, TAP_ConfiguracaoDigitalBanking).</summary>
    public interface IEntities
    {
    }
}
