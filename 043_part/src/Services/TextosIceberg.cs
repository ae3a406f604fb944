namespace Services
{
/// <summary>
/// Hidden string table Services.TextosIceberg (SQL, table and column names, texts its callers read), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class TextosIceberg
{
    public static string InsertNotificacao() => hc[0] ?? hd(0, 0, 0);
    public static string ParamDataReferencia() => hc[1] ?? hd(1, 0, 0);
    public static string ChaveCliente() => hc[2] ?? hd(2, 0, 0);
    public static string SelectResponsavelEmAtendimento() => hc[3] ?? hd(3, 0, 0);
    public static string TabelaResponsavel() => hc[4] ?? hd(4, 0, 0);
    public static string ParamClienteId() => hc[5] ?? hd(5, 0, 0);
    public static string ParamResponsavel() => hc[6] ?? hd(6, 0, 0);
    public static string SelectClienteVinculado() => hc[7] ?? hd(7, 0, 0);
    public static string TabelaVinculo() => hc[8] ?? hd(8, 0, 0);

    private static readonly string[] hc = new string[9];

    private static string hd(int index, int start, int length)
    {
        if (typeof(TextosIceberg).Assembly.GetManifestResourceStream("Services.TextosIceberg") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos Services.TextosIceberg: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos Services.TextosIceberg: a codificação do recurso não é conhecida.");
    }
}
}
