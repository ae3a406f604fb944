namespace atendimento.Recursos
{
/// <summary>
/// Hidden string table atendimento.Recursos.Textos (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class Textos
{
    public static string ErroAcaoInicio() => hc[0] ?? hd(0, 0, 0);
    public static string RecuperacaoInicio() => hc[1] ?? hd(1, 0, 0);
    public static string RecuperacaoMeio() => hc[2] ?? hd(2, 0, 0);
    public static string IntervaloSeparador() => hc[3] ?? hd(3, 0, 0);
    public static string IntervaloFim() => hc[4] ?? hd(4, 0, 0);
    public static string FalhaMeio() => hc[5] ?? hd(5, 0, 0);
    public static string SementeJanela() => hc[6] ?? hd(6, 0, 0);
    public static string SementeMinuto() => hc[7] ?? hd(7, 0, 0);
    public static string SeparadorChave() => hc[8] ?? hd(8, 0, 0);
    public static string ErroLimiteIntermediario() => hc[9] ?? hd(9, 0, 0);
    public static string ParametroLimiteIntermediario() => hc[10] ?? hd(10, 0, 0);
    public static string ErroLimiteMaximo() => hc[11] ?? hd(11, 0, 0);
    public static string ParametroLimiteMaximo() => hc[12] ?? hd(12, 0, 0);
    public static string RespostaNaoRecebida() => hc[13] ?? hd(13, 0, 0);
    public static string StatusInesperadoInicio() => hc[14] ?? hd(14, 0, 0);
    public static string StatusInesperadoMeio() => hc[15] ?? hd(15, 0, 0);
    public static string StatusInesperadoFim() => hc[16] ?? hd(16, 0, 0);
    public static string RespostaVazia() => hc[17] ?? hd(17, 0, 0);
    public static string PrefixoRota() => hc[18] ?? hd(18, 0, 0);
    public static string CabecalhoAutorizacao() => hc[19] ?? hd(19, 0, 0);
    public static string Vazio() => hc[20] ?? hd(20, 0, 0);
    public static string TextoErroOriginal() => hc[21] ?? hd(21, 0, 0);
    public static string TextoErroSubstituto() => hc[22] ?? hd(22, 0, 0);
    public static string ErroConsultaInicio() => hc[23] ?? hd(23, 0, 0);
    public static string ErroLeituraXml() => hc[24] ?? hd(24, 0, 0);
    public static string TabelaControle() => hc[25] ?? hd(25, 0, 0);
    public static string ComandoAtualizacao() => hc[26] ?? hd(26, 0, 0);
    public static string ArgumentoValor() => hc[27] ?? hd(27, 0, 0);
    public static string LogAtualizacaoInicio() => hc[28] ?? hd(28, 0, 0);
    public static string LogAtualizacaoMeio() => hc[29] ?? hd(29, 0, 0);
    public static string LogAtualizacaoFim() => hc[30] ?? hd(30, 0, 0);
    public static string ChaveRegistro() => hc[31] ?? hd(31, 0, 0);
    public static string ValorRegistroUrl() => hc[32] ?? hd(32, 0, 0);
    public static string UrlPadrao() => hc[33] ?? hd(33, 0, 0);
    public static string BaseAutorizacao() => hc[34] ?? hd(34, 0, 0);
    public static string FormatoData() => hc[35] ?? hd(35, 0, 0);
    public static string SeparadorHash() => hc[36] ?? hd(36, 0, 0);
    public static string PeriodoExclusaoInvalido() => hc[37] ?? hd(37, 0, 0);
    public static string TagHistoricoExclusao() => hc[38] ?? hd(38, 0, 0);
    public static string SelectHistoricoExclusao() => hc[39] ?? hd(39, 0, 0);
    public static string FromHistoricoExclusao() => hc[40] ?? hd(40, 0, 0);
    public static string FiltroAcoes() => hc[41] ?? hd(41, 0, 0);
    public static string ParametroAcao() => hc[42] ?? hd(42, 0, 0);
    public static string FechamentoFiltroAcoes() => hc[43] ?? hd(43, 0, 0);
    public static string TabelaHistoricoExclusao() => hc[44] ?? hd(44, 0, 0);
    public static string PrefixoParametroAcao() => hc[45] ?? hd(45, 0, 0);
    public static string TipoNotificacaoExclusaoHistorico() => hc[46] ?? hd(46, 0, 0);
    public static string InicioEnvioHistoricoExclusao() => hc[47] ?? hd(47, 0, 0);
    public static string AtualizarHistoricoEnviado() => hc[48] ?? hd(48, 0, 0);
    public static string ColunaSequencial() => hc[49] ?? hd(49, 0, 0);
    public static string ErroEnvioHistoricoExclusao() => hc[50] ?? hd(50, 0, 0);
    public static string FiltroHistoricoNaoEnviado() => hc[51] ?? hd(51, 0, 0);
    public static string UrlHistoricoExclusao() => hc[52] ?? hd(52, 0, 0);

    private static readonly string[] hc = new string[53];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Textos).Assembly.GetManifestResourceStream("atendimento.Recursos.Textos") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.Recursos.Textos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.Recursos.Textos: a codificação do recurso não é conhecida.");
    }
}
}
