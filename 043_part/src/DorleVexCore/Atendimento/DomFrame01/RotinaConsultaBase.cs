namespace DomFrame01
{
    /// <summary>
    /// Base of the framework's query routines (ConsultasExportacao). Written from its callers,
    /// which use none of its members.
    /// </summary>
    public abstract class RotinaConsultaBase : RotinaBase
    {
    }
}
