namespace RENRATOR.InvoiceEvents.Application.Ports;

public interface IEventEnvelopeBuilder
{
    string Build(string signedXml, string idLote);
}
