namespace atendimento.Compartilhados.Interfaces
{
    /// <summary>
    /// The "ContentMessage" block of an IGenericRegistryMessage. The interface that names it has no implementer or caller in the
    /// project, so nothing reads or sets a member of it and it carries none.
    /// </summary>
    public class ConteudoRegistro
    {
    }
}
