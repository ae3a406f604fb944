/*
 * Immutable per-item values for an event: item number, IBS and CBS amounts, an optional quantity
 * and unit, and an optional reference key and item number. Proportional IBS and CBS amounts
 * default to null.
 */
namespace RENRATOR.InvoiceEvents.Application.Models;

public class EventItem
{
    public EventItem(
        int nItem,
        decimal valorIBS,
        decimal valorCBS,
        decimal? quantidade,
        string unidade,
        string chaveAcessoRef,
        int? nItemRef,
        decimal? valorProporcionalIBS = null,
        decimal? valorProporcionalCBS = null)
    {
        // Nothing is validated here: amounts may be zero or negative and strings null, exactly as
        // supplied.
        NItem = nItem;
        ValorIBS = valorIBS;
        ValorCBS = valorCBS;
        Quantidade = quantidade;
        Unidade = unidade;
        ChaveAcessoRef = chaveAcessoRef;
        NItemRef = nItemRef;
        ValorProporcionalIBS = valorProporcionalIBS;
        ValorProporcionalCBS = valorProporcionalCBS;
    }

    public int NItem { get; }

    public decimal ValorIBS { get; }

    public decimal ValorCBS { get; }

    public decimal? Quantidade { get; }

    public string Unidade { get; }

    public string ChaveAcessoRef { get; }

    public int? NItemRef { get; }

    public decimal? ValorProporcionalIBS { get; }

    public decimal? ValorProporcionalCBS { get; }
}
