using RENRATOR.InvoiceEvents.Application.Models;

namespace RENRATOR.InvoiceEvents.Application.Ports;

public interface IEventXmlAssembler
{
    string Build(PendingEnvio envio);

    AssembledEventoXml BuildAssembled(PendingEnvio envio);
}
