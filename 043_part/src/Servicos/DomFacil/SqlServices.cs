namespace DomFacil
{
    /// <summary>
    /// Hidden string table DomFacil.SqlServices (SQL, names and texts its callers read), in the form of the
    /// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
    /// The data resource is not part of the project, and where each entry lies in it is not known
    /// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
    /// </summary>
    internal static partial class SqlServices
    {
        public static string GetTableName() => hc[0] ?? hd(0, 0, 0);
        public static string GetAtendimentoAtivo() => hc[1] ?? hd(1, 0, 0);
        public static string GetSybSelectProgressHandle() => hc[2] ?? hd(2, 0, 0);
        public static string GetSybSelectProgressHandlePaginated() => hc[3] ?? hd(3, 0, 0);
        public static string GetIdConfiguracao() => hc[4] ?? hd(4, 0, 0);
        public static string GetIdConfiguracaoProcesso() => hc[5] ?? hd(5, 0, 0);
        public static string GetMin() => hc[6] ?? hd(6, 0, 0);
        public static string GetIdConfiguracaoFiltro() => hc[7] ?? hd(7, 0, 0);
        public static string GetSuperMin() => hc[8] ?? hd(8, 0, 0);
        public static string GetSuperMax() => hc[9] ?? hd(9, 0, 0);
        public static string GetProgressUpdateStatus() => hc[10] ?? hd(10, 0, 0);
        public static string GetIdHandShake() => hc[11] ?? hd(11, 0, 0);
        public static string GetProcessadoCampo() => hc[12] ?? hd(12, 0, 0);
        public static string GetNuProcessoCampo() => hc[13] ?? hd(13, 0, 0);
        public static string GetNuContratoCampo() => hc[14] ?? hd(14, 0, 0);
        public static string GetProgressUnlock() => hc[15] ?? hd(15, 0, 0);
        public static string GetProgressLock() => hc[16] ?? hd(16, 0, 0);
        public static string GetBloqueados() => hc[17] ?? hd(17, 0, 0);
        public static string GetNuProcesso() => hc[18] ?? hd(18, 0, 0);
        public static string GetNuContrato() => hc[19] ?? hd(19, 0, 0);
        public static string GetNuTransacao() => hc[20] ?? hd(20, 0, 0);
        public static string GetIdHandShakeColuna() => hc[21] ?? hd(21, 0, 0);
        public static string GetFormatoDataLog() => hc[22] ?? hd(22, 0, 0);
        public static string GetOrigemLog() => hc[23] ?? hd(23, 0, 0);
        public static string GetVersaoLog() => hc[24] ?? hd(24, 0, 0);
        public static string GetTableNameTable() => hc[25] ?? hd(25, 0, 0);
        public static string InsertLogMonitor() => hc[26] ?? hd(26, 0, 0);
        public static string GetTipoLog() => hc[27] ?? hd(27, 0, 0);
        public static string GetTipoLogMonitor() => hc[28] ?? hd(28, 0, 0);
        public static string GetDadosLog() => hc[29] ?? hd(29, 0, 0);
        public static string GetTableNameTableMachines() => hc[30] ?? hd(30, 0, 0);
        public static string GetIp() => hc[31] ?? hd(31, 0, 0);
        public static string GetIpCampo() => hc[32] ?? hd(32, 0, 0);
        public static string GetTableNameTableInstalacao() => hc[33] ?? hd(33, 0, 0);
        public static string GetInstalacao() => hc[34] ?? hd(34, 0, 0);
        public static string GetInstalacaoCampo() => hc[35] ?? hd(35, 0, 0);
        public static string GetTableNameTableMachinesWin() => hc[36] ?? hd(36, 0, 0);
        public static string GetMachineNameWin() => hc[37] ?? hd(37, 0, 0);
        public static string GetMachineNameWinCampo() => hc[38] ?? hd(38, 0, 0);

        private static readonly string[] hc = new string[39];

        private static string hd(int index, int start, int length)
        {
            if (typeof(SqlServices).Assembly.GetManifestResourceStream("DomFacil.SqlServices") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela de textos DomFacil.SqlServices: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela de textos DomFacil.SqlServices: a codificação do recurso não é conhecida.");
        }
    }
}
