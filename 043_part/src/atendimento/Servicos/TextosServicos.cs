namespace atendimento.Servicos
{
/// <summary>
/// Hidden string table that these files read as TextosServicos (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class TextosServicos
{
    public static string SelectAcaoResposta() => hc[0] ?? hd(0, 0, 0);
    public static string TabelaAcaoResposta() => hc[1] ?? hd(1, 0, 0);
    public static string UrlExclusaoAuditoriaReceita() => hc[2] ?? hd(2, 0, 0);
    public static string ErroExclusaoAuditoriaReceita() => hc[3] ?? hd(3, 0, 0);

    private static readonly string[] hc = new string[4];

    private static string hd(int index, int start, int length)
    {
        if (typeof(TextosServicos).Assembly.GetManifestResourceStream("atendimento.Servicos.TextosServicos") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.Servicos.TextosServicos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.Servicos.TextosServicos: a codificação do recurso não é conhecida.");
    }
}
}
