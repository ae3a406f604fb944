namespace 꼨
{
/// <summary>
/// Hidden string table of the banking repositories (commands, table and column names, log texts), in
/// the form of the project's other tables (043_part/src/atendimento/Texts/gv.cs): each accessor reads
/// its slot of hc, and hd only when the slot is null. The accessors that take a value put the entry
/// before it, as ConstantesReprocessamento.ComPrefixoNN do. The table's data resource is not part of
/// the project, and where each entry lies in it is not known (every accessor passes 0, 0), so hd
/// fails: nothing here is decoded or made up.
/// </summary>
internal static class 꼨꽱
{
    public static string 꾉() => hc[0] ?? hd(0, 0, 0);
    public static string 꼠() => hc[1] ?? hd(1, 0, 0);
    public static string 꽿() => hc[2] ?? hd(2, 0, 0);
    public static string 꾊() => hc[3] ?? hd(3, 0, 0);
    public static string 꽀() => hc[4] ?? hd(4, 0, 0);
    public static string 꼰() => hc[5] ?? hd(5, 0, 0);
    public static string 꽗() => hc[6] ?? hd(6, 0, 0);
    public static string 꼴() => hc[7] ?? hd(7, 0, 0);
    public static string 꽫() => hc[8] ?? hd(8, 0, 0);
    public static string 꾐() => hc[9] ?? hd(9, 0, 0);
    public static string 꼻(string valor) => (hc[10] ?? hd(10, 0, 0)) + valor;
    public static string 꽀(string valor) => (hc[11] ?? hd(11, 0, 0)) + valor;
    public static string 꼨(string valor) => (hc[12] ?? hd(12, 0, 0)) + valor;
    public static string 꽫(string valor) => (hc[13] ?? hd(13, 0, 0)) + valor;
    public static string 꼨() => hc[14] ?? hd(14, 0, 0);
    public static string 꽼() => hc[15] ?? hd(15, 0, 0);
    public static string 꼱() => hc[16] ?? hd(16, 0, 0);
    public static string 꽎() => hc[17] ?? hd(17, 0, 0);
    public static string 꼹() => hc[18] ?? hd(18, 0, 0);
    public static string 꾔() => hc[19] ?? hd(19, 0, 0);
    public static string 꽢() => hc[20] ?? hd(20, 0, 0);
    public static string 꾋() => hc[21] ?? hd(21, 0, 0);
    public static string 꽐() => hc[22] ?? hd(22, 0, 0);
    public static string 꼥() => hc[23] ?? hd(23, 0, 0);
    public static string 꼺() => hc[24] ?? hd(24, 0, 0);
    public static string 꽵() => hc[25] ?? hd(25, 0, 0);
    public static string 꼦() => hc[26] ?? hd(26, 0, 0);
    public static string 꼮() => hc[27] ?? hd(27, 0, 0);
    public static string 꾈() => hc[28] ?? hd(28, 0, 0);
    public static string 꽷() => hc[29] ?? hd(29, 0, 0);
    public static string 꽆() => hc[30] ?? hd(30, 0, 0);
    public static string 꽏() => hc[31] ?? hd(31, 0, 0);
    public static string 꼻() => hc[32] ?? hd(32, 0, 0);
    public static string 꽒() => hc[33] ?? hd(33, 0, 0);
    public static string 꾃() => hc[34] ?? hd(34, 0, 0);
    public static string 꽇() => hc[35] ?? hd(35, 0, 0);
    public static string 꾑() => hc[36] ?? hd(36, 0, 0);
    public static string 꼵() => hc[37] ?? hd(37, 0, 0);
    public static string 꽍() => hc[38] ?? hd(38, 0, 0);
    public static string 꼣() => hc[39] ?? hd(39, 0, 0);
    public static string 꼾() => hc[40] ?? hd(40, 0, 0);
    public static string 꼩() => hc[41] ?? hd(41, 0, 0);
    public static string 꽌() => hc[42] ?? hd(42, 0, 0);
    public static string 꽟() => hc[43] ?? hd(43, 0, 0);
    public static string 꾂() => hc[44] ?? hd(44, 0, 0);
    public static string 꽖() => hc[45] ?? hd(45, 0, 0);
    public static string 꼫() => hc[46] ?? hd(46, 0, 0);
    public static string 꽤() => hc[47] ?? hd(47, 0, 0);
    public static string 꾗() => hc[48] ?? hd(48, 0, 0);
    public static string 꽯() => hc[49] ?? hd(49, 0, 0);
    public static string 꽻() => hc[50] ?? hd(50, 0, 0);
    public static string 꽥() => hc[51] ?? hd(51, 0, 0);
    public static string 꽸() => hc[52] ?? hd(52, 0, 0);
    public static string 꼚() => hc[53] ?? hd(53, 0, 0);
    public static string 꽹() => hc[54] ?? hd(54, 0, 0);
    public static string 꽜() => hc[55] ?? hd(55, 0, 0);
    public static string 꽾() => hc[56] ?? hd(56, 0, 0);
    public static string 꾍() => hc[57] ?? hd(57, 0, 0);
    public static string 꼳() => hc[58] ?? hd(58, 0, 0);
    public static string 꼙() => hc[59] ?? hd(59, 0, 0);
    public static string 꽡() => hc[60] ?? hd(60, 0, 0);
    public static string 꽽() => hc[61] ?? hd(61, 0, 0);
    public static string 꽋(string valor) => (hc[62] ?? hd(62, 0, 0)) + valor;
    public static string 꽰(string valor) => (hc[63] ?? hd(63, 0, 0)) + valor;
    public static string 꾅() => hc[64] ?? hd(64, 0, 0);
    public static string 꽩() => hc[65] ?? hd(65, 0, 0);
    public static string 꽮() => hc[66] ?? hd(66, 0, 0);
    public static string 꽣() => hc[67] ?? hd(67, 0, 0);
    public static string 꽒(string valor) => (hc[68] ?? hd(68, 0, 0)) + valor;
    public static string 꼲() => hc[69] ?? hd(69, 0, 0);
    public static string 꽃() => hc[70] ?? hd(70, 0, 0);
    public static string 꽦() => hc[71] ?? hd(71, 0, 0);
    public static string 꾈(string valor) => (hc[72] ?? hd(72, 0, 0)) + valor;
    public static string 꼝() => hc[73] ?? hd(73, 0, 0);
    public static string 꽘() => hc[74] ?? hd(74, 0, 0);
    public static string 꽷(string valor) => (hc[75] ?? hd(75, 0, 0)) + valor;
    public static string 꽄() => hc[76] ?? hd(76, 0, 0);
    public static string 꽇(string valor) => (hc[77] ?? hd(77, 0, 0)) + valor;

    private static readonly string[] hc = new string[78];

    private static string hd(int index, int start, int length)
    {
        if (typeof(꼨꽱).Assembly.GetManifestResourceStream("꼨.꼨꽱") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos 꼨.꼨꽱: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos 꼨.꼨꽱: a codificação do recurso não é conhecida.");
    }
}
}
