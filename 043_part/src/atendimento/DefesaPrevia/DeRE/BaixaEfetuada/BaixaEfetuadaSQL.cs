namespace atendimento.DefesaPrevia.DeRE.BaixaEfetuada
{
/// <summary>
/// Hidden string table atendimento.DefesaPrevia.DeRE.BaixaEfetuada.BaixaEfetuadaSQL (SQL, table and column names, texts its callers read), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class BaixaEfetuadaSQL
{
    public static string SelectEstagioPorCodigo() => hc[0] ?? hd(0, 0, 0);
    public static string SelectEstagioPorArquivo() => hc[1] ?? hd(1, 0, 0);
    public static string UpdateSituacaoRetornoArquivo() => hc[2] ?? hd(2, 0, 0);
    public static string UpdateSituacaoResposta() => hc[3] ?? hd(3, 0, 0);
    public static string UpdateSituacaoProcessando() => hc[4] ?? hd(4, 0, 0);
    public static string SelectIndicadorEnvioAnterior() => hc[5] ?? hd(5, 0, 0);
    public static string DeleteArquivoEnvio() => hc[6] ?? hd(6, 0, 0);
    public static string InsertArquivoEnvio() => hc[7] ?? hd(7, 0, 0);
    public static string UpdateConteudoXml() => hc[8] ?? hd(8, 0, 0);
    public static string DeleteOcorrencias() => hc[9] ?? hd(9, 0, 0);
    public static string InsertOcorrencia() => hc[10] ?? hd(10, 0, 0);
    public static string InsertEstagio() => hc[11] ?? hd(11, 0, 0);
    public static string SelectProximaSequenciaEstagio() => hc[12] ?? hd(12, 0, 0);
    public static string SelectConteudoXml() => hc[13] ?? hd(13, 0, 0);
    public static string SelectArquivosPorIdentificador() => hc[14] ?? hd(14, 0, 0);

    private static readonly string[] hc = new string[15];

    private static string hd(int index, int start, int length)
    {
        if (typeof(BaixaEfetuadaSQL).Assembly.GetManifestResourceStream("atendimento.DefesaPrevia.DeRE.BaixaEfetuada.BaixaEfetuadaSQL") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.DefesaPrevia.DeRE.BaixaEfetuada.BaixaEfetuadaSQL: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.DefesaPrevia.DeRE.BaixaEfetuada.BaixaEfetuadaSQL: a codificação do recurso não é conhecida.");
    }
}
}
