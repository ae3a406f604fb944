namespace atendimento.Servicos.Onvio
{
    /// <summary>
    /// The client the Receita Integra requests of the audit deletion are sent through.
    /// </summary>
    public class ClienteReceitaIntegra : atendimento.Servicos.ClienteServico
    {
    }
}
