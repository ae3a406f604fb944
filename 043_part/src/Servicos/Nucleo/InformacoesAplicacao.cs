using System.Reflection;

namespace Nucleo
{
    /// <summary>
    /// The running program, as the framework's client identification names it. Written from its
    /// caller (Utilitarios.IdentificacaoCliente).
    /// </summary>
    public static class InformacoesAplicacao
    {
        public static string Nome()
        {
            return (Assembly.GetEntryAssembly() ?? typeof(InformacoesAplicacao).Assembly).GetName().Name;
        }
    }
}
