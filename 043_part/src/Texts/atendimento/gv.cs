namespace atendimento
{
/// <summary>
/// Hidden string table atendimento.gv (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class gv
{
    public static string 꾃꽛() => hc[0] ?? hd(0, 0, 0);
    public static string 꾃꽑() => hc[1] ?? hd(1, 0, 0);
    public static string 꾃꽂() => hc[2] ?? hd(2, 0, 0);
    public static string 꾃꾄() => hc[3] ?? hd(3, 0, 0);
    public static string 꾃꼬() => hc[4] ?? hd(4, 0, 0);
    public static string 꾃꽭() => hc[5] ?? hd(5, 0, 0);
    public static string 꾃꽱() => hc[6] ?? hd(6, 0, 0);
    public static string 꾃꾖() => hc[7] ?? hd(7, 0, 0);
    public static string 꾃꾎() => hc[8] ?? hd(8, 0, 0);
    public static string 꾃꾌() => hc[9] ?? hd(9, 0, 0);
    public static string 꾃꼤() => hc[10] ?? hd(10, 0, 0);
    public static string 꾃꽙() => hc[11] ?? hd(11, 0, 0);
    public static string 꾃꾀() => hc[12] ?? hd(12, 0, 0);
    public static string 꾃꽺() => hc[13] ?? hd(13, 0, 0);
    public static string 꾃꼞() => hc[14] ?? hd(14, 0, 0);
    public static string 꾃꼢() => hc[15] ?? hd(15, 0, 0);
    public static string 꽹꽲() => hc[16] ?? hd(16, 0, 0);
    public static string 꽼꽸() => hc[17] ?? hd(17, 0, 0);
    public static string 꽹꾇() => hc[18] ?? hd(18, 0, 0);
    public static string 꽹꽴() => hc[19] ?? hd(19, 0, 0);
    public static string 꾃꾏() => hc[20] ?? hd(20, 0, 0);
    public static string 꾃꽈() => hc[21] ?? hd(21, 0, 0);
    public static string 꾃꾓() => hc[22] ?? hd(22, 0, 0);
    public static string 꾉꼧() => hc[23] ?? hd(23, 0, 0);
    public static string 꽹꾕() => hc[24] ?? hd(24, 0, 0);
    public static string 꽹꽬() => hc[25] ?? hd(25, 0, 0);
    public static string 꽩꽀() => hc[26] ?? hd(26, 0, 0);
    public static string 꽩꽫() => hc[27] ?? hd(27, 0, 0);
    public static string 꽩꼻() => hc[28] ?? hd(28, 0, 0);
    public static string 꽩꼨() => hc[29] ?? hd(29, 0, 0);
    public static string 꽩꽒() => hc[30] ?? hd(30, 0, 0);
    public static string 꽩꾈() => hc[31] ?? hd(31, 0, 0);
    public static string 꽩꽷() => hc[32] ?? hd(32, 0, 0);
    public static string 꽩꽇() => hc[33] ?? hd(33, 0, 0);
    public static string 꽹꽕() => hc[34] ?? hd(34, 0, 0);
    public static string 꽹꼶() => hc[35] ?? hd(35, 0, 0);
    public static string 꽩꽋() => hc[36] ?? hd(36, 0, 0);
    public static string 꽩꽰() => hc[37] ?? hd(37, 0, 0);
    public static string 꽩꾅() => hc[38] ?? hd(38, 0, 0);
    public static string 꽩꼲() => hc[39] ?? hd(39, 0, 0);
    public static string 꽰꽿() => hc[40] ?? hd(40, 0, 0);
    public static string 꽩꽿() => hc[41] ?? hd(41, 0, 0);
    public static string 꼲꾇() => hc[42] ?? hd(42, 0, 0);
    public static string 꽩꾉() => hc[43] ?? hd(43, 0, 0);
    public static string 꾈꽽() => hc[44] ?? hd(44, 0, 0);
    public static string 꽩꽄() => hc[45] ?? hd(45, 0, 0);
    public static string 꽩꼵() => hc[46] ?? hd(46, 0, 0);
    public static string 꽷() => hc[47] ?? hd(47, 0, 0);
    public static string 꽩꾐() => hc[48] ?? hd(48, 0, 0);
    public static string 꽩꽪() => hc[49] ?? hd(49, 0, 0);
    public static string 꽩꼰() => hc[50] ?? hd(50, 0, 0);
    public static string 꽩꾃() => hc[51] ?? hd(51, 0, 0);
    public static string 꽹꼟() => hc[52] ?? hd(52, 0, 0);
    public static string 꽩꽩() => hc[53] ?? hd(53, 0, 0);
    public static string 꽩꼠() => hc[54] ?? hd(54, 0, 0);
    public static string 꽩꽍() => hc[55] ?? hd(55, 0, 0);
    public static string 꽩꼴() => hc[56] ?? hd(56, 0, 0);
    public static string 꽩꽗() => hc[57] ?? hd(57, 0, 0);
    public static string 꽩꽮() => hc[58] ?? hd(58, 0, 0);
    public static string 꽩꽣() => hc[59] ?? hd(59, 0, 0);
    public static string 꽩꽃() => hc[60] ?? hd(60, 0, 0);
    public static string 꽩꽦() => hc[61] ?? hd(61, 0, 0);
    public static string 꽩꽎() => hc[62] ?? hd(62, 0, 0);
    public static string 꽩꽼() => hc[63] ?? hd(63, 0, 0);
    public static string 꽩꽵() => hc[64] ?? hd(64, 0, 0);
    public static string 꽩꼹() => hc[65] ?? hd(65, 0, 0);
    public static string 꽩꼺() => hc[66] ?? hd(66, 0, 0);
    public static string 꽩꼥() => hc[67] ?? hd(67, 0, 0);
    public static string 꽩꼦() => hc[68] ?? hd(68, 0, 0);
    public static string 꽩꽆() => hc[69] ?? hd(69, 0, 0);
    public static string 꽩꽏() => hc[70] ?? hd(70, 0, 0);
    public static string 꽩꾑() => hc[71] ?? hd(71, 0, 0);
    public static string 꽩꼱() => hc[72] ?? hd(72, 0, 0);
    public static string 꽩꾊() => hc[73] ?? hd(73, 0, 0);
    public static string 꽩꽟() => hc[74] ?? hd(74, 0, 0);
    public static string 꽩꽌() => hc[75] ?? hd(75, 0, 0);
    public static string 꽩꼫() => hc[76] ?? hd(76, 0, 0);
    public static string 꽩꽤() => hc[77] ?? hd(77, 0, 0);
    public static string 꽩꾂() => hc[78] ?? hd(78, 0, 0);
    public static string 꽩꽖() => hc[79] ?? hd(79, 0, 0);
    public static string 꽩꾔() => hc[80] ?? hd(80, 0, 0);
    public static string 꽩꽢() => hc[81] ?? hd(81, 0, 0);
    public static string 꽩꾋() => hc[82] ?? hd(82, 0, 0);
    public static string 꽩꽐() => hc[83] ?? hd(83, 0, 0);
    public static string 꽩꼾() => hc[84] ?? hd(84, 0, 0);
    public static string 꽩꼩() => hc[85] ?? hd(85, 0, 0);
    public static string 꽩꼘() => hc[86] ?? hd(86, 0, 0);
    public static string 꽩꼣() => hc[87] ?? hd(87, 0, 0);
    public static string 꽩꼮() => hc[88] ?? hd(88, 0, 0);
    public static string 꽩꾗() => hc[89] ?? hd(89, 0, 0);
    public static string 꽩꽯() => hc[90] ?? hd(90, 0, 0);
    public static string 꽩꽻() => hc[91] ?? hd(91, 0, 0);
    public static string 꽩꽥() => hc[92] ?? hd(92, 0, 0);
    public static string 꽩꽸() => hc[93] ?? hd(93, 0, 0);
    public static string 꾃꽡() => hc[94] ?? hd(94, 0, 0);

    private static readonly string[] hc = new string[95];

    private static string hd(int index, int start, int length)
    {
        if (typeof(gv).Assembly.GetManifestResourceStream("atendimento.gv") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.gv: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.gv: a codificação do recurso não é conhecida.");
    }
}
}
