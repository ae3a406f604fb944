/*
 * Returns the string form of the security identifier of the account running the process, using two
 * Win32 calls from advapi32. GetSid first calls LookupAccountName with empty buffers to learn the
 * sizes it needs, then allocates the buffers and calls it again. It then converts the binary SID
 * with ConvertSidToStringSid. Any failure becomes an exception carrying the Win32 error message,
 * and the unmanaged SID buffer is freed on each return or throw after its allocation.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Security.Claims;

namespace atendimento
{
    public static class ControlSID
    {
        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool LookupAccountName(
            [In, MarshalAs(UnmanagedType.LPTStr)] string systemName,
            [In, MarshalAs(UnmanagedType.LPTStr)] string accountName,
            IntPtr sid,
            ref int cbSid,
            StringBuilder referencedDomainName,
            ref int cbReferencedDomainName,
            out int use);

        [DllImport("advapi32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern bool ConvertSidToStringSid(
            IntPtr sid,
            [In, Out, MarshalAs(UnmanagedType.LPTStr)] ref string pStringSid);

        public static string GetSid()
        {
            string domain_and_username = WindowsIdentity.GetCurrent().Name.ToString(); // Formats: DOMAIN\user or user@domain
            IntPtr pSID = IntPtr.Zero;
            int cbSid = 0;
            int cbReferencedDomainName = 0;
            int peUse;
            StringBuilder ReferencedDomainName = new StringBuilder();
            int err = 0;
            string sSID = "";

            // The first call, with a zero pSID and zero sizes, is expected to fail and fill cbSid
            // and cbReferencedDomainName with the required sizes. Any other outcome, including
            // success, raises an exception here.
            LookupAccountName(null, domain_and_username, pSID, ref cbSid, ReferencedDomainName, ref cbReferencedDomainName, out peUse);
            err = Marshal.GetLastWin32Error();
            if (err != 122)  //when the buffer is too small, this should be 122 (ERROR_INSUFFICIENT_BUFFER)
                throw new Exception(new System.ComponentModel.Win32Exception(err).Message);

            // Allocate buffers of the right size and call LookupAccountName again
            ReferencedDomainName = new StringBuilder(cbReferencedDomainName);
            pSID = Marshal.AllocHGlobal(cbSid);
            bool retVal = LookupAccountName(null, domain_and_username, pSID, ref cbSid, ReferencedDomainName, ref cbReferencedDomainName, out peUse);
            if (!retVal)
            {
                err = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(pSID);
                throw new Exception(new System.ComponentModel.Win32Exception(err).Message);
            }

            // Get a string representation of the account's security identifier (SID)
            retVal = ConvertSidToStringSid(pSID, ref sSID);
            if (!retVal)
            {
                err = Marshal.GetLastWin32Error();
                Marshal.FreeHGlobal(pSID);
                throw new Exception(new System.ComponentModel.Win32Exception(err).Message);
            }

            // Done with the pSID
            Marshal.FreeHGlobal(pSID);

            return sSID;
        }
    }
}
