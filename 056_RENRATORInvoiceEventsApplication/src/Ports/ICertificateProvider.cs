using System.Security.Cryptography.X509Certificates;

namespace RENRATOR.InvoiceEvents.Application.Ports;

public interface ICertificateProvider
{
    X509Certificate2 Load(string path, string password);
}
