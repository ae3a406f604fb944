namespace atendimento.Models
{
    /// <summary>One entry of a company's PIS/COFINS/IPI regime history: since when, and the regime.</summary>
    public class RegimeModel
    {
        public string Data { get; set; }
        public string Reg { get; set; }
    }
}
