/*
 * Converts a SecureString back to an ordinary managed string by going through unmanaged memory,
 * and defines the exception type used for Portal API errors.
 */
namespace 꼨
{

    /// <summary>
    /// Classe de métodos privados do Portal.
    /// </summary>
    public static class ConversorSecureString
    {
        public static string 꽀(System.Security.SecureString valor)
        {
            System.IntPtr ponteiro = System.IntPtr.Zero;
            try
            {
                ponteiro = System.Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(valor);
                return System.Runtime.InteropServices.Marshal.PtrToStringUni(ponteiro);
            }
            finally
            {
                // Runs whether or not the conversion succeeds and zeroes the unmanaged copy before
                // freeing it; the returned managed string still holds the plain text.
                System.Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(ponteiro);
            }
        }
    }

    /// <summary>
    /// Erro na API do Portal.
    /// </summary>
    public class ExcecaoApiPortal
         : System.Exception
    {
        public ExcecaoApiPortal(string mensagem) 
            : base(mensagem) { }
    }
}
