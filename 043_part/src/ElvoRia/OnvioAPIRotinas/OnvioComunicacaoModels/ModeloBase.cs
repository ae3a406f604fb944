namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    /// <summary>
    /// Base of the request models sent to the web consultation (ConsultarNotaFiscaleModel). Written
    /// from its caller, which names it only as its base and uses no member of it.
    /// </summary>
    public abstract class ModeloBase
    {
    }
}
