namespace atendimento.Servicos
{
/// <summary>
/// Values (SQL, names and texts) that the classes written for the project read here and that
/// the project does not have: this is not one of the product's hidden tables. Each accessor
/// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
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
        throw new System.NotSupportedException("atendimento.Servicos.TextosServicos: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
