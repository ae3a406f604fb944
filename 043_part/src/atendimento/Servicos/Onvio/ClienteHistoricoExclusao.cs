namespace atendimento.Servicos.Onvio
{
    /// <summary>
    /// The client the deletion history is sent to the office service (Onvio) through.
    /// </summary>
    public class ClienteHistoricoExclusao : atendimento.Servicos.ClienteServico
    {
    }
}
