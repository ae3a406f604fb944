/*
 * Disposable contract that sends a SendEventCommand and returns a SendEventResult.
 */
using RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;
using System;

namespace atendimento.Integracoes
{
    public interface ISendEventWrapper : IDisposable
    {
        SendEventResult Send(SendEventCommand command);
    }
}
