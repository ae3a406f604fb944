using System.Configuration;

namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
    /// <summary>
    /// The login client's settings (application settings of the service's config file, under
    /// these names; not set: no login screen, no app name, no session time, no streaming URL, no
    /// token).
    /// </summary>
    public static class WebClientSegurancaSettings
    {
        public static bool WebClientSegurancaExibirTelaLogin
        {
            get { return bool.TryParse(Ler("WebClientSegurancaExibirTelaLogin"), out bool valor) && valor; }
        }

        public static string WebClientSegurancaAppName
        {
            get { return Ler("WebClientSegurancaAppName"); }
        }

        public static int WebClientSegurancaTempoSessaoMinutos
        {
            get { return int.TryParse(Ler("WebClientSegurancaTempoSessaoMinutos"), out int valor) ? valor : 0; }
        }

        public static string WebClientSegurancaUrlAppStreaming
        {
            get { return Ler("WebClientSegurancaUrlAppStreaming"); }
        }

        public static string WebClientSegurancaTokenDTWeb
        {
            get { return Ler("WebClientSegurancaTokenDTWeb"); }
        }

        private static string Ler(string nome)
        {
            return ConfigurationManager.AppSettings[nome] ?? string.Empty;
        }
    }
}
