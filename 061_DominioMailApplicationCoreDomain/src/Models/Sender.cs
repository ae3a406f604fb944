/*
 * Sender identity and login details as ANSI-marshaled strings; AuthMethod holds the method as text
 * rather than as the AuthMethod enum.
 */
using System.Runtime.InteropServices;

namespace Dominio.Mail.ApplicationCore.DomainModel.Models
{
    public struct Sender
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string DisplayName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string UserName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string Password;
        [MarshalAs(UnmanagedType.LPStr)]
        public string AuthMethod;
    }
}
