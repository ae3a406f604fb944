using System.IO;
using System.Reflection;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>
    /// What the chatbot's requests tell about the service in their user agent: the office it
    /// serves (its serial number, as the session holds it) and the program that runs.
    /// </summary>
    public static class ServiceSettings
    {
        public static string Empresa
        {
            get { return atendimento.DadosSessao.isNumeroSerie ?? string.Empty; }
        }

        public static string Exe
        {
            get
            {
                Assembly entrada = Assembly.GetEntryAssembly();
                return entrada == null ? string.Empty : Path.GetFileName(entrada.Location);
            }
        }
    }
}
