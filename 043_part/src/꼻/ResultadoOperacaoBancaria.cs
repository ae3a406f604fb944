namespace 꼻
{
    /// <summary>
    /// Written from its caller (RequisicaoOperacaoConsulta in RequisicaoOperacaoConsulta.cs, the banking operation query): the operation
    /// result an OK answer carries; the caller reads its status (꼣꽄). The JSON name is not known,
    /// so the property keeps the caller's name.
    /// </summary>
    public class ResultadoOperacaoBancaria
    {
        public atendimento.Enums.OperationStatus 꼣꽄 { get; set; }
    }
}
