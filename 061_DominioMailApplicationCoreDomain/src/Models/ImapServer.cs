using System.Runtime.InteropServices;

namespace Dominio.Mail.ApplicationCore.DomainModel.Models
{
    /// <summary>
    /// Where a copy of the sent mail is stored; an empty Host means no copy.
    /// </summary>
    public struct ImapServer
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string Host;
        [MarshalAs(UnmanagedType.LPStr)]
        public string Port;
        [MarshalAs(UnmanagedType.LPStr)]
        public string SecureSocketOptions;
    }
}
