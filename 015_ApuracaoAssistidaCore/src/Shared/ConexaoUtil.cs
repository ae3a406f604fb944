/*
 * Creates a NativeOdbcExecutor over an existing ODBC connection handle.
 */
using System;

namespace ApuracaoAssistida.Core.Shared
{
    internal static class ConexaoUtil
    {
        public static NativeOdbcExecutor AbrirExecutorNativo(IntPtr hdbc)
        {
            return new NativeOdbcExecutor(hdbc);
        }
    }
}
