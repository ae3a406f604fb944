/*
 * Gets the string SID of the current Windows user through advapi32. LookupAccountName is called
 * first with zero sizes to learn the buffer lengths, then again with allocated buffers, and
 * ConvertSidToStringSid formats the result. The unmanaged SID buffer is freed on every path after
 * it is allocated. Failures are raised as a plain Exception carrying the Win32 error text.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using a;

namespace 굔
{
    public static class SidHelper
    {
        [DllImport("advapi32.dll", EntryPoint = "LookupAccountName", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool LookupAccountName([In, MarshalAs(UnmanagedType.LPTStr)] string systemName, [In, MarshalAs(UnmanagedType.LPTStr)] string accountName, IntPtr sid, ref int sidLength, StringBuilder domainName, ref int domainNameLength, out int sidUse);

        [DllImport("advapi32.dll", EntryPoint = "ConvertSidToStringSid", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ConvertSidToStringSid(IntPtr sid, [In, Out, MarshalAs(UnmanagedType.LPTStr)] ref string stringSid);

        public static string GetCurrentUserSid() 
        {
            string accountName = System.Security.Principal.WindowsIdentity.GetCurrent().Name.ToString();
            IntPtr sid = IntPtr.Zero;
            int sidLength = 0;
            int domainNameLength = 0;
            int sidUse;
            StringBuilder domainName = new StringBuilder();
            int error = 0;
            string stringSid = hj.굔귎();

            // The null system name means the local machine, and the zero sizes make the call fail
            // on purpose so it writes the required SID and domain lengths.
            LookupAccountName((string)null, accountName, sid, ref sidLength, domainName, ref domainNameLength, out sidUse);
            error = Marshal.GetLastWin32Error();

            // 122 is ERROR_INSUFFICIENT_BUFFER, the expected failure; any other code, including 0
            // from an unexpected success, throws.
            if (error != 122) 
            {
                throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
            }

            domainName = new StringBuilder(domainNameLength);
            // Allocated with the size the first call reported.
            sid = Marshal.AllocHGlobal(sidLength);

            if (!LookupAccountName((string)null, accountName, sid, ref sidLength, domainName, ref domainNameLength, out sidUse)) 
            {
                error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(sid);
                throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
            }

            // On success the marshaler returns the SID text in S-1-5-… form.
            if (!ConvertSidToStringSid(sid, ref stringSid))
            {
                error = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(sid);
                throw new Exception(new System.ComponentModel.Win32Exception(error).Message);
            }

            Marshal.FreeHGlobal(sid);

            return stringSid;

        }
    }
}
