using System;

namespace Servicos
{
    /// <summary>The version of the running program.</summary>
    public static class VersaoAplicacao
    {
        public static Version Atual
        {
            get { return typeof(VersaoAplicacao).Assembly.GetName().Version; }
        }
    }
}
