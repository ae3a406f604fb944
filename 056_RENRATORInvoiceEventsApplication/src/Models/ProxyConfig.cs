/*
 * Settable proxy settings: an on/off flag, address, port, user and password.
 */
namespace RENRATOR.InvoiceEvents.Application.Models;

public class ProxyConfig
{
    public bool Enabled { get; set; }

    public string Address { get; set; }

    public int Port { get; set; }

    public string User { get; set; }

    public string Password { get; set; }
}
