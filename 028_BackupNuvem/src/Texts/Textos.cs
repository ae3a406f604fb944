namespace BackupNuvem.Banco
{
/// <summary>
/// Hidden string table of the log, queue and stop-request rows (table, column and property names, cipher vector and salt), in the form of the project's other tables: each accessor reads its slot of hc, and
/// hd only when the slot is null. The table's data resource is not part of the project, and where
/// each entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing here is
/// decoded or made up.
/// </summary>
internal static partial class Textos
{
    public static string tabelaEnvio() => hc[0] ?? hd(0, 0, 0);
    public static string colunaSequencial() => hc[1] ?? hd(1, 0, 0);
    public static string propriedadeSequencial() => hc[2] ?? hd(2, 0, 0);
    public static string colunaTipoDado() => hc[3] ?? hd(3, 0, 0);
    public static string propriedadeTipoDado() => hc[4] ?? hd(4, 0, 0);
    public static string colunaAcao() => hc[5] ?? hd(5, 0, 0);
    public static string propriedadeAcao() => hc[6] ?? hd(6, 0, 0);
    public static string colunaValorChavePrimaria() => hc[7] ?? hd(7, 0, 0);
    public static string propriedadeValorChavePrimaria() => hc[8] ?? hd(8, 0, 0);
    public static string colunaValorChavePrimariaGuid() => hc[9] ?? hd(9, 0, 0);
    public static string propriedadeValorChavePrimariaGuid() => hc[10] ?? hd(10, 0, 0);
    public static string colunaEnviarAntes() => hc[11] ?? hd(11, 0, 0);
    public static string propriedadeEnviarAntes() => hc[12] ?? hd(12, 0, 0);
    public static string colunaSituacao() => hc[13] ?? hd(13, 0, 0);
    public static string propriedadeSituacao() => hc[14] ?? hd(14, 0, 0);
    public static string colunaDataInsercao() => hc[15] ?? hd(15, 0, 0);
    public static string propriedadeDataInsercao() => hc[16] ?? hd(16, 0, 0);
    public static string colunaDataEnvio() => hc[17] ?? hd(17, 0, 0);
    public static string propriedadeDataEnvio() => hc[18] ?? hd(18, 0, 0);
    public static string vetorCriptografia() => hc[19] ?? hd(19, 0, 0);
    public static string saltCriptografia() => hc[20] ?? hd(20, 0, 0);
    public static string tabelaLog() => hc[21] ?? hd(21, 0, 0);
    public static string colunaSequencialBackup() => hc[22] ?? hd(22, 0, 0);
    public static string propriedadeSequencialBackup() => hc[23] ?? hd(23, 0, 0);
    public static string colunaSituacaoBackup() => hc[24] ?? hd(24, 0, 0);
    public static string propriedadeSituacaoBackup() => hc[25] ?? hd(25, 0, 0);
    public static string colunaDataHora() => hc[26] ?? hd(26, 0, 0);
    public static string propriedadeDataHora() => hc[27] ?? hd(27, 0, 0);
    public static string colunaMensagem() => hc[28] ?? hd(28, 0, 0);
    public static string propriedadeMensagem() => hc[29] ?? hd(29, 0, 0);
    public static string colunaTipo() => hc[30] ?? hd(30, 0, 0);
    public static string propriedadeTipo() => hc[31] ?? hd(31, 0, 0);
    public static string colunaSequencialDadoEnvio() => hc[32] ?? hd(32, 0, 0);
    public static string propriedadeSequencialDadoEnvio() => hc[33] ?? hd(33, 0, 0);
    public static string colunaOrigem() => hc[34] ?? hd(34, 0, 0);
    public static string propriedadeOrigem() => hc[35] ?? hd(35, 0, 0);
    public static string tabelaParadaProcesso() => hc[36] ?? hd(36, 0, 0);
    public static string colunaCodigo() => hc[37] ?? hd(37, 0, 0);
    public static string propriedadeCodigo() => hc[38] ?? hd(38, 0, 0);
    public static string colunaAcaoProcesso() => hc[39] ?? hd(39, 0, 0);
    public static string propriedadeAcaoProcesso() => hc[40] ?? hd(40, 0, 0);

    private static readonly string[] hc = new string[41];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Textos).Assembly.GetManifestResourceStream("BackupNuvem.Banco.Textos") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos BackupNuvem.Banco.Textos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos BackupNuvem.Banco.Textos: a codificação do recurso não é conhecida.");
    }
}
}
