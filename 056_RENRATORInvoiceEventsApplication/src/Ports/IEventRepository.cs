using RENRATOR.InvoiceEvents.Domain.Entities;
using RENRATOR.InvoiceEvents.Domain.Enums;
using RENRATOR.InvoiceEvents.Domain.ValueObjects;

namespace RENRATOR.InvoiceEvents.Application.Ports;

/// <summary>
/// The stored events: status, messages, XML files, environment and closed periods.
/// </summary>
public interface IEventRepository
{
    /// <summary>
    /// Claims the event for sending; false when it is not waiting to be sent.
    /// </summary>
    bool TryStartSending(EventKey key);

    void UpdateStatus(EventKey key, EventStatus status);

    void AddMessage(EventKey key, ReturnMessage message);

    void SaveReturnXml(EventKey key, byte[] xml);

    void SaveXml(EventKey key, string tipoArquivo, byte[] xml);

    void SaveXml(EventKey key, string tipoArquivo, byte[] xml, string nomeArquivo);

    byte[] TryReadXml(EventKey key, string tipoArquivo);

    EnvironmentType GetEnvironment(int codiEmp);

    bool IsPeriodoApurado(EventKey key);
}
