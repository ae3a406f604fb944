/*
 * Composes an XML file name from event, company, party, period, sequence, registration time and
 * document fields. The fields are joined by underscores, with a hyphen before the trailing name
 * and a ".xml" suffix.
 */
using System.Globalization;

using RENRATOR.InvoiceEvents.Domain.Enums;

namespace RENRATOR.InvoiceEvents.Application.Eventos;

public static class NomeArquivoXmlBuilder
{
    public static string Build(
        int idEvento,
        int codiEmp,
        string cnpjCpf,
        System.DateTime competencia,
        int nSeqEvento,
        string dhRegEvento,
        long numeroDocumento,
        int codiForCli,
        string nomeForCli,
        string codigoEventoCancelado = null)
    {
        // Example: competencia in March 2024 gives "032024" and sequence 1 gives "01". The
        // cancelled-event segment is added only when it is not null, so an empty string still adds
        // a bare underscore. dhRegEvento and nomeForCli are inserted as given.
        return
            "Evento " + idEvento.ToString(CultureInfo.InvariantCulture) +
            "_" + codiEmp.ToString(CultureInfo.InvariantCulture) +
            "_" + cnpjCpf +
            "_" + competencia.ToString("MMyyyy", CultureInfo.InvariantCulture) +
            "_" + nSeqEvento.ToString("D2", CultureInfo.InvariantCulture) +
            "_" + dhRegEvento +
            (codigoEventoCancelado == null ? string.Empty : "_" + codigoEventoCancelado) +
            "_" + numeroDocumento.ToString(CultureInfo.InvariantCulture) +
            "_" + codiForCli.ToString(CultureInfo.InvariantCulture) +
            "-" + nomeForCli + ".xml";
    }
}
