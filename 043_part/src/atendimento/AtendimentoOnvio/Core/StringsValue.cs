namespace atendimento.AtendimentoOnvio.Core
{
/// <summary>
/// Hidden string table atendimento.AtendimentoOnvio.Core.StringsValue (SQL, table and column names, texts its callers read), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// Entries 0 to 4, 6 and 7 are read only by classes written for the project
/// (ConfiguracaoRepository, AbstractURLShort, ErrorHistory): they are not the product's hidden
/// values but values the project does not have, so hv fails plainly, saying so.
/// </summary>
internal static partial class StringsValue
{
    public static string _strTableGEONVIO_DADOS_SESSAO_COMPANY => hv(0);
    public static string _strSessaoNaoAutenticada => hv(1);
    public static string _strRequisicaoSucesso => hv(2);
    public static string _strRequisicaoErro => hv(3);
    public static string _strSeparadorLog => hv(4);
    public static string _strContentType => hc[5] ?? hd(5, 0, 0);
    public static string _strOrigemErro => hv(6);
    public static string _strTipoLogErro => hv(7);
    public static string _strTableHRCUSTOS_GERAL => hc[8] ?? hd(8, 0, 0);
    public static string _strLimpezaIniciada => hc[9] ?? hd(9, 0, 0);
    public static string _strLimpezaConcluida => hc[10] ?? hd(10, 0, 0);
    public static string _strErroLimpeza => hc[11] ?? hd(11, 0, 0);
    public static string _strSqlLimpezaDados => hc[12] ?? hd(12, 0, 0);
    public static string _strErroExecucaoLimpeza => hc[13] ?? hd(13, 0, 0);
    public static string _strStackTrace => hc[14] ?? hd(14, 0, 0);
    public static string _strSqlSelectCount => hc[15] ?? hd(15, 0, 0);
    public static string _strSqlLeftJoinEvento => hc[16] ?? hd(16, 0, 0);
    public static string _strSqlWhere => hc[17] ?? hd(17, 0, 0);
    public static string _strSqlSequencialAq => hc[18] ?? hd(18, 0, 0);
    public static string _strTableGEONVIOTRANSACAO => hc[19] ?? hd(19, 0, 0);
    public static string _strSnSequenciaAq => hc[20] ?? hd(20, 0, 0);
    public static string _strBodyCustoConfiguracao => hc[21] ?? hd(21, 0, 0);
    public static string _strBatchResultStatus => hc[22] ?? hd(22, 0, 0);
    public static string _strBatchResultReleaseDate => hc[23] ?? hd(23, 0, 0);
    public static string _strNotice => hc[24] ?? hd(24, 0, 0);
    public static string _strUserId => hc[25] ?? hd(25, 0, 0);
    public static string TimeoutMilliSeconds => hc[26] ?? hd(26, 0, 0);
    public static string _FormatUrlEncoded => hc[27] ?? hd(27, 0, 0);
    public static string _strMessage => hc[28] ?? hd(28, 0, 0);
    public static string _strPendingFilter => hc[29] ?? hd(29, 0, 0);
    public static string _strBatchSuccess => hc[30] ?? hd(30, 0, 0);
    public static string _strBatchInProgress => hc[31] ?? hd(31, 0, 0);
    public static string _strBatchError => hc[32] ?? hd(32, 0, 0);
    public static string _strBatchAborted => hc[33] ?? hd(33, 0, 0);
    public static string _strConteudo => hc[34] ?? hd(34, 0, 0);
    public static string _strSeparadorUrl => hc[35] ?? hd(35, 0, 0);
    public static string _strEventoNaoEncontrado => hc[36] ?? hd(36, 0, 0);
    public static string _strErroDeserializacao => hc[37] ?? hd(37, 0, 0);
    public static string _strRetorno => hc[38] ?? hd(38, 0, 0);

    private static readonly string[] hc = new string[39];

    private static string hd(int index, int start, int length)
    {
        if (typeof(StringsValue).Assembly.GetManifestResourceStream("atendimento.AtendimentoOnvio.Core.StringsValue") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.AtendimentoOnvio.Core.StringsValue: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.AtendimentoOnvio.Core.StringsValue: a codificação do recurso não é conhecida.");
    }

    private static string hv(int index)
    {
        throw new System.NotSupportedException("atendimento.AtendimentoOnvio.Core.StringsValue: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
