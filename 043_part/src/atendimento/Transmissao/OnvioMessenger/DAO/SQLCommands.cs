namespace atendimento.Transmissao.OnvioMessenger.DAO
{
/// <summary>
/// Hidden string table that these files read as SQLCommands (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// Entry 2 is read only by a class written for the project (ActiveExecutionLock): it is not one
/// of the product's hidden values but a value the project does not have, so hv fails plainly.
/// </summary>
internal static partial class SQLCommands
{
    public static string STI_EXECUTE_HANDSHAKE => hc[0] ?? hd(0, 0, 0);
    public static string TB_ACTION_SELECT_PENDING_SYNC => hc[1] ?? hd(1, 0, 0);
    public static string TB_ACTIVE_EXECUTION_ACQUIRE => hv(2);
    public static string TB_COMPANYSERVICE_SELECT_ENABLED => hc[3] ?? hd(3, 0, 0);
    public static string TB_APIOV_COLUMNS_SELECT_IS_FROM_OV => hc[4] ?? hd(4, 0, 0);
    public static string TB_APIOV_COLUMNS_SELECT_INFO_BY_ROUTINE_NAME => hc[5] ?? hd(5, 0, 0);
    public static string TB_APIOV_COLUMNS_UPDATE_INFO_BY_ROUTINE_NAME => hc[6] ?? hd(6, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_CONSULT_ALL_COUNT_BY_GUIDTRACK => hc[7] ?? hd(7, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_CONSULT_ALL => hc[8] ?? hd(8, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_CONSULT_ALL_BY_GUIDTRACK => hc[9] ?? hd(9, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_CONSULT_BY_REQUEST_COLUMN => hc[10] ?? hd(10, 0, 0);
    public static string TB_EVENTS_INSERT => hc[11] ?? hd(11, 0, 0);

    private static readonly string[] hc = new string[12];

    private static string hd(int index, int start, int length)
    {
        if (typeof(SQLCommands).Assembly.GetManifestResourceStream("atendimento.Transmissao.OnvioMessenger.DAO.SQLCommands") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.Transmissao.OnvioMessenger.DAO.SQLCommands: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.Transmissao.OnvioMessenger.DAO.SQLCommands: a codificação do recurso não é conhecida.");
    }

    private static string hv(int index)
    {
        throw new System.NotSupportedException("atendimento.Transmissao.OnvioMessenger.DAO.SQLCommands: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
