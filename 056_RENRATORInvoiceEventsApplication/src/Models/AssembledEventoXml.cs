/*
 * Immutable pair of an assembled event XML text and the file name to store it under.
 */
namespace RENRATOR.InvoiceEvents.Application.Models;

public class AssembledEventoXml
{
    public AssembledEventoXml(string xml, string nomeArquivo)
    {
        Xml = xml;
        NomeArquivo = nomeArquivo;
    }

    public string Xml { get; }

    public string NomeArquivo { get; }
}
