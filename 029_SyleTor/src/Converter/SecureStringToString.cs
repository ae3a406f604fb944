/*
 * Copies a SecureString into unmanaged Unicode memory and builds a managed string from it; the
 * finally block zeroes and frees that memory even when the copy fails.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SyleTor.Converter
{
    public static class SecureStringToString
    {
        public static string Convert(SecureString value)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToGlobalAllocUnicode(value);
                return Marshal.PtrToStringUni(valuePtr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(valuePtr);
            }
        }
    }
}
