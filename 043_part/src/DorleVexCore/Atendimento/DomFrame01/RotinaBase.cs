namespace DomFrame01
{
    /// <summary>
    /// Base of the framework's routines (Atendimento027). Written from its callers, which use none
    /// of its members.
    /// </summary>
    public abstract class RotinaBase
    {
    }
}
