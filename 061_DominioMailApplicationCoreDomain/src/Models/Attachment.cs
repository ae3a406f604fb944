/*
 * Names one file to attach, marshaled as a null-terminated ANSI string.
 */
using System.Runtime.InteropServices;

namespace Dominio.Mail.ApplicationCore.DomainModel.Models
{
    public struct Attachment
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string FileName;
    }
}
