namespace 꽫
{
/// <summary>
/// Hidden string table 꽫.Valor (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class Valor
{
    public static string 꾃꼙() => hc[0] ?? hd(0, 0, 0);
    public static string 꽵() => hc[1] ?? hd(1, 0, 0);
    public static string 꾃꽡() => hc[2] ?? hd(2, 0, 0);
    public static string 꽨() => hc[3] ?? hd(3, 0, 0);
    public static string 꽅() => hc[4] ?? hd(4, 0, 0);
    public static string 꽒꾑() => hc[5] ?? hd(5, 0, 0);
    public static string 꾃꽽() => hc[6] ?? hd(6, 0, 0);
    public static string 꾃꽘() => hc[7] ?? hd(7, 0, 0);
    public static string 꾃꼝() => hc[8] ?? hd(8, 0, 0);
    public static string 꾃꽶() => hc[9] ?? hd(9, 0, 0);
    public static string 꼵꾆() => hc[10] ?? hd(10, 0, 0);
    public static string 꾃꽊() => hc[11] ?? hd(11, 0, 0);
    public static string 꾃꽲() => hc[12] ?? hd(12, 0, 0);
    public static string 꾃꾇() => hc[13] ?? hd(13, 0, 0);
    public static string 꾃꽴() => hc[14] ?? hd(14, 0, 0);
    public static string 꾃꾕() => hc[15] ?? hd(15, 0, 0);
    public static string 꾃꽬() => hc[16] ?? hd(16, 0, 0);
    public static string 꾃꽕() => hc[17] ?? hd(17, 0, 0);
    public static string 꾃꼶() => hc[18] ?? hd(18, 0, 0);
    public static string 꾃꼟() => hc[19] ?? hd(19, 0, 0);
    public static string 꾃꾒() => hc[20] ?? hd(20, 0, 0);
    public static string 꾃꽞() => hc[21] ?? hd(21, 0, 0);
    public static string 꾃꼧() => hc[22] ?? hd(22, 0, 0);
    public static string 꾃꼯() => hc[23] ?? hd(23, 0, 0);
    public static string 꾃꼿() => hc[24] ?? hd(24, 0, 0);
    public static string 꼨꽪() => hc[25] ?? hd(25, 0, 0);
    public static string 꾃꽝() => hc[26] ?? hd(26, 0, 0);
    public static string 꾃꼜() => hc[27] ?? hd(27, 0, 0);
    public static string 꾃꽠() => hc[28] ?? hd(28, 0, 0);
    public static string 꾃꼽() => hc[29] ?? hd(29, 0, 0);
    public static string 꾃꼡() => hc[30] ?? hd(30, 0, 0);
    public static string 꾃꽔() => hc[31] ?? hd(31, 0, 0);
    public static string 꾃꽉() => hc[32] ?? hd(32, 0, 0);
    public static string 꾃꼷() => hc[33] ?? hd(33, 0, 0);
    public static string 꾃꼼() => hc[34] ?? hd(34, 0, 0);
    public static string 꾃꽚() => hc[35] ?? hd(35, 0, 0);
    public static string 꼣() => hc[36] ?? hd(36, 0, 0);
    public static string 꾃꼪() => hc[37] ?? hd(37, 0, 0);
    public static string 꾃꽓() => hc[38] ?? hd(38, 0, 0);
    public static string 꾃꽨() => hc[39] ?? hd(39, 0, 0);
    public static string 꾃꽅() => hc[40] ?? hd(40, 0, 0);
    public static string 꾃꽼() => hc[41] ?? hd(41, 0, 0);
    public static string 꾃꽧() => hc[42] ?? hd(42, 0, 0);
    public static string 꾃꾁() => hc[43] ?? hd(43, 0, 0);
    public static string 꾃꼭() => hc[44] ?? hd(44, 0, 0);
    public static string 꾃꼛() => hc[45] ?? hd(45, 0, 0);
    public static string 꾃꼸() => hc[46] ?? hd(46, 0, 0);
    public static string 꾃꾆() => hc[47] ?? hd(47, 0, 0);
    public static string 꼛() => hc[48] ?? hd(48, 0, 0);
    public static string 꾃꽁() => hc[49] ?? hd(49, 0, 0);
    public static string 꽋꽽() => hc[50] ?? hd(50, 0, 0);
    public static string 꾃꽳() => hc[51] ?? hd(51, 0, 0);

    private static readonly string[] hc = new string[52];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Valor).Assembly.GetManifestResourceStream("꽫.Valor") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos 꽫.Valor: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos 꽫.Valor: a codificação do recurso não é conhecida.");
    }
}
}
