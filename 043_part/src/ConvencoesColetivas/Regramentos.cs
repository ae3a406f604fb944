namespace ConvencoesColetivas
{
    /// <summary>
    /// Rules ("regramentos") of an agreement.
    /// Written from its callers (the first commit has no copy): they name it only as a JSON member's
    /// type, so it has no members of its own.
    /// </summary>
    public class Regramentos
    {
    }
}
