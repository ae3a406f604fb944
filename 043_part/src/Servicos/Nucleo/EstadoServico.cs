using System;
using System.Reflection;

namespace Nucleo
{
    /// <summary>
    /// State of the running service that the framework's client identification reads
    /// (Utilitarios.IdentificacaoCliente). Written from its callers: the application version is the
    /// version of the program that runs, and the installation's identification is set by whoever
    /// knows it (empty until then).
    /// </summary>
    public static class EstadoServico
    {
        public static Version VersaoAplicacao = (Assembly.GetEntryAssembly() ?? typeof(EstadoServico).Assembly).GetName().Version;

        public static string IdentificacaoInstalacao = string.Empty;
    }
}
