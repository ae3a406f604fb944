using System.Reflection;

namespace Servicos.Clients.Progresso
{
    /// <summary>
    /// The User-Agent the service's HTTP clients send (OrchestratorProgressClientWin). Written from
    /// its caller: the program's name and its assembly version, as a product token.
    /// </summary>
    public static class HttpUserAgentServicoDominio
    {
        public static string ComVersaoAssembly()
        {
            AssemblyName nome = (Assembly.GetEntryAssembly() ?? typeof(HttpUserAgentServicoDominio).Assembly).GetName();
            return nome.Name + "/" + nome.Version;
        }
    }
}
