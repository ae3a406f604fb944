using ConexoesDBODBC.Sybase;

namespace RENRATOR.InvoiceEvents.Application.Ports;

/// <summary>
/// Opens a connection by ODBC data source name and credentials.
/// </summary>
public interface IConnectionFactory
{
    MultiConexaoSybase Create(string name, string user, string password);
}
