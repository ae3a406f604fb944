using System;
using System.Resources;

namespace a
{
/// <summary>
/// Hidden string table of the control (WebSocket address, JSON keys, markers, error texts), in the
/// form of the project's other tables: each accessor reads its slot of hc, and hd only when the slot
/// is null. The table's data resource is not part of the project, and where each entry lies in it is
/// not known (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// 쨉 and 쨊 give the AIAgentService array textosToken (the text and its separator).
/// </summary>
internal partial class p
{
    public static string 쩐() => hc[0] ?? hd(0, 0, 0);
    public static string 쨥쩗() => hc[1] ?? hd(1, 0, 0);
    public static string 쨥쨓() => hc[2] ?? hd(2, 0, 0);
    public static string 쩢() => hc[3] ?? hd(3, 0, 0);
    public static string 쨥쨻() => hc[4] ?? hd(4, 0, 0);
    public static string 쨅() => hc[5] ?? hd(5, 0, 0);
    public static string 쨷() => hc[6] ?? hd(6, 0, 0);
    public static string 쩰() => hc[7] ?? hd(7, 0, 0);
    public static string 쩸() => hc[8] ?? hd(8, 0, 0);
    public static string 쩓() => hc[9] ?? hd(9, 0, 0);
    public static string 쨋() => hc[10] ?? hd(10, 0, 0);
    public static string 쩟() => hc[11] ?? hd(11, 0, 0);
    public static string 짿() => hc[12] ?? hd(12, 0, 0);
    public static string 쩝() => hc[13] ?? hd(13, 0, 0);
    public static string 쨿() => hc[14] ?? hd(14, 0, 0);
    public static string 쨇() => hc[15] ?? hd(15, 0, 0);
    public static string 쨚() => hc[16] ?? hd(16, 0, 0);
    public static string 쨳() => hc[17] ?? hd(17, 0, 0);
    public static string 쨣() => hc[18] ?? hd(18, 0, 0);
    public static string 쨠() => hc[19] ?? hd(19, 0, 0);
    public static string 쩫() => hc[20] ?? hd(20, 0, 0);
    public static string 쨜() => hc[21] ?? hd(21, 0, 0);
    public static string 쨉() => hc[22] ?? hd(22, 0, 0);
    public static string 쨊() => hc[23] ?? hd(23, 0, 0);

    private static readonly string[] hc = new string[24];

    private static string hd(int index, int start, int length)
    {
        if (typeof(p).Assembly.GetManifestResourceStream("a.p") == null)
            throw new MissingManifestResourceException("Tabela de textos a.p: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new NotSupportedException("Tabela de textos a.p: a codificação do recurso não é conhecida.");
    }
}
}
