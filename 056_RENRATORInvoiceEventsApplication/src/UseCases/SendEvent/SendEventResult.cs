/*
 * Immutable result of one send attempt: success flag, status code and description, protocol
 * number, event status and a classified outcome.
 */
using RENRATOR.InvoiceEvents.Domain.Enums;
using RENRATOR.InvoiceEvents.Domain.Services;

namespace RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;

public class SendEventResult
{
    public SendEventResult(
        bool success,
        int statusCode,
        string statusDescription,
        string protocolNumber,
        EventStatus eventStatus,
        EventOutcome outcome)
    {
        Success = success;
        StatusCode = statusCode;
        StatusDescription = statusDescription;
        ProtocolNumber = protocolNumber;
        EventStatus = eventStatus;
        Outcome = outcome;
    }

    /// <summary>
    /// This shorter constructor derives the outcome from the status, so callers need not pass both.
    /// </summary>
    public SendEventResult(
        bool success,
        int statusCode,
        string statusDescription,
        string protocolNumber,
        EventStatus eventStatus)
        : this(success, statusCode, statusDescription, protocolNumber, eventStatus, InferOutcome(eventStatus))
    {
    }

    /// <summary>
    /// Maps Authorized, Rejected and Duplicated to the outcome of the same name. Every other
    /// status, Pending and Skipped included, becomes TechnicalError, so a Skipped result built this
    /// way reports TechnicalError.
    /// </summary>
    private static EventOutcome InferOutcome(EventStatus eventStatus)
    {
        switch (eventStatus)
        {
            case EventStatus.Authorized:
                return EventOutcome.Authorized;
            case EventStatus.Rejected:
                return EventOutcome.Rejected;
            case EventStatus.Duplicated:
                return EventOutcome.Duplicated;
            default:
                return EventOutcome.TechnicalError;
        }
    }

    public bool Success { get; }

    public int StatusCode { get; }

    public string StatusDescription { get; }

    public string ProtocolNumber { get; }

    public EventStatus EventStatus { get; }

    public EventOutcome Outcome { get; }
}
