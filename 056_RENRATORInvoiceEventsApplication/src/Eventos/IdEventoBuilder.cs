/*
 * Builds an event identifier by joining the literal "ID", a 6-character event type, a 44-character
 * key and a two-digit sequence number, and throws ArgumentException for any other length or range.
 */
using System;
using System.Globalization;

namespace RENRATOR.InvoiceEvents.Application.Eventos;

public static class IdEventoBuilder
{
    public static string Build(string tpEvento, string chNfe44, int nSeqEvento)
    {
        if (string.IsNullOrEmpty(tpEvento) || tpEvento.Length != 6)
        {
            throw new ArgumentException("tpEvento must be exactly 6 characters.", nameof(tpEvento));
        }

        if (string.IsNullOrEmpty(chNfe44) || chNfe44.Length != 44)
        {
            throw new ArgumentException("chNfe44 must be exactly 44 characters.", nameof(chNfe44));
        }

        if (nSeqEvento < 1 || nSeqEvento > 99)
        {
            throw new ArgumentException("nSeqEvento must be in [1..99].", nameof(nSeqEvento));
        }

        // D2 pads the sequence to two digits: 5 becomes "05". The result is therefore always 54
        // characters.
        return "ID" + tpEvento + chNfe44 + nSeqEvento.ToString("D2", CultureInfo.InvariantCulture);
    }
}
