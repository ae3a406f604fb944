namespace TorreTro.mensageria.tipos
{
    /// <summary>The contract tables a pending contract is queued in (AcessoDadosDB.InserirContratoPendente).</summary>
    public enum TypeTable
    {
        HONORARIO,
        ESCRITA,
        FORLHA,
        PLANO_CONTAS
    }
}
