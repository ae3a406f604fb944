/*
 * Dual COM interface for restoring a backup by S3 prefix into a local folder and reading the last
 * error text.
 */
using System.Runtime.InteropServices;

namespace Dominio.RotinasAutomaticas.Client.PbInterop;

[ComVisible(true)]
[Guid("9FF3E27F-FAF9-48DF-8409-70DB95DA7F0D")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
public interface IBackupRestore
{
    int RestaurarBackup(string s3Prefix, string destinoLocal);
    string GetLastError();
}
