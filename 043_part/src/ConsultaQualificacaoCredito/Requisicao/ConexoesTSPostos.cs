namespace ConsultaQualificacaoCredito.Requisicao
{
    /// <summary>
    /// The work station (posto de trabalho) a credit query is made for (RequisicaoConsulta). Written
    /// from its caller, which only requires one to be set before it builds the request.
    /// </summary>
    public class ConexoesTSPostos
    {
    }
}
