/*
 * One recipient entry holding a display name, a user name, and CC and BCC strings, all marshaled
 * as ANSI strings.
 */
using System.Runtime.InteropServices;

namespace Dominio.Mail.ApplicationCore.DomainModel.Models
{
    public struct Recipient
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string DisplayName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string UserName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string CC;
        [MarshalAs(UnmanagedType.LPStr)]
        public string BCC;
    }
}
