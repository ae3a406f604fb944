using System.Security.Cryptography.X509Certificates;

namespace RENRATOR.InvoiceEvents.Application.Ports;

public interface IXmlSigner
{
    string Sign(string xml, X509Certificate2 certificate);
}
