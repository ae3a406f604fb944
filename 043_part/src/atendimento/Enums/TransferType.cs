namespace atendimento.Enums
{
    /// <summary>
    /// Direction of a transfer in the service's queue: data brought in (import) or sent out (export).
    /// Written from its one caller (ExportacaoFilaStatus, which selects the export transfers); the
    /// values follow the order import, export.
    /// </summary>
    public enum TransferType
    {
        Import = 1,
        Export = 2,
    }
}
