/*
 * Holds plain-text and HTML versions of the body, each marshaled as an ANSI string.
 */
using System.Runtime.InteropServices;

namespace Dominio.Mail.ApplicationCore.DomainModel.Models
{
    public struct Body
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string Text;
        [MarshalAs(UnmanagedType.LPStr)]
        public string Html;
    }
}
