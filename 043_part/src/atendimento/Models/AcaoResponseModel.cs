namespace atendimento.Models
{
    /// <summary>
    /// The stored answer of the registry action for a company's NIRE, kept as it was stored (the
    /// response text).
    /// </summary>
    public class AcaoResponseModel
    {
        public string Resposta { get; set; }
    }
}
