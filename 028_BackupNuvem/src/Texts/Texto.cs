namespace Textos
{
/// <summary>
/// Hidden string table of the backend client and the schedule and version rows (routes, headers, column names), in the form of the project's other tables: each accessor reads its slot of hc, and
/// hd only when the slot is null. The table's data resource is not part of the project, and where
/// each entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing here is
/// decoded or made up.
/// </summary>
internal static partial class Texto
{
    public static string codigoColuna() => hc[0] ?? hd(0, 0, 0);
    public static string codigoPropriedade() => hc[1] ?? hd(1, 0, 0);
    public static string diaCompletoColuna() => hc[2] ?? hd(2, 0, 0);
    public static string diaCompletoPropriedade() => hc[3] ?? hd(3, 0, 0);
    public static string horaCompletoColuna() => hc[4] ?? hd(4, 0, 0);
    public static string horaCompletoPropriedade() => hc[5] ?? hd(5, 0, 0);
    public static string horaInicioModificacoesColuna() => hc[6] ?? hd(6, 0, 0);
    public static string horaInicioModificacoesPropriedade() => hc[7] ?? hd(7, 0, 0);
    public static string horaFimModificacoesColuna() => hc[8] ?? hd(8, 0, 0);
    public static string horaFimModificacoesPropriedade() => hc[9] ?? hd(9, 0, 0);
    public static string intervaloModificacoesColuna() => hc[10] ?? hd(10, 0, 0);
    public static string intervaloModificacoesPropriedade() => hc[11] ?? hd(11, 0, 0);
    public static string executaModificacoesDomingoColuna() => hc[12] ?? hd(12, 0, 0);
    public static string executaModificacoesDomingoPropriedade() => hc[13] ?? hd(13, 0, 0);
    public static string executaModificacoesSegundaColuna() => hc[14] ?? hd(14, 0, 0);
    public static string executaModificacoesSegundaPropriedade() => hc[15] ?? hd(15, 0, 0);
    public static string executaModificacoesTercaColuna() => hc[16] ?? hd(16, 0, 0);
    public static string executaModificacoesTercaPropriedade() => hc[17] ?? hd(17, 0, 0);
    public static string executaModificacoesQuartaColuna() => hc[18] ?? hd(18, 0, 0);
    public static string executaModificacoesQuartaPropriedade() => hc[19] ?? hd(19, 0, 0);
    public static string executaModificacoesQuintaColuna() => hc[20] ?? hd(20, 0, 0);
    public static string executaModificacoesQuintaPropriedade() => hc[21] ?? hd(21, 0, 0);
    public static string executaModificacoesSextaColuna() => hc[22] ?? hd(22, 0, 0);
    public static string executaModificacoesSextaPropriedade() => hc[23] ?? hd(23, 0, 0);
    public static string executaModificacoesSabadoColuna() => hc[24] ?? hd(24, 0, 0);
    public static string executaModificacoesSabadoPropriedade() => hc[25] ?? hd(25, 0, 0);
    public static string versaoAtualAplicacaoColuna() => hc[26] ?? hd(26, 0, 0);
    public static string versaoAtualAplicacaoPropriedade() => hc[27] ?? hd(27, 0, 0);
    public static string versaoAtualServicoColuna() => hc[28] ?? hd(28, 0, 0);
    public static string versaoAtualServicoPropriedade() => hc[29] ?? hd(29, 0, 0);
    public static string versaoDesejadaColuna() => hc[30] ?? hd(30, 0, 0);
    public static string versaoDesejadaPropriedade() => hc[31] ?? hd(31, 0, 0);
    public static string novaVersaoBaixadaColuna() => hc[32] ?? hd(32, 0, 0);
    public static string novaVersaoBaixadaPropriedade() => hc[33] ?? hd(33, 0, 0);
    public static string executandoAtualizacaoColuna() => hc[34] ?? hd(34, 0, 0);
    public static string executandoAtualizacaoPropriedade() => hc[35] ?? hd(35, 0, 0);
    public static string textoInicial() => hc[36] ?? hd(36, 0, 0);
    public static string ambienteDesenvolvimento() => hc[37] ?? hd(37, 0, 0);
    public static string ambienteHomologacao() => hc[38] ?? hd(38, 0, 0);
    public static string chaveConfiguracaoUrl() => hc[39] ?? hd(39, 0, 0);
    public static string urlApiPadrao() => hc[40] ?? hd(40, 0, 0);
    public static string nomeAplicacao() => hc[41] ?? hd(41, 0, 0);
    public static string rotaRegistro() => hc[42] ?? hd(42, 0, 0);
    public static string cabecalhoChave() => hc[43] ?? hd(43, 0, 0);
    public static string tipoConteudoJson() => hc[44] ?? hd(44, 0, 0);
    public static string rotaBackups() => hc[45] ?? hd(45, 0, 0);
    public static string rotaArquivo() => hc[46] ?? hd(46, 0, 0);
    public static string rotaParte() => hc[47] ?? hd(47, 0, 0);
    public static string caractereRemovido() => hc[48] ?? hd(48, 0, 0);
    public static string msgErroUrlUpload() => hc[49] ?? hd(49, 0, 0);
    public static string msgFalhaCabecalhos() => hc[50] ?? hd(50, 0, 0);
    public static string msgFalhaMensagem() => hc[51] ?? hd(51, 0, 0);
    public static string msgFalhaStatus() => hc[52] ?? hd(52, 0, 0);
    public static string msgFalhaConteudo() => hc[53] ?? hd(53, 0, 0);
    public static string msgErroCodigo() => hc[54] ?? hd(54, 0, 0);
    public static string msgErroMensagem() => hc[55] ?? hd(55, 0, 0);
    public static string msgErroRecurso() => hc[56] ?? hd(56, 0, 0);
    public static string msgErroIdRequisicao() => hc[57] ?? hd(57, 0, 0);
    public static string cabecalhoETag() => hc[58] ?? hd(58, 0, 0);
    public static string msgHashDivergente() => hc[59] ?? hd(59, 0, 0);
    public static string msgHashCalculado() => hc[60] ?? hd(60, 0, 0);
    public static string separadorHash() => hc[61] ?? hd(61, 0, 0);
    public static string rotaListaArquivo() => hc[62] ?? hd(62, 0, 0);
    public static string parametroQuantidade() => hc[63] ?? hd(63, 0, 0);
    public static string parametroInicio() => hc[64] ?? hd(64, 0, 0);
    public static string rotaFinaliza() => hc[65] ?? hd(65, 0, 0);
    public static string rotaTeste() => hc[66] ?? hd(66, 0, 0);

    private static readonly string[] hc = new string[67];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Texto).Assembly.GetManifestResourceStream("Textos.Texto") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos Textos.Texto: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos Textos.Texto: a codificação do recurso não é conhecida.");
    }
}
}
