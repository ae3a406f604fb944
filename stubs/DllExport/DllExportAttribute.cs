// Stands in for RGiesecke.DllExport (UnmanagedExports), which marks static methods as native DLL
// exports for a host such as PowerBuilder. The package isn't served here: this plain attribute only
// carries the export name and calling convention; no native export table is written, so the host
// (stubs/PbHost) calls the methods by their .NET names.
using System;
using System.Runtime.InteropServices;

namespace RGiesecke.DllExport
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class DllExportAttribute : Attribute
    {
        public DllExportAttribute(string exportName)
        {
            ExportName = exportName;
        }

        public string ExportName { get; set; }

        public CallingConvention CallingConvention { get; set; }
    }
}
