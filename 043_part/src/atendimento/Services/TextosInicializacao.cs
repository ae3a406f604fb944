namespace atendimento.Services
{
/// <summary>
/// Values (SQL, names and texts) that the classes written for the project read here and that
/// the project does not have: this is not one of the product's hidden tables. Each accessor
/// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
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
        throw new System.NotSupportedException("atendimento.Services.TextosInicializacao: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
