namespace a
{
/// <summary>
/// Hidden string table of the agent window (captions, keys, SQL, argument names), in the form of
/// the project's other tables: each accessor reads its slot of hc, and hd only when the slot is
/// null. The table's data resource is not part of the project, and where each entry lies in it is
/// not known (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal partial class hj
{
    public static string 궸굛() => hc[0] ?? hd(0, 0, 0);
    public static string 궨굟() => hc[1] ?? hd(1, 0, 0);
    public static string 궨구() => hc[2] ?? hd(2, 0, 0);
    public static string 궨굞() => hc[3] ?? hd(3, 0, 0);
    public static string 궨궬() => hc[4] ?? hd(4, 0, 0);
    public static string 궨귋() => hc[5] ?? hd(5, 0, 0);
    public static string 궨귒() => hc[6] ?? hd(6, 0, 0);
    public static string 궨굿() => hc[7] ?? hd(7, 0, 0);
    public static string 궨궩() => hc[8] ?? hd(8, 0, 0);
    public static string 귀궹() => hc[9] ?? hd(9, 0, 0);
    public static string 궨궺() => hc[10] ?? hd(10, 0, 0);
    public static string 궨궕() => hc[11] ?? hd(11, 0, 0);
    public static string 궨궃() => hc[12] ?? hd(12, 0, 0);
    public static string 궨귃() => hc[13] ?? hd(13, 0, 0);
    public static string 궨궱() => hc[14] ?? hd(14, 0, 0);
    public static string 궨궐() => hc[15] ?? hd(15, 0, 0);
    public static string 궨귄() => hc[16] ?? hd(16, 0, 0);
    public static string 궨궴() => hc[17] ?? hd(17, 0, 0);
    public static string 궨굖() => hc[18] ?? hd(18, 0, 0);
    public static string 굶궽() => hc[19] ?? hd(19, 0, 0);
    public static string 궨궑() => hc[20] ?? hd(20, 0, 0);
    public static string 굾() => hc[21] ?? hd(21, 0, 0);
    public static string 귇궮() => hc[22] ?? hd(22, 0, 0);
    public static string 궨굣() => hc[23] ?? hd(23, 0, 0);
    public static string 궨궂() => hc[24] ?? hd(24, 0, 0);
    public static string 궨궒() => hc[25] ?? hd(25, 0, 0);
    public static string 궨궭() => hc[26] ?? hd(26, 0, 0);
    public static string 궨군() => hc[27] ?? hd(27, 0, 0);
    public static string 궨귂() => hc[28] ?? hd(28, 0, 0);
    public static string 궨굢() => hc[29] ?? hd(29, 0, 0);
    public static string 궨굪() => hc[30] ?? hd(30, 0, 0);
    public static string 궨귊() => hc[31] ?? hd(31, 0, 0);
    public static string 굘귆() => hc[32] ?? hd(32, 0, 0);
    public static string 궨궇() => hc[33] ?? hd(33, 0, 0);
    public static string 궨궀() => hc[34] ?? hd(34, 0, 0);
    public static string 궨굵() => hc[35] ?? hd(35, 0, 0);
    public static string 굶굤() => hc[36] ?? hd(36, 0, 0);
    public static string 굶귐() => hc[37] ?? hd(37, 0, 0);
    public static string 굥() => hc[38] ?? hd(38, 0, 0);
    public static string 궨궢() => hc[39] ?? hd(39, 0, 0);
    public static string 궨굨() => hc[40] ?? hd(40, 0, 0);
    public static string 궨궅() => hc[41] ?? hd(41, 0, 0);
    public static string 궨궝() => hc[42] ?? hd(42, 0, 0);
    public static string 궨굹() => hc[43] ?? hd(43, 0, 0);
    public static string 궨궔() => hc[44] ?? hd(44, 0, 0);
    public static string 궨궚() => hc[45] ?? hd(45, 0, 0);
    public static string 궨굕() => hc[46] ?? hd(46, 0, 0);
    public static string 궨궿() => hc[47] ?? hd(47, 0, 0);
    public static string 궨굽() => hc[48] ?? hd(48, 0, 0);
    public static string 궨궵() => hc[49] ?? hd(49, 0, 0);
    public static string 궨궈() => hc[50] ?? hd(50, 0, 0);
    public static string 궨궛() => hc[51] ?? hd(51, 0, 0);
    public static string 궨궠() => hc[52] ?? hd(52, 0, 0);
    public static string 궨궉() => hc[53] ?? hd(53, 0, 0);
    public static string 궨굼() => hc[54] ?? hd(54, 0, 0);
    public static string 궨궮() => hc[55] ?? hd(55, 0, 0);
    public static string 궨궙() => hc[56] ?? hd(56, 0, 0);
    public static string 궠() => hc[57] ?? hd(57, 0, 0);
    public static string 굶귏() => hc[58] ?? hd(58, 0, 0);
    public static string 굔귎() => hc[59] ?? hd(59, 0, 0);
    public static string 궨귎() => hc[60] ?? hd(60, 0, 0);
    public static string 궨귌() => hc[61] ?? hd(61, 0, 0);
    public static string 궨궜() => hc[62] ?? hd(62, 0, 0);
    public static string 궨궋() => hc[63] ?? hd(63, 0, 0);
    public static string 궨권() => hc[64] ?? hd(64, 0, 0);
    public static string 궨귍() => hc[65] ?? hd(65, 0, 0);
    public static string 궨굥() => hc[66] ?? hd(66, 0, 0);
    public static string 궨궓() => hc[67] ?? hd(67, 0, 0);
    public static string 궨귏() => hc[68] ?? hd(68, 0, 0);
    public static string 궨궆() => hc[69] ?? hd(69, 0, 0);
    public static string 궨귈() => hc[70] ?? hd(70, 0, 0);
    public static string 궨궤() => hc[71] ?? hd(71, 0, 0);
    public static string 굙궚() => hc[72] ?? hd(72, 0, 0);
    public static string 귅귈() => hc[73] ?? hd(73, 0, 0);
    public static string 굡궕() => hc[74] ?? hd(74, 0, 0);
    public static string 굙굕() => hc[75] ?? hd(75, 0, 0);
    public static string 귅귏() => hc[76] ?? hd(76, 0, 0);
    public static string 귅궆() => hc[77] ?? hd(77, 0, 0);
    public static string 귅귃() => hc[78] ?? hd(78, 0, 0);
    public static string 귅궱() => hc[79] ?? hd(79, 0, 0);
    public static string 귅궐() => hc[80] ?? hd(80, 0, 0);
    public static string 귅귄() => hc[81] ?? hd(81, 0, 0);
    public static string 귅궴() => hc[82] ?? hd(82, 0, 0);
    public static string 귅굖() => hc[83] ?? hd(83, 0, 0);
    public static string 귅궑() => hc[84] ?? hd(84, 0, 0);
    public static string 귅굣() => hc[85] ?? hd(85, 0, 0);
    public static string 귅궂() => hc[86] ?? hd(86, 0, 0);
    public static string 귅궒() => hc[87] ?? hd(87, 0, 0);
    public static string 귅궭() => hc[88] ?? hd(88, 0, 0);
    public static string 귅군() => hc[89] ?? hd(89, 0, 0);
    public static string 귅귂() => hc[90] ?? hd(90, 0, 0);
    public static string 귅굢() => hc[91] ?? hd(91, 0, 0);
    public static string 귅굪() => hc[92] ?? hd(92, 0, 0);
    public static string 귅귊() => hc[93] ?? hd(93, 0, 0);
    public static string 귅궇() => hc[94] ?? hd(94, 0, 0);
    public static string 귅궀() => hc[95] ?? hd(95, 0, 0);
    public static string 귅굵() => hc[96] ?? hd(96, 0, 0);
    public static string 굠() => hc[97] ?? hd(97, 0, 0);
    public static string 굙궗() => hc[98] ?? hd(98, 0, 0);
    public static string 굙굽() => hc[99] ?? hd(99, 0, 0);
    public static string 귅궠() => hc[100] ?? hd(100, 0, 0);
    public static string 귅궉() => hc[101] ?? hd(101, 0, 0);
    public static string 귅굼() => hc[102] ?? hd(102, 0, 0);
    public static string 귅궮() => hc[103] ?? hd(103, 0, 0);
    public static string 귅궙() => hc[104] ?? hd(104, 0, 0);
    public static string 귅귎() => hc[105] ?? hd(105, 0, 0);
    public static string 귅귌() => hc[106] ?? hd(106, 0, 0);
    public static string 귅궜() => hc[107] ?? hd(107, 0, 0);
    public static string 귅궋() => hc[108] ?? hd(108, 0, 0);
    public static string 귅권() => hc[109] ?? hd(109, 0, 0);
    public static string 귅궤() => hc[110] ?? hd(110, 0, 0);
    public static string 궷궷() => hc[111] ?? hd(111, 0, 0);
    public static string 궄귋() => hc[112] ?? hd(112, 0, 0);
    public static string 굡귋() => hc[113] ?? hd(113, 0, 0);
    public static string 굡귒() => hc[114] ?? hd(114, 0, 0);
    public static string 굶궆() => hc[115] ?? hd(115, 0, 0);
    public static string 굶귈() => hc[116] ?? hd(116, 0, 0);
    public static string 귅궢() => hc[117] ?? hd(117, 0, 0);
    public static string 귅굨() => hc[118] ?? hd(118, 0, 0);
    public static string 궄궺() => hc[119] ?? hd(119, 0, 0);
    public static string 궄궩() => hc[120] ?? hd(120, 0, 0);
    public static string 궄궕() => hc[121] ?? hd(121, 0, 0);
    public static string 굡굔() => hc[122] ?? hd(122, 0, 0);

    private static readonly string[] hc = new string[123];

    private static string hd(int index, int start, int length)
    {
        if (typeof(hj).Assembly.GetManifestResourceStream("a.hj") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos a.hj: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos a.hj: a codificação do recurso não é conhecida.");
    }
}
}
