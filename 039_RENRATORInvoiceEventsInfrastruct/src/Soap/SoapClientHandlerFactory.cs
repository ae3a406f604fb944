/*
 * Builds the HttpClientHandler for the SOAP client. It attaches the client certificate when one is
 * given and routes through a WebProxy only when the proxy is enabled and has a non-blank address.
 */
using System.Net;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using RENRATOR.InvoiceEvents.Application.Models;

namespace RENRATOR.InvoiceEvents.Infrastructure.Soap
{
    public static class SoapClientHandlerFactory
    {
        public static HttpClientHandler Create(X509Certificate2 cert, ProxyConfig proxy)
        {
            HttpClientHandler handler = new HttpClientHandler();

            if (cert != null)
            {
                handler.ClientCertificates.Add(cert);
            }

            if (proxy != null && proxy.Enabled && !string.IsNullOrWhiteSpace(proxy.Address))
            {
                handler.UseProxy = true;

                WebProxy webProxy = new WebProxy(proxy.Address, proxy.Port);
                // Credentials are set only when a user name is present; the password is passed as
                // it is.
                if (!string.IsNullOrEmpty(proxy.User))
                {
                    webProxy.Credentials = new NetworkCredential(proxy.User, proxy.Password);
                }

                handler.Proxy = webProxy;
            }

            return handler;
        }
    }
}
