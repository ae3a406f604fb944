using RENRATOR.InvoiceEvents.Application.Models;

namespace RENRATOR.InvoiceEvents.Application.Ports;

public interface IEventResponseParser
{
    ParsedEventResponse Parse(string responseXml);
}
