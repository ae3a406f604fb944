using System;
using RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;

namespace 꼻
{
    /// <summary>
    /// One pipeline built for one certificate: sends event commands until the caller disposes it.
    /// </summary>
    public interface IEventosPipeline : IDisposable
    {
        SendEventResult 꽀(SendEventCommand command);
    }
}
