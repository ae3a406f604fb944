using RENRATOR.InvoiceEvents.Domain.ValueObjects;

namespace RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;

/// <summary>
/// Input for one send of a tax event. The four integers form the event key; the XML (when empty,
/// the one stored for the event) is signed with the certificate loaded from the path and password.
/// </summary>
public class SendEventCommand
{
    public SendEventCommand(
        int codiEmp,
        int iEnvio,
        int idEvento,
        int codiNota,
        string eventXml,
        string certificatePath,
        string certificatePassword)
    {
        CodiEmp = codiEmp;
        IEnvio = iEnvio;
        IdEvento = idEvento;
        CodiNota = codiNota;
        EventXml = eventXml;
        CertificatePath = certificatePath;
        CertificatePassword = certificatePassword;
    }

    public int CodiEmp { get; }

    public int IEnvio { get; }

    public int IdEvento { get; }

    public int CodiNota { get; }

    public string EventXml { get; }

    public string CertificatePath { get; }

    public string CertificatePassword { get; }

    /// <summary>
    /// A new key is built on every read, from the same four values.
    /// </summary>
    public EventKey Key => new EventKey(CodiEmp, IEnvio, IdEvento, CodiNota);
}
