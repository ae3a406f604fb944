namespace atendimento.Models
{
    /// <summary>The main economic activity found for a company's municipality.</summary>
    public class AtividadeEconomicaModel
    {
        public string AtividadePrincipal { get; set; }
    }
}
