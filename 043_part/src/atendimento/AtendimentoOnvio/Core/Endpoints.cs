namespace atendimento.AtendimentoOnvio.Core
{
/// <summary>
/// Hidden string table atendimento.AtendimentoOnvio.Core.Endpoints (SQL, table and column names, texts its callers read), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class Endpoints
{
    public static string CustoItemBatchResult => hc[0] ?? hd(0, 0, 0);

    private static readonly string[] hc = new string[1];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Endpoints).Assembly.GetManifestResourceStream("atendimento.AtendimentoOnvio.Core.Endpoints") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.AtendimentoOnvio.Core.Endpoints: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.AtendimentoOnvio.Core.Endpoints: a codificação do recurso não é conhecida.");
    }
}
}
