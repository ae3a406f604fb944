namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
/// <summary>
/// Hidden string table that these files read as ExternalAccessLogMessages (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class ExternalAccessLogMessages
{
    public static string UnexpectedError => hc[0] ?? hd(0, 0, 0);
    public static string RoutineUnexpectedError => hc[1] ?? hd(1, 0, 0);
    public static string ErrorReadingFlag => hc[2] ?? hd(2, 0, 0);
    public static string RoutineReadingFlag => hc[3] ?? hd(3, 0, 0);
    public static string InvalidCompanyCode => hc[4] ?? hd(4, 0, 0);
    public static string RoutineInvalidCompanyCode => hc[5] ?? hd(5, 0, 0);
    public static string ErrorGettingCompanyCode => hc[6] ?? hd(6, 0, 0);
    public static string RoutineGettingCompanyCode => hc[7] ?? hd(7, 0, 0);
    public static string ErrorCounting => hc[8] ?? hd(8, 0, 0);
    public static string RoutineCounting => hc[9] ?? hd(9, 0, 0);
    public static string ErrorSendingEvent => hc[10] ?? hd(10, 0, 0);
    public static string RoutineSendingEvent => hc[11] ?? hd(11, 0, 0);
    public static string ErrorUpdatingFlag => hc[12] ?? hd(12, 0, 0);
    public static string RoutineUpdatingFlag => hc[13] ?? hd(13, 0, 0);
    public static string SuccessFormat => hc[14] ?? hd(14, 0, 0);
    public static string RoutineSuccess => hc[15] ?? hd(15, 0, 0);

    private static readonly string[] hc = new string[16];

    private static string hd(int index, int start, int length)
    {
        if (typeof(ExternalAccessLogMessages).Assembly.GetManifestResourceStream("Onvio.Transmissao.OnvioServiceMessengerAction.ExternalAccessLogMessages") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos Onvio.Transmissao.OnvioServiceMessengerAction.ExternalAccessLogMessages: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos Onvio.Transmissao.OnvioServiceMessengerAction.ExternalAccessLogMessages: a codificação do recurso não é conhecida.");
    }
}
}
