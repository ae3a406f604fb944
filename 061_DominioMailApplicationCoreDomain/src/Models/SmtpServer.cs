using System.Runtime.InteropServices;

namespace Dominio.Mail.ApplicationCore.DomainModel.Models
{
    /// <summary>
    /// Port and SecureSocketOptions are text, parsed when connecting (an unknown option gives Auto).
    /// </summary>
    public struct SmtpServer
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string Host;
        [MarshalAs(UnmanagedType.LPStr)]
        public string Port;
        [MarshalAs(UnmanagedType.LPStr)]
        public string SecureSocketOptions;
    }
}
