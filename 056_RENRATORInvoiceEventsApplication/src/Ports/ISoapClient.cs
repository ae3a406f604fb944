using System.Threading.Tasks;
using RENRATOR.InvoiceEvents.Domain.Enums;

namespace RENRATOR.InvoiceEvents.Application.Ports;

/// <summary>
/// Posts the envelope to the environment's service and returns its retEnvEvento.
/// </summary>
public interface ISoapClient
{
    Task<string> SendAsync(string envelope, EnvironmentType environment);
}
