namespace atendimento.Transmissao.Reinf.Retorno
{
/// <summary>
/// Hidden string table atendimento.Transmissao.Reinf.Retorno.Constantes (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class Constantes
{
    public static string 꼨꼟() => hc[0] ?? hd(0, 0, 0);
    public static string 꾃꽱() => hc[1] ?? hd(1, 0, 0);
    public static string 꽼꽸() => hc[2] ?? hd(2, 0, 0);
    public static string 꼹꾍() => hc[3] ?? hd(3, 0, 0);
    public static string 꼹꼳() => hc[4] ?? hd(4, 0, 0);
    public static string 꽼꽻() => hc[5] ?? hd(5, 0, 0);
    public static string 꽷꼲() => hc[6] ?? hd(6, 0, 0);
    public static string 꼹꽜() => hc[7] ?? hd(7, 0, 0);
    public static string 꼹꽾() => hc[8] ?? hd(8, 0, 0);
    public static string 꼹꽥() => hc[9] ?? hd(9, 0, 0);
    public static string 꼹꽸() => hc[10] ?? hd(10, 0, 0);
    public static string 꼹꼚() => hc[11] ?? hd(11, 0, 0);
    public static string 꼹꽹() => hc[12] ?? hd(12, 0, 0);
    public static string 꼹꽵() => hc[13] ?? hd(13, 0, 0);
    public static string 꼻꽮() => hc[14] ?? hd(14, 0, 0);
    public static string 꾅꼘() => hc[15] ?? hd(15, 0, 0);
    public static string 꾅꼣() => hc[16] ?? hd(16, 0, 0);
    public static string 꼹꼫() => hc[17] ?? hd(17, 0, 0);
    public static string 꾅꽺() => hc[18] ?? hd(18, 0, 0);
    public static string 꽼꽉() => hc[19] ?? hd(19, 0, 0);
    public static string 꼹꽤() => hc[20] ?? hd(20, 0, 0);
    public static string 꼹꾂() => hc[21] ?? hd(21, 0, 0);
    public static string 꼹꽖() => hc[22] ?? hd(22, 0, 0);
    public static string 꼹꾔() => hc[23] ?? hd(23, 0, 0);
    public static string 꼹꽢() => hc[24] ?? hd(24, 0, 0);
    public static string 꼹꾋() => hc[25] ?? hd(25, 0, 0);
    public static string 꽼꽚() => hc[26] ?? hd(26, 0, 0);
    public static string 꽼꼪() => hc[27] ?? hd(27, 0, 0);
    public static string 꽼꽓() => hc[28] ?? hd(28, 0, 0);
    public static string 꼹꽐() => hc[29] ?? hd(29, 0, 0);
    public static string 꼹꼾() => hc[30] ?? hd(30, 0, 0);
    public static string 꾖() => hc[31] ?? hd(31, 0, 0);
    public static string 꼹꼩() => hc[32] ?? hd(32, 0, 0);
    public static string 꽍꽂() => hc[33] ?? hd(33, 0, 0);
    public static string 꼹꼘() => hc[34] ?? hd(34, 0, 0);
    public static string 꽼꼮() => hc[35] ?? hd(35, 0, 0);
    public static string 꼹꼣() => hc[36] ?? hd(36, 0, 0);
    public static string 꼹꼮() => hc[37] ?? hd(37, 0, 0);
    public static string 꼹꾗() => hc[38] ?? hd(38, 0, 0);
    public static string 꼹꽯() => hc[39] ?? hd(39, 0, 0);
    public static string 꼹꽻() => hc[40] ?? hd(40, 0, 0);

    private static readonly string[] hc = new string[41];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Constantes).Assembly.GetManifestResourceStream("atendimento.Transmissao.Reinf.Retorno.Constantes") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.Transmissao.Reinf.Retorno.Constantes: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.Transmissao.Reinf.Retorno.Constantes: a codificação do recurso não é conhecida.");
    }
}
}
