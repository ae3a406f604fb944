using ConexoesDBODBC.Sybase;

namespace RENRATOR.InvoiceEvents.Application.Ports;

/// <summary>
/// The connection of one scope: a MultiConexaoSybase, or a native ODBC connection handle.
/// </summary>
public interface IConnectionAccessor
{
    MultiConexaoSybase Conexao { get; set; }

    nint? Hdbc { get; set; }
}
