using System.Runtime.InteropServices;

namespace Dominio.RotinasAutomaticas.Client.PbInterop;

/// <summary>
/// A separate interface with its own GUID adds RestaurarBackupEx while IBackupRestore stays
/// unchanged for existing callers.
/// </summary>
[ComVisible(true)]
[Guid("B3C2A1D4-E5F6-4789-A0B1-C2D3E4F50617")]
[InterfaceType(ComInterfaceType.InterfaceIsDual)]
public interface IBackupRestore2
{
    /// <summary>
    /// Compatibilidade com versões anteriores: restaura apenas o diretório informado (sem recursividade).
    /// </summary>
    int RestaurarBackup(string s3Prefix, string destinoLocal);

    /// <summary>
    /// Restaura o backup a partir do prefixo informado.
    /// </summary>
    /// <param name="s3Prefix">Prefixo no bucket (ex.: "5320/Backup/SQL Server/2026-05-08").</param>
    /// <param name="destinoLocal">Diretório local onde os arquivos vão ser gravados.</param>
    /// <param name="recursivo">Quando true, percorre todas as subpastas do prefixo.</param>
    int RestaurarBackupEx(string s3Prefix, string destinoLocal, bool recursivo);

    /// <summary>
    /// Declared again here because a COM interface does not inherit members from IBackupRestore.
    /// </summary>
    string GetLastError();
}
