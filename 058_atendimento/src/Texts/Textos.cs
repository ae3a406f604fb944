namespace Agente_comunicacao.Recursos
{
/// <summary>
/// Hidden string table of the agent's named texts (here those the solution-center link reads: the
/// registry field, the product and module ids), named accessors over the same kind of table as a.hj:
/// each reads its slot of hc, and hd only when the slot is null. The data resource is not part of
/// the project and the entries' places in it are not known, so hd fails: nothing here is decoded or
/// made up.
/// </summary>
internal static partial class Textos
{
    public static string CampoRegistro() => hc[0] ?? hd(0, 0, 0);
    public static string Vazio() => hc[1] ?? hd(1, 0, 0);
    public static string IdentificadorProduto() => hc[2] ?? hd(2, 0, 0);
    public static string IdentificadorModulo() => hc[3] ?? hd(3, 0, 0);

    private static readonly string[] hc = new string[4];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Textos).Assembly.GetManifestResourceStream("Agente_comunicacao.Recursos.Textos") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos Recursos.Textos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos Recursos.Textos: a codificação do recurso não é conhecida.");
    }
}
}
