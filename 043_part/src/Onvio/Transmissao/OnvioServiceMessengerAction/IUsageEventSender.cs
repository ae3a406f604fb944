namespace Onvio.Transmissao.OnvioServiceMessengerAction.Eventos
{
    /// <summary>
    /// Sends a feature-usage event (ExternalAccessUsersSender: the count of users with external
    /// access of an office); UsageEventSender queues it in the events table.
    /// </summary>
    public interface IUsageEventSender
    {
        void Send(int count, int companyId);
    }
}
