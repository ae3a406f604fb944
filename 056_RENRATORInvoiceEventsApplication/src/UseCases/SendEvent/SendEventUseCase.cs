/*
 * Sends one tax event and records the result. It claims the event, loads the certificate, signs
 * the given or stored XML, wraps it in an envelope, posts it to the company's environment and
 * parses the reply. Caught failures and replies classified as technical errors or rate limits put
 * the event back to Pending. Authorized, rejected and duplicated replies set a final status and
 * store the reply and its messages; only these report success.
 */
using System;
using System.Text;
using RENRATOR.InvoiceEvents.Application.Exceptions;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Domain.Entities;
using RENRATOR.InvoiceEvents.Domain.Enums;
using RENRATOR.InvoiceEvents.Domain.Services;
using RENRATOR.InvoiceEvents.Domain.ValueObjects;

namespace RENRATOR.InvoiceEvents.Application.UseCases.SendEvent;

public class SendEventUseCase
{
    /// <summary>
    /// Extra message added after an authorized send when the repository reports the event's period
    /// as already computed.
    /// </summary>
    private const string MensagemPeriodoApurado = "O período de envio do evento já está apurado. Deve ser reapurado período para que os valores sejam calculados corretamente";
    private const string MensagemEnvioIgnorado = "Envio ignorado: o evento já está sendo enviado ou já foi processado (situação diferente de 1).";
    private readonly ICertificateProvider _certificateProvider;
    private readonly IXmlSigner _xmlSigner;
    private readonly ISoapClient _soapClient;
    private readonly IEventEnvelopeBuilder _envelopeBuilder;
    private readonly IEventResponseParser _responseParser;
    private readonly IEventRepository _eventRepository;
    private readonly EventOutcomeClassifier _classifier = new EventOutcomeClassifier();

    public SendEventUseCase(
        ICertificateProvider certificateProvider,
        IXmlSigner xmlSigner,
        ISoapClient soapClient,
        IEventEnvelopeBuilder envelopeBuilder,
        IEventResponseParser responseParser,
        IEventRepository eventRepository)
    {
        _certificateProvider = certificateProvider ?? throw new ArgumentNullException(nameof(certificateProvider));
        _xmlSigner = xmlSigner ?? throw new ArgumentNullException(nameof(xmlSigner));
        _soapClient = soapClient ?? throw new ArgumentNullException(nameof(soapClient));
        _envelopeBuilder = envelopeBuilder ?? throw new ArgumentNullException(nameof(envelopeBuilder));
        _responseParser = responseParser ?? throw new ArgumentNullException(nameof(responseParser));
        _eventRepository = eventRepository ?? throw new ArgumentNullException(nameof(eventRepository));
    }

    public SendEventResult Execute(SendEventCommand command)
    {
        var key = command.Key;

        // When the claim fails, nothing is written back. This differs from the caught failures
        // below, which reset the status to Pending.
        if (!_eventRepository.TryStartSending(key))
        {
            return new SendEventResult(
                success: false,
                statusCode: 0,
                statusDescription: MensagemEnvioIgnorado,
                protocolNumber: null,
                eventStatus: EventStatus.Skipped,
                outcome: EventOutcome.Skipped);
        }

        System.Security.Cryptography.X509Certificates.X509Certificate2 certificate;
        try
        {
            // Load errors are caught so the claimed event returns to Pending instead of staying
            // claimed.
            certificate = _certificateProvider.Load(command.CertificatePath, command.CertificatePassword);
        }
        catch (Exception ex)
        {
            return FailNonTerminal(
                key,
                statusCode: 0,
                description: "Failed to load certificate: " + ex.Message,
                outcome: EventOutcome.TechnicalError);
        }

        string responseXml;
        try
        {
            // An empty XML means the one stored for the event (kind "E", see GetOrAssembleEventXml).
            var eventXml = string.IsNullOrEmpty(command.EventXml) ? Encoding.UTF8.GetString(_eventRepository.TryReadXml(key, "E") ?? new byte[0]) : command.EventXml;
            var signedXml = _xmlSigner.Sign(eventXml, certificate);
            var environment = _eventRepository.GetEnvironment(command.CodiEmp);
            var envelope = _envelopeBuilder.Build(signedXml, command.IEnvio.ToString());
            // Blocks on the asynchronous send so Execute stays synchronous.
            responseXml = _soapClient.SendAsync(envelope, environment).ConfigureAwait(false).GetAwaiter().GetResult();
        }
        catch (RateLimitException ex)
        {
            // This catch precedes catch (Exception) so rate limits keep their own outcome; C#
            // rejects a more specific catch placed after the general one.
            return FailNonTerminal(key, statusCode: 0, description: ex.Message, outcome: EventOutcome.RateLimited);
        }
        catch (Exception ex)
        {
            return FailNonTerminal(key, statusCode: 0, description: ex.Message, outcome: EventOutcome.TechnicalError);
        }

        ParsedEventResponse parsed;
        try
        {
            parsed = _responseParser.Parse(responseXml);
        }
        catch (Exception ex)
        {
            // An answer the parser cannot read is retried like a failed send.
            return FailNonTerminal(key, statusCode: 0, description: ex.Message, outcome: EventOutcome.TechnicalError);
        }

        var outcome = _classifier.Classify(parsed.StatusCode);

        // A reply the service did answer can still be non-terminal. These two outcomes keep the
        // event Pending and report the service's own code and description.
        if (outcome == EventOutcome.TechnicalError || outcome == EventOutcome.RateLimited)
        {
            return FailNonTerminal(key, parsed.StatusCode, parsed.StatusDescription, outcome);
        }

        EventStatus terminalStatus;
        switch (outcome)
        {
            case EventOutcome.Authorized:
                terminalStatus = EventStatus.Authorized;
                break;
            case EventOutcome.Rejected:
                terminalStatus = EventStatus.Rejected;
                break;
            // Any outcome other than Authorized or Rejected that passed the check above is stored
            // as Duplicated.
            default:
                terminalStatus = EventStatus.Duplicated;
                break;
        }

        // The status is written before the reply and messages and outside any catch, so if a later
        // save throws, the event already holds its final status.
        _eventRepository.UpdateStatus(key, terminalStatus);
        _eventRepository.SaveReturnXml(key, Encoding.UTF8.GetBytes(responseXml));

        foreach (var message in parsed.Messages)
        {
            _eventRepository.AddMessage(key, message);
        }

        // The period check runs only for authorized events, after the reply messages, and adds a
        // message with code 0.
        if (outcome == EventOutcome.Authorized && _eventRepository.IsPeriodoApurado(key))
        {
            _eventRepository.AddMessage(key, new ReturnMessage(0, null, MensagemPeriodoApurado));
        }

        return new SendEventResult(
            success: true,
            statusCode: parsed.StatusCode,
            statusDescription: parsed.StatusDescription,
            protocolNumber: parsed.ProtocolNumber,
            eventStatus: terminalStatus,
            outcome: outcome);
    }

    /// <summary>
    /// Shared exit for retryable failures: the status goes back to Pending, the protocol is null
    /// and success is false. The given outcome lets callers tell a rate limit from other errors.
    /// </summary>
    private SendEventResult FailNonTerminal(EventKey key, int statusCode, string description, EventOutcome outcome)
    {
        _eventRepository.UpdateStatus(key, EventStatus.Pending);

        return new SendEventResult(
            success: false,
            statusCode: statusCode,
            statusDescription: description,
            protocolNumber: null,
            eventStatus: EventStatus.Pending,
            outcome: outcome);
    }
}
