using System.Reflection;

namespace TorreTro.Observability
{
    /// <summary>
    /// What the service tells the servers it calls about itself: its User-Agent is the entry
    /// assembly's name and version (the GitHub API refuses requests without one).
    /// </summary>
    public static class InformacoesSistema
    {
        public static string ObterUserAgent()
        {
            AssemblyName nome = (Assembly.GetEntryAssembly() ?? typeof(InformacoesSistema).Assembly).GetName();
            return nome.Name + "/" + nome.Version;
        }
    }
}
