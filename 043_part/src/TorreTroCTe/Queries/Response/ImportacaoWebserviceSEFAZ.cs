namespace TorreTroCTe.Queries.Response
{
    /// <summary>
    /// Import setting "importacaoWebserviceSEFAZ" of ConfiguracoesImportacao. Written from its
    /// callers (the first commit has no copy): they name it only as that member's type, so it has no
    /// members of its own and its JSON keys are not read.
    /// </summary>
    public class ImportacaoWebserviceSEFAZ
    {
    }
}
