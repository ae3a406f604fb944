/*
 * Returns the stored event XML of kind "E" for a key when a non-empty copy exists. Otherwise it
 * reads the pending send, assembles it, saves the result under the same kind and returns it. Later
 * calls with the same key then get the saved text without reassembly.
 */
using System;
using System.Text;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Domain.ValueObjects;

namespace RENRATOR.InvoiceEvents.Application.UseCases.GetOrAssembleEventXml;

public class GetOrAssembleEventXmlUseCase
{
    private readonly IEventRepository _repository;
    private readonly IPendingEnvioReader _reader;
    private readonly IEventXmlAssembler _assembler;

    public GetOrAssembleEventXmlUseCase(
        IEventRepository repository,
        IPendingEnvioReader reader,
        IEventXmlAssembler assembler)
    {
        _repository = repository ?? throw new ArgumentNullException(nameof(repository));
        _reader = reader ?? throw new ArgumentNullException(nameof(reader));
        _assembler = assembler ?? throw new ArgumentNullException(nameof(assembler));
    }

    public string Execute(EventKey key)
    {
        if (key == null)
        {
            throw new ArgumentNullException(nameof(key));
        }

        var cached = _repository.TryReadXml(key, "E");
        // A null or zero-length stored value counts as absent, so an empty saved entry is rebuilt
        // rather than returned as an empty string.
        if (cached != null && cached.Length > 0)
        {
            return Encoding.UTF8.GetString(cached);
        }

        var envio = _reader.ReadEnvio(key.CodiEmp, key.IEnvio, key.IdEvento, key.CodiNota);
        // A null from the reader means no matching rows, and the exception text reports all four
        // key parts.
        if (envio == null)
        {
            throw new InvalidOperationException(
                "No detail rows found for " +
                $"CodiEmp={key.CodiEmp}, IEnvio={key.IEnvio}, IdEvento={key.IdEvento}, CodiNota={key.CodiNota} " +
                "(SITUACAO=1). Cannot assemble event XML.");
        }

        var assembled = _assembler.BuildAssembled(envio);
        _repository.SaveXml(key, "E", Encoding.UTF8.GetBytes(assembled.Xml), assembled.NomeArquivo);
        return assembled.Xml;
    }
}
