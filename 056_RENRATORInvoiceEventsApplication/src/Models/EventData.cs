/*
 * Immutable input for building one event: identifying fields, author data, application version and
 * the item list. Three optional trailing fields default to null. The constructor stores every
 * argument as passed, without validation.
 */
using System;
using System.Collections.Generic;

namespace RENRATOR.InvoiceEvents.Application.Models;

public class EventData
{
    public EventData(
        string tpEvento,
        string chNFe,
        int nSeqEvento,
        string cnpjCpf,
        string cOrgaoAutor,
        int tpAutor,
        string verAplic,
        IReadOnlyList<EventItem> items,
        DateTime? dPrevEntrega = null,
        string tpEventoAut = null,
        string nProtEvento = null)
    {
        TpEvento = tpEvento;
        ChNFe = chNFe;
        NSeqEvento = nSeqEvento;
        CnpjCpf = cnpjCpf;
        COrgaoAutor = cOrgaoAutor;
        TpAutor = tpAutor;
        VerAplic = verAplic;
        // The reference itself is kept, so a null list stays null, and later changes to a mutable
        // list passed in show through Items.
        Items = items;
        DPrevEntrega = dPrevEntrega;
        TpEventoAut = tpEventoAut;
        NProtEvento = nProtEvento;
    }

    public string TpEvento { get; }

    public string ChNFe { get; }

    public int NSeqEvento { get; }

    public string CnpjCpf { get; }

    public string COrgaoAutor { get; }

    public int TpAutor { get; }

    public string VerAplic { get; }

    public IReadOnlyList<EventItem> Items { get; }

    public DateTime? DPrevEntrega { get; }

    public string TpEventoAut { get; }

    public string NProtEvento { get; }
}
