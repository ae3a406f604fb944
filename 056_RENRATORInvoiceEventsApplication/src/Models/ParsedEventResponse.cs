/*
 * Holds a parsed reply's status code, description, protocol number and return messages. Both
 * constructors ensure Messages is never null.
 */
using System.Collections.Generic;
using RENRATOR.InvoiceEvents.Domain.Entities;

namespace RENRATOR.InvoiceEvents.Application.Models;

public class ParsedEventResponse
{
    public ParsedEventResponse(
        int statusCode,
        string statusDescription,
        string protocolNumber,
        IReadOnlyList<ReturnMessage> messages)
    {
        StatusCode = statusCode;
        StatusDescription = statusDescription;
        ProtocolNumber = protocolNumber;
        Messages = messages ?? new List<ReturnMessage>();
    }

    /// <summary>
    /// Without an explicit list, exactly one message is synthesized from statusCode, a null second
    /// field and statusDescription. Callers reading Messages still see the status this way.
    /// </summary>
    public ParsedEventResponse(int statusCode, string statusDescription, string protocolNumber)
        : this(
            statusCode,
            statusDescription,
            protocolNumber,
            new List<ReturnMessage>
            {
                new ReturnMessage(statusCode, null, statusDescription)
            })
    {
    }

    public int StatusCode { get; }

    public string StatusDescription { get; }

    public string ProtocolNumber { get; }

    public IReadOnlyList<ReturnMessage> Messages { get; }
}
