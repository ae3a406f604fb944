namespace atendimento.Services
{
/// <summary>
/// Hidden string table that these files read as TextosInicializacao (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class TextosInicializacao
{
    public static string ChaveAcesso() => hc[0] ?? hd(0, 0, 0);
    public static string ComandoColetaEventos() => hc[1] ?? hd(1, 0, 0);
    public static string ComandoColetaNotificacoes() => hc[2] ?? hd(2, 0, 0);
    public static string ComandoColetaPendencias() => hc[3] ?? hd(3, 0, 0);
    public static string ConsultaPreCarga() => hc[4] ?? hd(4, 0, 0);
    public static string TabelaPreCarga() => hc[5] ?? hd(5, 0, 0);
    public static string ComandoCargaInicial() => hc[6] ?? hd(6, 0, 0);
    public static string NomeThreadCargaInicial() => hc[7] ?? hd(7, 0, 0);
    public static string ComandoProcessamentoEventos() => hc[8] ?? hd(8, 0, 0);
    public static string ComandoEventosDesconhecidos() => hc[9] ?? hd(9, 0, 0);
    public static string ArquivoConfiguracao() => hc[10] ?? hd(10, 0, 0);
    public static string ChaveBancoControle() => hc[11] ?? hd(11, 0, 0);
    public static string SenhaAnterior() => hc[12] ?? hd(12, 0, 0);
    public static string ChaveLeitura() => hc[13] ?? hd(13, 0, 0);
    public static string ComandoCriptografarConfiguracao() => hc[14] ?? hd(14, 0, 0);
    public static string ConsultaConfiguracaoCriptografada() => hc[15] ?? hd(15, 0, 0);
    public static string TabelaConfiguracao() => hc[16] ?? hd(16, 0, 0);
    public static string ConsultaTipoRetornoBase() => hc[17] ?? hd(17, 0, 0);
    public static string TabelaTipoRetornoBase() => hc[18] ?? hd(18, 0, 0);

    private static readonly string[] hc = new string[19];

    private static string hd(int index, int start, int length)
    {
        if (typeof(TextosInicializacao).Assembly.GetManifestResourceStream("atendimento.Services.TextosInicializacao") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.Services.TextosInicializacao: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.Services.TextosInicializacao: a codificação do recurso não é conhecida.");
    }
}
}
