using System.Collections.Generic;
using RENRATOR.InvoiceEvents.Application.Models;

namespace RENRATOR.InvoiceEvents.Application.Ports;

/// <summary>
/// Reads the rows waiting to be sent (SITUACAO 1). ReadEnvio returns null when there are none.
/// </summary>
public interface IPendingEnvioReader
{
    IReadOnlyList<PendingEnvio> ReadPending(int codiEmp);

    PendingEnvio ReadEnvio(int codiEmp, int iEnvio, int idEvento, int codiNota);
}
