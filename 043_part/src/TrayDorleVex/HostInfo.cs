namespace TrayDorleVex
{
    using System.Security;

    /// <summary>
    /// The login the tray's database probe opens its session with (DatabaseHealthMonitor.CreateProbe
    /// hands these to BancoDados.MonitorSessaoBanco as user, password and reserve password): the
    /// service's own database login (꼻.꼻꼟: user and password), and the reserve password tried
    /// when the server refuses the first, which is not in the checkout (TextosMonitor).
    /// </summary>
    internal static class HostInfo
    {
        public static string MachineName()
        {
            return global::꼻.꼻꼟.꽀();
        }

        public static SecureString Version()
        {
            return global::꼻.꼻꼟.꽫();
        }

        public static SecureString ServiceName()
        {
            SecureString senha = new SecureString();
            foreach (char c in TextosMonitor.SenhaReserva())
            {
                senha.AppendChar(c);
            }

            senha.MakeReadOnly();
            return senha;
        }
    }
}
