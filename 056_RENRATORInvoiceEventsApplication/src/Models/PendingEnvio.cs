/*
 * Mutable aggregate for one pending send: the event's header fields plus a list of item rows that
 * can grow after construction. Only the send number, key, party, state, environment and items are
 * required. Omitted values default to event id 211124, zero, default(DateTime) or null.
 */
using System;
using System.Collections.Generic;

namespace RENRATOR.InvoiceEvents.Application.Models;

public class PendingEnvio
{
    private readonly List<PendingEnvioItem> _items;

    public PendingEnvio(
        int iEnvio,
        string chNFe,
        string cnpjCpf,
        string uf,
        int tipoAmbiente,
        IReadOnlyList<PendingEnvioItem> items,
        int idEvento = 211124,
        int codiEmp = 0,
        DateTime competencia = default(DateTime),
        int codiForCli = 0,
        string nomeForCli = null,
        DateTime? dPrevEntrega = null,
        string tpEventoAut = null,
        string nProtEvento = null,
        int? nSeqEventoOrigem = null)
    {
        IEnvio = iEnvio;
        ChNFe = chNFe;
        CnpjCpf = cnpjCpf;
        Uf = uf;
        TipoAmbiente = tipoAmbiente;
        IdEvento = idEvento;
        CodiEmp = codiEmp;
        Competencia = competencia;
        CodiForCli = codiForCli;
        NomeForCli = nomeForCli;
        DPrevEntrega = dPrevEntrega;
        TpEventoAut = tpEventoAut;
        NProtEvento = nProtEvento;
        NSeqEventoOrigem = nSeqEventoOrigem;
        // Items are copied into a private list, so AddItem never alters the caller's collection. A
        // null argument yields an empty list instead of failing.
        _items = items != null
            ? new List<PendingEnvioItem>(items)
            : new List<PendingEnvioItem>();
    }

    public int IEnvio { get; }

    public int? NSeqEventoOrigem { get; }

    public string ChNFe { get; }

    public string CnpjCpf { get; }

    public string Uf { get; }

    public int TipoAmbiente { get; }

    public int IdEvento { get; }

    public int CodiEmp { get; }

    public DateTime Competencia { get; }

    public int CodiForCli { get; }

    public string NomeForCli { get; }

    public DateTime? DPrevEntrega { get; }

    public string TpEventoAut { get; }

    public string NProtEvento { get; }

    /// <summary>
    /// Exposes the live internal list as read-only, so items added later through AddItem appear
    /// here.
    /// </summary>
    public IReadOnlyList<PendingEnvioItem> Items => _items;

    public void AddItem(PendingEnvioItem item)
    {
        _items.Add(item);
    }
}
