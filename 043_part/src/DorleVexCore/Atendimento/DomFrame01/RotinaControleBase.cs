namespace DomFrame01
{
    /// <summary>
    /// Base of the framework's control routines (Atendimento025, the upload authorization and
    /// export-status rows). Written from its callers, which use none of its members.
    /// </summary>
    public abstract class RotinaControleBase : RotinaBase
    {
    }
}
