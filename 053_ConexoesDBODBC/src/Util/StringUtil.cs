/*
 * Converts a SecureString to an ordinary string by copying it into an unmanaged Unicode buffer,
 * which the finally block zeroes and frees even when the conversion fails.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace ConexoesDBODBC.Util
{
  public static class StringUtil
  {
    public static string SecureStringToString(SecureString value)
    {
      var stringPointer = System.IntPtr.Zero;
      try
      {
        stringPointer = Marshal.SecureStringToGlobalAllocUnicode(value);
        return Marshal.PtrToStringUni(stringPointer);
      }
      finally
      {
        Marshal.ZeroFreeGlobalAllocUnicode(stringPointer);
      }
    }
  }

}
