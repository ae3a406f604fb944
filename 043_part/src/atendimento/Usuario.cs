/*
 * Identifies the current Windows user and machine. Get asks user32 for the calling thread's
 * desktop, reads its user SID with information index C_SID into a 100-byte buffer and turns it
 * into string form through advapi32. If any step throws, including a failed conversion, it returns
 * Environment.UserName instead. GetMachine and GetUser simply return the Environment values.
 */
using System;
using System.Runtime.InteropServices;
using atendimento.Enums;

namespace atendimento
{
    internal class Usuario
    {
        private const int C_SID = 4;

        [DllImport("user32.dll")]
        private static extern bool GetUserObjectInformation(
        IntPtr hObj,
        int nIndex,
        [MarshalAs(UnmanagedType.LPArray)]
        byte[] pvInfo,
        int nLength,
        out uint lpnLengthNeeded);

        [DllImport("user32.dll")]
        private static extern IntPtr GetThreadDesktop(int dwThreadId);

        [DllImport("kernel32.dll")]
        public static extern int GetCurrentThreadId();

        [DllImport("advapi32", CharSet = CharSet.Auto, SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool ConvertSidToStringSid(
        [MarshalAs(UnmanagedType.LPArray)]
        byte[] pSID,
        out IntPtr ptrSid);

        public static string Get()
        {
            string Retorno = str.vazio;
            try
            {
                IntPtr hDesktop = GetThreadDesktop(GetCurrentThreadId());

                byte[] userSID = new byte[100];
                uint dwReturnLength = 0;
                GetUserObjectInformation(hDesktop, C_SID, userSID, 100, out dwReturnLength);

                IntPtr ptrSid = IntPtr.Zero;
                // A failed conversion raises Win32Exception, so the outer catch falls back to the
                // account name.
                if (!ConvertSidToStringSid(userSID, out ptrSid))
                {
                    throw new System.ComponentModel.Win32Exception();
                }
                try
                {
                    // If reading the string fails, the result keeps its initial value rather than
                    // taking the account name.
                    Retorno = Marshal.PtrToStringAuto(ptrSid);
                }
                catch { }
            }
            catch
            {
                Retorno = Environment.UserName;
            }
            return Retorno;
        }

        #region Methods

        public static string GetMachine()
        {
            return Environment.MachineName;
        }

        public static string GetUser()
        {
            return Environment.UserName;
        }


        #endregion Methods
    }
}
