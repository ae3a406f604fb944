namespace atendimento.DefesaPrevia.DeRE.BaixaEfetuada
{
/// <summary>
/// Hidden string table atendimento.DefesaPrevia.DeRE.BaixaEfetuada.TextosBaixaEfetuada (SQL, table and column names, texts its callers read), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class TextosBaixaEfetuada
{
    public static string TabelaEstagioArquivo() => hc[0] ?? hd(0, 0, 0);
    public static string ParamCdEmpresa() => hc[1] ?? hd(1, 0, 0);
    public static string CampoCdEstagio() => hc[2] ?? hd(2, 0, 0);
    public static string CampoCdItemNotaFiscalCliente() => hc[3] ?? hd(3, 0, 0);
    public static string CampoDsNomeArquivo() => hc[4] ?? hd(4, 0, 0);
    public static string CampoDtAlteracaoEstagio() => hc[5] ?? hd(5, 0, 0);
    public static string CampoTpEstagio() => hc[6] ?? hd(6, 0, 0);
    public static string CampoDsDiretorioArquivo() => hc[7] ?? hd(7, 0, 0);
    public static string ParamIdentificador() => hc[8] ?? hd(8, 0, 0);
    public static string ParamSituacao() => hc[9] ?? hd(9, 0, 0);
    public static string ParamMensagemRetorno() => hc[10] ?? hd(10, 0, 0);
    public static string ValorPadrao() => hc[11] ?? hd(11, 0, 0);
    public static string ParamCdEmpresaComando() => hc[12] ?? hd(12, 0, 0);
    public static string MsgErroAtualizarSituacao() => hc[13] ?? hd(13, 0, 0);
    public static string MsgSeparador() => hc[14] ?? hd(14, 0, 0);
    public static string ParamCdEstagioEnvioAnterior() => hc[15] ?? hd(15, 0, 0);
    public static string CampoIndicadorEnvioAnterior() => hc[16] ?? hd(16, 0, 0);
    public static string ValorIndicadorAtivo() => hc[17] ?? hd(17, 0, 0);
    public static string MsgErroExcluirArquivo() => hc[18] ?? hd(18, 0, 0);
    public static string ParamArquivoEnvio() => hc[19] ?? hd(19, 0, 0);
    public static string ParamDtEnvio() => hc[20] ?? hd(20, 0, 0);
    public static string FormatoData() => hc[21] ?? hd(21, 0, 0);
    public static string MsgErroGravarArquivo() => hc[22] ?? hd(22, 0, 0);
    public static string MsgDetalheErro() => hc[23] ?? hd(23, 0, 0);
    public static string ParamConteudoXml() => hc[24] ?? hd(24, 0, 0);
    public static string CodificacaoXml() => hc[25] ?? hd(25, 0, 0);
    public static string MsgErroGravarXml() => hc[26] ?? hd(26, 0, 0);
    public static string TabelaOcorrencias() => hc[27] ?? hd(27, 0, 0);
    public static string ParamCdEstagioRegistro() => hc[28] ?? hd(28, 0, 0);
    public static string ParamSequencia() => hc[29] ?? hd(29, 0, 0);
    public static string ParamOcorrenciaCodigo() => hc[30] ?? hd(30, 0, 0);
    public static string ParamOcorrenciaCampo() => hc[31] ?? hd(31, 0, 0);
    public static string ParamOcorrenciaMensagem() => hc[32] ?? hd(32, 0, 0);
    public static string ParamOcorrenciaTipo() => hc[33] ?? hd(33, 0, 0);
    public static string MsgErroGravarOcorrencia() => hc[34] ?? hd(34, 0, 0);
    public static string TabelaEstagios() => hc[35] ?? hd(35, 0, 0);
    public static string ParamSequenciaEstagio() => hc[36] ?? hd(36, 0, 0);
    public static string ParamDescricaoEstagio() => hc[37] ?? hd(37, 0, 0);
    public static string ParamObservacaoEstagio() => hc[38] ?? hd(38, 0, 0);
    public static string ParamCdRetornoArquivo() => hc[39] ?? hd(39, 0, 0);
    public static string ParamCdRetorno() => hc[40] ?? hd(40, 0, 0);
    public static string ParamDtAlteracao() => hc[41] ?? hd(41, 0, 0);
    public static string ParamTpEstagio() => hc[42] ?? hd(42, 0, 0);
    public static string MsgErroGravarEstagio() => hc[43] ?? hd(43, 0, 0);
    public static string MsgEmpresa() => hc[44] ?? hd(44, 0, 0);
    public static string CampoProximaSequencia() => hc[45] ?? hd(45, 0, 0);
    public static string MsgErroSequenciaEstagio() => hc[46] ?? hd(46, 0, 0);
    public static string TabelaArquivoEnvio() => hc[47] ?? hd(47, 0, 0);
    public static string CampoConteudoXml() => hc[48] ?? hd(48, 0, 0);
    public static string MsgErroListarArquivos() => hc[49] ?? hd(49, 0, 0);

    private static readonly string[] hc = new string[50];

    private static string hd(int index, int start, int length)
    {
        if (typeof(TextosBaixaEfetuada).Assembly.GetManifestResourceStream("atendimento.DefesaPrevia.DeRE.BaixaEfetuada.TextosBaixaEfetuada") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.DefesaPrevia.DeRE.BaixaEfetuada.TextosBaixaEfetuada: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.DefesaPrevia.DeRE.BaixaEfetuada.TextosBaixaEfetuada: a codificação do recurso não é conhecida.");
    }
}
}
