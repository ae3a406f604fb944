namespace atendimento.Transmissao.OnvioMessenger.DAO
{
/// <summary>
/// Hidden string table that these files read as FieldsDAO (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// Entries 5 and 36 are read only by classes written for the project (ActiveExecutionLock,
/// ActionDBDAO): they are not the product's hidden values but values the project does not have,
/// so hv fails plainly, saying so.
/// </summary>
internal static partial class FieldsDAO
{
    public static string LOG_ACTION_SERVICE_ERROR => hc[0] ?? hd(0, 0, 0);
    public static string COLUMN_APP_INSTANCE => hc[1] ?? hd(1, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_SYNC_SUGAR_CRM => hc[2] ?? hd(2, 0, 0);
    public static string LOG_HANDSHAKE_ERROR => hc[3] ?? hd(3, 0, 0);
    public static string TB_ACTION_TABLE_NAME => hc[4] ?? hd(4, 0, 0);
    public static string TB_ACTIVE_EXECUTION_TABLE_NAME => hv(5);
    public static string TB_APICALLS_VENTURA_COLUMN_ACAO => hc[6] ?? hd(6, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_JSON => hc[7] ?? hd(7, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_ENDPOINT => hc[8] ?? hd(8, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_VERSAO => hc[9] ?? hd(9, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_TIPO_METODO => hc[10] ?? hd(10, 0, 0);
    public static string TB_COMPANYSERVICE_TABLE_NAME => hc[11] ?? hd(11, 0, 0);
    public static string TB_COMPANYSERVICE_COLUMN_ENABLED => hc[12] ?? hd(12, 0, 0);
    public static string TB_APIOV_COLUMNS_IS_FROM_OV => hc[13] ?? hd(13, 0, 0);
    public static string USER_AGENT_PREFIX => hc[14] ?? hd(14, 0, 0);
    public static string USER_AGENT_OS_SEPARATOR => hc[15] ?? hd(15, 0, 0);
    public static string USER_AGENT_SEPARATOR => hc[16] ?? hd(16, 0, 0);
    public static string USER_AGENT_SUFFIX => hc[17] ?? hd(17, 0, 0);
    public static string EMPTY_STRING => hc[18] ?? hd(18, 0, 0);
    public static string COLUMN_TOKEN => hc[19] ?? hd(19, 0, 0);
    public static string TB_APICALLS_VENTURA_TABLE_NAME => hc[20] ?? hd(20, 0, 0);
    public static string TB_APIOV_COLUMNS_WEBHOOK_INFO => hc[21] ?? hd(21, 0, 0);
    public static string CONTAINER_ID_PREFIX => hc[22] ?? hd(22, 0, 0);
    public static string TB_APICALLS_VENTURA_COLUMN_GUID_TRACK => hc[23] ?? hd(23, 0, 0);
    public static string LOG_RESEND_DW_FAILURE => hc[24] ?? hd(24, 0, 0);
    public static string TB_APICALLS_VENTURA_PARAM_TIPO_METODO => hc[25] ?? hd(25, 0, 0);
    public static string TB_APICALLS_VENTURA_ACTION_ID => hc[26] ?? hd(26, 0, 0);
    public static string NAME_REQUEST_COLUMN_COLUMN_ID => hc[27] ?? hd(27, 0, 0);
    public static string TB_REQUEST_COLUMN_TABLENAME => hc[28] ?? hd(28, 0, 0);
    public static string SQL_ID => hc[29] ?? hd(29, 0, 0);
    public static string TB_REQUEST_COLUMN_COLUMN_CODE => hc[30] ?? hd(30, 0, 0);
    public static string TB_EVENTS_TABLE_NAME => hc[31] ?? hd(31, 0, 0);
    public static string TB_EVENTS_COLUMN_ORIGIN => hc[32] ?? hd(32, 0, 0);
    public static string EVENTS_ORIGIN_VALUE => hc[33] ?? hd(33, 0, 0);
    public static string TB_EVENTS_COLUMN_PAYLOAD => hc[34] ?? hd(34, 0, 0);
    public static string FEATURE_EXTERNAL_ACCESS_USERS => hc[35] ?? hd(35, 0, 0);
    public static string LOG_ACTION_SERVICE_ORIGIN => hv(36);

    private static readonly string[] hc = new string[37];

    private static string hd(int index, int start, int length)
    {
        if (typeof(FieldsDAO).Assembly.GetManifestResourceStream("atendimento.Transmissao.OnvioMessenger.DAO.FieldsDAO") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.Transmissao.OnvioMessenger.DAO.FieldsDAO: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.Transmissao.OnvioMessenger.DAO.FieldsDAO: a codificação do recurso não é conhecida.");
    }

    private static string hv(int index)
    {
        throw new System.NotSupportedException("atendimento.Transmissao.OnvioMessenger.DAO.FieldsDAO: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
}
