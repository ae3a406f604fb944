/*
 * Pairs a file name with a content ID, both marshaled as null-terminated ANSI strings.
 */
using System.Runtime.InteropServices;

namespace Dominio.Mail.ApplicationCore.DomainModel.Models
{
    public struct LinkedResource
    {
        [MarshalAs(UnmanagedType.LPStr)]
        public string FileName;
        [MarshalAs(UnmanagedType.LPStr)]
        public string ContentId;
    }
}
