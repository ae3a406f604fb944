using System;
using System.Globalization;

namespace RENRATOR.InvoiceEvents.Application.Eventos;

public class DhEventoFormatter
{
    // Formato do campo dhEvento (ex.: "2025-10-22T09:34:10-03:00").
    private const string DateTimeFormat = "yyyy-MM-ddTHH:mm:ss";
    private const string BrtOffset = "-03:00";

    // Formato de registro em horário de Brasília, sem separador entre data e hora.
    private const string RegistroDateTimeFormat = "yyyy-MM-ddHH:mm:ss";

    // Formato do bloco {dhRegEvento} da chave do XML de evento cancelado,
    // que usa '-' em vez de 'T'/':' (ex.: "2024-03-25-163100").
    private const string RegistroCancelamentoDateTimeFormat = "yyyy-MM-dd-HHmmss";

    /// <summary>
    /// Example: a UTC value of 12:34:10 becomes "…T09:34:10-03:00". The offset is always fixed at
    /// -03:00.
    /// </summary>
    public string Format(DateTime moment)
    {
        var brt = ToBrt(moment);
        return brt.ToString(DateTimeFormat, CultureInfo.InvariantCulture) + BrtOffset;
    }

    /// <summary>Retorna a data/hora em horário de Brasília, sem offset (ex.: "2024-03-2516:31:05").</summary>
    public string FormatRegistro(DateTime moment)
    {
        return ToBrt(moment)
            .ToString(RegistroDateTimeFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>Retorna a data/hora em horário de Brasília, sem offset, com separador '-' (ex.: "2024-03-25-163100").</summary>
    public string FormatRegistroCancelamento(DateTime moment)
    {
        return ToBrt(moment)
            .ToString(RegistroCancelamentoDateTimeFormat, CultureInfo.InvariantCulture);
    }

    // Valores UTC são deslocados para BRT (-3h); os demais são tratados como já em horário de Brasília.
    private static DateTime ToBrt(DateTime moment)
    {
        // Local and Unspecified values are used unchanged, so a local value on a machine outside
        // BRT is labelled with the wrong offset.
        if (moment.Kind != DateTimeKind.Utc)
        {
            return moment;
        }

        return moment.AddHours(-3);
    }
}
