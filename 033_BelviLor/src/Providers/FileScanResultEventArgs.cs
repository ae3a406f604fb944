/*
 * Reports one file's scan and upload outcome and classifies the scan status as clean, threat or
 * error.
 */
using System;

namespace BelviLor.Providers
{
    public class FileScanResultEventArgs : EventArgs
    {
        public string FileId { get; set; }
        public string SessionId { get; set; }
        public string PartnerId { get; set; }
        public string FileName { get; set; }
        public string ScanStatus { get; set; }
        public string UploadStatus { get; set; }
        public long Timestamp { get; set; }

        public bool IsClean
        {
            get
            {
                // The comparison ignores case, so "no_threats_found" also counts as clean.
                return string.Equals(ScanStatus, "NO_THREATS_FOUND", StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool IsThreat
        {
            get
            {
                return string.Equals(ScanStatus, "THREATS_FOUND", StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool IsError
        {
            get
            {
                // Any other status, including null or empty, is an error, so exactly one of the
                // three properties is true.
                return !IsClean && !IsThreat;
            }
        }
    }
}
