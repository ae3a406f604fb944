namespace BackupNuvem.Banco
{
/// <summary>
/// Hidden string table of the backup state and kind descriptions, in the form of the project's other tables: each accessor reads its slot of hc, and
/// hd only when the slot is null. The table's data resource is not part of the project, and where
/// each entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing here is
/// decoded or made up.
/// </summary>
internal static partial class MensagensRetorno
{
    public static string mensagemGeralErro() => hc[0] ?? hd(0, 0, 0);
    public static string mensagemGeralBackupManual() => hc[1] ?? hd(1, 0, 0);
    public static string mensagemGeralBackupAgendadoAutomaticamente() => hc[2] ?? hd(2, 0, 0);
    public static string mensagemGeralBackupSituacaoFinalizado() => hc[3] ?? hd(3, 0, 0);
    public static string mensagemGeralBackupSituacaoEnviando() => hc[4] ?? hd(4, 0, 0);
    public static string mensagemGeralBackupSituacaoAguardandoEnvioNuvem() => hc[5] ?? hd(5, 0, 0);
    public static string mensagemGeralBackupSituacaoPendente() => hc[6] ?? hd(6, 0, 0);
    public static string mensagemGeralBackupSituacaoErroCompactar() => hc[7] ?? hd(7, 0, 0);
    public static string mensagemGeralBackupSituacaoErroCompactarBackupPrimario() => hc[8] ?? hd(8, 0, 0);
    public static string mensagemGeralBackupSituacaoErroLocalizarArquivoCompactacao() => hc[9] ?? hd(9, 0, 0);
    public static string mensagemGeralBackupSituacaoErroTransformarCopiaFullDatabase() => hc[10] ?? hd(10, 0, 0);
    public static string mensagemGeralBackupSituacaoErroEnvioPrazoEsgotado() => hc[11] ?? hd(11, 0, 0);
    public static string mensagemGeralBackupSituacaoErroCompactarAguardaNovaTentativa() => hc[12] ?? hd(12, 0, 0);
    public static string mensagemGeralBackupSituacaoErroEnviarAguardaNovaTentativa() => hc[13] ?? hd(13, 0, 0);
    public static string mensagemGeralBackupSituacaoErroFinalizarAguardaNovaTentativa() => hc[14] ?? hd(14, 0, 0);
    public static string mensagemGeralBackupSituacaoErroCompactarPrazoEsgotado() => hc[15] ?? hd(15, 0, 0);
    public static string mensagemGeralBackupSituacaoEtapa4() => hc[16] ?? hd(16, 0, 0);
    public static string mensagemGeralBackupSituacaoEtapa5() => hc[17] ?? hd(17, 0, 0);
    public static string mensagemGeralBackupSituacaoEtapa6() => hc[18] ?? hd(18, 0, 0);
    public static string mensagemGeralBackupSituacaoEtapa7() => hc[19] ?? hd(19, 0, 0);
    public static string mensagemGeralBackupSituacaoEtapa8() => hc[20] ?? hd(20, 0, 0);

    private static readonly string[] hc = new string[21];

    private static string hd(int index, int start, int length)
    {
        if (typeof(MensagensRetorno).Assembly.GetManifestResourceStream("BackupNuvem.Banco.MensagensRetorno") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos BackupNuvem.Banco.MensagensRetorno: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos BackupNuvem.Banco.MensagensRetorno: a codificação do recurso não é conhecida.");
    }
}
}
