using System.Data;

namespace RENRATOR.InvoiceEvents.Application.Ports;

/// <summary>
/// Runs a <see cref="SybaseCommand"/> on the database; ExecuteCommand returns the affected rows.
/// </summary>
public interface ISybaseExecutor
{
    DataTable GetDataTable(SybaseCommand command);

    int ExecuteCommand(SybaseCommand command, bool withTransaction);
}
