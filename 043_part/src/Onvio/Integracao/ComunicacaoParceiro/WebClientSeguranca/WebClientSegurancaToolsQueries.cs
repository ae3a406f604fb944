namespace Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca
{
/// <summary>
/// Hidden string table that these files read as WebClientSegurancaToolsQueries (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class WebClientSegurancaToolsQueries
{
    public static string SELECT_TIPOCONFIG_CLIENTID() => hc[0] ?? hd(0, 0, 0);
    public static string TABLE_TIPOCONFIG_CLIENTID() => hc[1] ?? hd(1, 0, 0);
    public static string SELECT_TIPOCONFIG_TOKENAPP() => hc[2] ?? hd(2, 0, 0);
    public static string TABLE_TIPOCONFIG_TOKEN() => hc[3] ?? hd(3, 0, 0);
    public static string SELECT_VALIDACAO_DIGITALBANKING() => hc[4] ?? hd(4, 0, 0);
    public static string TABLE_DIGITALBANKING() => hc[5] ?? hd(5, 0, 0);
    public static string PARAM_CLIENTID() => hc[6] ?? hd(6, 0, 0);
    public static string COLUMN_VALIDADO() => hc[7] ?? hd(7, 0, 0);
    public static string UPDATE_VALIDACAO_DIGITALBANKING() => hc[8] ?? hd(8, 0, 0);

    private static readonly string[] hc = new string[9];

    private static string hd(int index, int start, int length)
    {
        if (typeof(WebClientSegurancaToolsQueries).Assembly.GetManifestResourceStream("Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.WebClientSegurancaToolsQueries") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.WebClientSegurancaToolsQueries: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos Onvio.Integracao.ComunicacaoParceiro.WebClientSeguranca.WebClientSegurancaToolsQueries: a codificação do recurso não é conhecida.");
    }
}
}
