namespace svDorleVexRotinasAutomaticas
{
/// <summary>
/// Hidden string table svDorleVexRotinasAutomaticas.Texts (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class Texts
{
    public static string LOG_INTEGRACAO => hc[0] ?? hd(0, 0, 0);
    public static string CODIGO_SISTEMA => hc[1] ?? hd(1, 0, 0);
    public static string FORMAT_DATE => hc[2] ?? hd(2, 0, 0);
    public static string LOG_INICIO_CADASTRO_MIDIS => hc[3] ?? hd(3, 0, 0);
    public static string URL_CADASTRO_MIDIS => hc[4] ?? hd(4, 0, 0);
    public static string LOG_FIM_CADASTRO_MIDIS => hc[5] ?? hd(5, 0, 0);
    public static string URL_ATUALIZACAO_MIDIS_INICIO => hc[6] ?? hd(6, 0, 0);
    public static string URL_ATUALIZACAO_MIDIS_FIM => hc[7] ?? hd(7, 0, 0);
    public static string LOG_INICIO_ATUALIZACAO_MIDIS => hc[8] ?? hd(8, 0, 0);
    public static string LOG_FIM_ATUALIZACAO_MIDIS => hc[9] ?? hd(9, 0, 0);
    public static string COLUMNNAME_IDENTIFICADOR => hc[10] ?? hd(10, 0, 0);
    public static string ERRO_ENVIO_MIDIS => hc[11] ?? hd(11, 0, 0);
    public static string NOME_TABELA_REGISTRO => hc[12] ?? hd(12, 0, 0);

    private static readonly string[] hc = new string[13];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Texts).Assembly.GetManifestResourceStream("svDorleVexRotinasAutomaticas.Texts") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos svDorleVexRotinasAutomaticas.Texts: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos svDorleVexRotinasAutomaticas.Texts: a codificação do recurso não é conhecida.");
    }
}
}
