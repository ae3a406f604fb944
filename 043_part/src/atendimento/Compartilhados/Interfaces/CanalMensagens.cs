namespace atendimento.Compartilhados.Interfaces
{
    /// <summary>
    /// The message channel an IChannelObserver observes. The interface that names it has no implementer or caller in the
    /// project, so nothing reads or sets a member of it and it carries none.
    /// </summary>
    public class CanalMensagens
    {
    }
}
