/*
 * Immutable row for one item of a pending send. It repeats the send number, key, party, state and
 * environment alongside its own note number, item number, quantity, unit, IBS and CBS amounts and
 * document number.
 */
namespace RENRATOR.InvoiceEvents.Application.Models;

public class PendingEnvioItem
{
    /// <summary>
    /// Stores every argument unchecked. Only the proportional amounts are optional, defaulting to
    /// null; quantity is nullable but must still be passed.
    /// </summary>
    public PendingEnvioItem(
        int iEnvio,
        int codiNota,
        int nItem,
        decimal? qtde,
        string unidade,
        decimal valorIBS,
        decimal valorCBS,
        long numeroDocumento,
        int tipoAmbiente,
        string chNFe,
        string cnpjCpf,
        string uf,
        decimal? valorProporcionalIBS = null,
        decimal? valorProporcionalCBS = null)
    {
        IEnvio = iEnvio;
        CodiNota = codiNota;
        NItem = nItem;
        Qtde = qtde;
        Unidade = unidade;
        ValorIBS = valorIBS;
        ValorCBS = valorCBS;
        NumeroDocumento = numeroDocumento;
        TipoAmbiente = tipoAmbiente;
        ChNFe = chNFe;
        CnpjCpf = cnpjCpf;
        Uf = uf;
        ValorProporcionalIBS = valorProporcionalIBS;
        ValorProporcionalCBS = valorProporcionalCBS;
    }

    public int IEnvio { get; }

    public int CodiNota { get; }

    public int NItem { get; }

    public decimal? Qtde { get; }

    public string Unidade { get; }

    public decimal ValorIBS { get; }

    public decimal ValorCBS { get; }

    public long NumeroDocumento { get; }

    public int TipoAmbiente { get; }

    public string ChNFe { get; }

    public string CnpjCpf { get; }

    public string Uf { get; }

    public decimal? ValorProporcionalIBS { get; }

    public decimal? ValorProporcionalCBS { get; }
}
