namespace TorreTro.modelos
{
    /// <summary>
    /// Where a transfer comes from, as AcessoDadosDB logs its errors: the origin's key
    /// (I_OrigemTran), the transfer's code (0 when there is none), the accountant's code and the
    /// download parameters of the transfer.
    /// </summary>
    public class OrigemTransferenciaBase
    {
        public string I_OrigemTran { get; set; }

        public long CodigoTransferencia { get; set; }

        public long CodigoContador { get; set; }

        public ParametrosTransferencia Parametros { get; set; } = new ParametrosTransferencia();
    }
}
