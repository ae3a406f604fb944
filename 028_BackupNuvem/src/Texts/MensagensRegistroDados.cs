namespace BackupNuvem.Banco
{
/// <summary>
/// Hidden string table of the property names of the backup, settings and station rows, in the form of the project's other tables: each accessor reads its slot of hc, and
/// hd only when the slot is null. The table's data resource is not part of the project, and where
/// each entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing here is
/// decoded or made up.
/// </summary>
internal static partial class MensagensRegistroDados
{
    public static string dado_generico_propriedade_sequencial() => hc[0] ?? hd(0, 0, 0);
    public static string dado_generico_propriedade_situacao() => hc[1] ?? hd(1, 0, 0);
    public static string dado_generico_propriedade_dataHoraAgendada() => hc[2] ?? hd(2, 0, 0);
    public static string dado_generico_propriedade_tipo() => hc[3] ?? hd(3, 0, 0);
    public static string dado_generico_propriedade_prazo() => hc[4] ?? hd(4, 0, 0);
    public static string dado_generico_propriedade_caminhoArquivoResultado() => hc[5] ?? hd(5, 0, 0);
    public static string dado_generico_propriedade_tamanhoArquivo() => hc[6] ?? hd(6, 0, 0);
    public static string dado_generico_propriedade_hashArquivoResultado() => hc[7] ?? hd(7, 0, 0);
    public static string dado_generico_propriedade_senhaArquivoCompactado() => hc[8] ?? hd(8, 0, 0);
    public static string dado_generico_propriedade_quantidadeTentativaReenvio() => hc[9] ?? hd(9, 0, 0);
    public static string dado_generico_propriedade_dataHoraUltimaMudancaSituacao() => hc[10] ?? hd(10, 0, 0);
    public static string dado_generico_propriedade_uploadID() => hc[11] ?? hd(11, 0, 0);
    public static string dado_generico_propriedade_hashArquivoS3() => hc[12] ?? hd(12, 0, 0);
    public static string dado_generico_propriedade_adaptarUploadS3() => hc[13] ?? hd(13, 0, 0);
    public static string dado_generico_propriedade_codigo() => hc[14] ?? hd(14, 0, 0);
    public static string dado_generico_propriedade_sucessoBackup() => hc[15] ?? hd(15, 0, 0);
    public static string dado_generico_propriedade_erroBackup() => hc[16] ?? hd(16, 0, 0);
    public static string dado_generico_propriedade_erroEnvio() => hc[17] ?? hd(17, 0, 0);
    public static string dado_generico_propriedade_emailsDestino() => hc[18] ?? hd(18, 0, 0);
    public static string dado_generico_propriedade_emailsCopia() => hc[19] ?? hd(19, 0, 0);
    public static string dado_generico_propriedade_limitarMemoriaValidacao() => hc[20] ?? hd(20, 0, 0);
    public static string dado_generico_propriedade_memoriaMaximaValidacao() => hc[21] ?? hd(21, 0, 0);
    public static string dado_generico_propriedade_limitarVelocidadeEnvio() => hc[22] ?? hd(22, 0, 0);
    public static string dado_generico_propriedade_velocidadeMaximaEnvio() => hc[23] ?? hd(23, 0, 0);
    public static string dado_generico_propriedade_salvarCopiaLocal() => hc[24] ?? hd(24, 0, 0);
    public static string dado_generico_propriedade_tipoCaminhoCopiaLocal() => hc[25] ?? hd(25, 0, 0);
    public static string dado_generico_propriedade_definirCaminhoTemporario() => hc[26] ?? hd(26, 0, 0);
    public static string dado_generico_propriedade_caminhoTemporario() => hc[27] ?? hd(27, 0, 0);
    public static string dado_generico_propriedade_caminhoCopiaLocal() => hc[28] ?? hd(28, 0, 0);
    public static string dado_generico_propriedade_nomeUsuarioCaminhoRede() => hc[29] ?? hd(29, 0, 0);
    public static string dado_generico_propriedade_senhaUsuarioCaminhoRede() => hc[30] ?? hd(30, 0, 0);
    public static string dado_generico_propriedade_nomeEstacao() => hc[31] ?? hd(31, 0, 0);
    public static string dado_generico_propriedade_modoInicializacao() => hc[32] ?? hd(32, 0, 0);
    public static string dado_generico_propriedade_situacaoProcesso() => hc[33] ?? hd(33, 0, 0);
    public static string dado_generico_propriedade_dataHoraAlive() => hc[34] ?? hd(34, 0, 0);

    private static readonly string[] hc = new string[35];

    private static string hd(int index, int start, int length)
    {
        if (typeof(MensagensRegistroDados).Assembly.GetManifestResourceStream("BackupNuvem.Banco.MensagensRegistroDados") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos BackupNuvem.Banco.MensagensRegistroDados: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos BackupNuvem.Banco.MensagensRegistroDados: a codificação do recurso não é conhecida.");
    }
}
}
