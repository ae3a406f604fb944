namespace TrayDorleVex
{
/// <summary>
/// Hidden string table TrayDorleVex.Textos (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class Textos
{
    public static string MonitorStartedMessage => hc[0] ?? hd(0, 0, 0);
    public static string MonitorStartedSource => hc[1] ?? hd(1, 0, 0);
    public static string LevelInfo => hc[2] ?? hd(2, 0, 0);
    public static string CheckFailedPrefix => hc[3] ?? hd(3, 0, 0);
    public static string CheckLoopSource => hc[4] ?? hd(4, 0, 0);
    public static string LevelError => hc[5] ?? hd(5, 0, 0);
    public static string StuckChecksFormat => hc[6] ?? hd(6, 0, 0);
    public static string StuckChecksSource => hc[7] ?? hd(7, 0, 0);
    public static string LevelWarning => hc[8] ?? hd(8, 0, 0);
    public static string CheckTimeoutFormat => hc[9] ?? hd(9, 0, 0);
    public static string ReasonRecovered => hc[10] ?? hd(10, 0, 0);
    public static string ReasonLocked => hc[11] ?? hd(11, 0, 0);
    public static string ReasonUnavailable => hc[12] ?? hd(12, 0, 0);
    public static string SerializeFailedPrefix => hc[13] ?? hd(13, 0, 0);
    public static string ReportSource => hc[14] ?? hd(14, 0, 0);
    public static string AlertSource => hc[15] ?? hd(15, 0, 0);
    public static string AlertFailedPrefix => hc[16] ?? hd(16, 0, 0);
    public static string HealthEventName => hc[17] ?? hd(17, 0, 0);
    public static string SendTimeoutFormat => hc[18] ?? hd(18, 0, 0);
    public static string SendSuccessStatus => hc[19] ?? hd(19, 0, 0);
    public static string ReasonStuckLimit => hc[20] ?? hd(20, 0, 0);
    public static string StuckLimitDetailsFormat => hc[21] ?? hd(21, 0, 0);
    public static string StuckLimitSource => hc[22] ?? hd(22, 0, 0);
    public static string StuckLimitFailedPrefix => hc[23] ?? hd(23, 0, 0);
    public static string HealthFeatureName => hc[24] ?? hd(24, 0, 0);
    public static string DefaultFieldValue => hc[25] ?? hd(25, 0, 0);

    private static readonly string[] hc = new string[26];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Textos).Assembly.GetManifestResourceStream("TrayDorleVex.Textos") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos TrayDorleVex.Textos: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos TrayDorleVex.Textos: a codificação do recurso não é conhecida.");
    }
}
}
