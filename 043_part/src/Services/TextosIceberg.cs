namespace Services
{
/// <summary>
/// Values (SQL, names and texts) that the classes written for the project read here and that
/// the project does not have: this is not one of the product's hidden tables. Each accessor
/// reads its slot of hc, which stays empty, so hd fails plainly: nothing here is made up.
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
        throw new System.NotSupportedException("Services.TextosIceberg: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
