/*
 * Builds an event XML from a pending send through the assembler, stores its UTF-8 bytes under kind
 * "E" with the assembled file name, and returns the XML text. No stored copy is read first, so
 * every call rebuilds and saves again.
 */
using System;
using System.Text;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Domain.ValueObjects;

namespace RENRATOR.InvoiceEvents.Application.UseCases.AssembleEventXml;

public class AssembleEventXmlUseCase
{
    private readonly IEventXmlAssembler _assembler;
    private readonly IEventRepository _repository;

    public AssembleEventXmlUseCase(IEventXmlAssembler assembler, IEventRepository repository)
    {
        _assembler = assembler ?? throw new ArgumentNullException(nameof(assembler));
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
    }

    public string AssembleAndPersist(EventKey key, PendingEnvio envio)
    {
        if (key == null)
        {
            throw new ArgumentNullException(nameof(key));
        }

        if (envio == null)
        {
            throw new ArgumentNullException(nameof(envio));
        }

        var assembled = _assembler.BuildAssembled(envio);
        var bytes = Encoding.UTF8.GetBytes(assembled.Xml);

        // The save happens before returning, so a repository failure propagates and no XML reaches
        // the caller.
        _repository.SaveXml(key, "E", bytes, assembled.NomeArquivo);
        return assembled.Xml;
    }
}
