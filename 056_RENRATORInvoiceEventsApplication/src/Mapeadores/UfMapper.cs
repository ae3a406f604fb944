/*
 * Converts between two-letter state abbreviations and two-digit codes in both directions. One
 * static table is used, plus a reverse table derived from it when the type initializes. Each
 * lookup rejects null and empty input separately and throws ArgumentException for unknown values.
 */
using System;
using System.Collections.Generic;

namespace RENRATOR.InvoiceEvents.Application.Mapeadores;

public class UfMapper
{
    private static readonly Dictionary<string, string> SiglaToCodigoMap =
        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "RO", "11" },
            { "AC", "12" },
            { "AM", "13" },
            { "RR", "14" },
            { "PA", "15" },
            { "AP", "16" },
            { "TO", "17" },
            { "MA", "21" },
            { "PI", "22" },
            { "CE", "23" },
            { "RN", "24" },
            { "PB", "25" },
            { "PE", "26" },
            { "AL", "27" },
            { "SE", "28" },
            { "BA", "29" },
            { "MG", "31" },
            { "ES", "32" },
            { "RJ", "33" },
            { "SP", "35" },
            { "PR", "41" },
            { "SC", "42" },
            { "RS", "43" },
            { "MS", "50" },
            { "MT", "51" },
            { "GO", "52" },
            { "DF", "53" }
        };

    /// <summary>
    /// Must stay declared after SiglaToCodigoMap: static initializers run in textual order, so
    /// BuildReverse reads the already filled forward table instead of null.
    /// </summary>
    private static readonly Dictionary<string, string> CodigoToSiglaMap = BuildReverse();

    private static Dictionary<string, string> BuildReverse()
    {
        var reverse = new Dictionary<string, string>(StringComparer.Ordinal);
        foreach (var pair in SiglaToCodigoMap)
        {
            // Each code appears once in the forward table, so no reverse entry is overwritten.
            // Upper-casing keeps the returned abbreviations canonical.
            reverse[pair.Value] = pair.Key.ToUpperInvariant();
        }

        return reverse;
    }

    public string GetCodigoUf(string siglaUf)
    {
        if (siglaUf == null) throw new ArgumentNullException(nameof(siglaUf));
        if (siglaUf.Length == 0) throw new ArgumentException("siglaUf must not be empty.", nameof(siglaUf));

        // Matching is case-insensitive: "sp" and "SP" both return "35". Codes, by contrast, match
        // only exactly, so "035" or " 35" throw.
        if (!SiglaToCodigoMap.TryGetValue(siglaUf, out var codigo))
        {
            throw new ArgumentException($"Unknown UF sigla: '{siglaUf}'.", nameof(siglaUf));
        }

        return codigo;
    }

    public string GetSiglaUf(string codigoUf)
    {
        if (codigoUf == null) throw new ArgumentNullException(nameof(codigoUf));
        if (codigoUf.Length == 0) throw new ArgumentException("codigoUf must not be empty.", nameof(codigoUf));

        if (!CodigoToSiglaMap.TryGetValue(codigoUf, out var sigla))
        {
            throw new ArgumentException($"Unknown UF codigo: '{codigoUf}'.", nameof(codigoUf));
        }

        return sigla;
    }
}
