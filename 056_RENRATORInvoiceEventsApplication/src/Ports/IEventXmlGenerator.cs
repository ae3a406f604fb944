using RENRATOR.InvoiceEvents.Application.Models;

namespace RENRATOR.InvoiceEvents.Application.Ports;

/// <summary>
/// Writes the detEvento block of the event types it supports.
/// </summary>
public interface IEventXmlGenerator
{
    bool SupportsEventType(string tpEvento);

    string GenerateDetEvento(EventData eventData);
}
