namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket service the starters register for the ContasFinanceirasIceberg group (its event name is not
    /// in the project); see ServicoEventoWebSocket. A received financial-account notification is queued
    /// by the Iceberg financial-account handler (TorreTro.ContaFinanceiraIcebergHandler), whose queue the group's
    /// processor then works through.
    /// </summary>
    public class IcebergFinancialAccountsServices : ServicoEventoWebSocket
    {
        public override void CloseReceive(string json, ConexoesDBODBC.Sybase.MultiConexaoSybase conexaoadmin, out bool desativarenvia)
        {
            desativarenvia = false;
            new global::TorreTro.ContaFinanceiraIcebergHandler(conexaoadmin).Process(json, conexaoadmin);
        }
    }
}
