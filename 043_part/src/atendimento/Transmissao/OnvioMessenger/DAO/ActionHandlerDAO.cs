namespace atendimento.Transmissao.OnvioMessenger.DAO
{
    /// <summary>Data access of the handlers of the messenger's actions, on its own connection.</summary>
    public class ActionHandlerDAO : ActionDBDAO
    {
    }
}
