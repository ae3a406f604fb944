/*
 * Wraps the subject line as one ANSI-marshaled string.
 */
using System.Runtime.InteropServices;

namespace Dominio.Mail.ApplicationCore.DomainModel.Models
{
    public struct Subject
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string Text;
    }
}
