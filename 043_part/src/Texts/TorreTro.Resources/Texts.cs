namespace TorreTro.Resources
{
/// <summary>
/// Hidden string table TorreTro.Resources.Texts (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class Texts
{
    public static string BlockCheckConnectionName() => hc[0] ?? hd(0, 0, 0);
    public static string RegistrySoftwareKey() => hc[1] ?? hd(1, 0, 0);
    public static string RegistryVendorKey() => hc[2] ?? hd(2, 0, 0);
    public static string RegistryServiceKey() => hc[3] ?? hd(3, 0, 0);
    public static string BlockCheckIntervalValue() => hc[4] ?? hd(4, 0, 0);
    public static string Empty() => hc[5] ?? hd(5, 0, 0);
    public static string Dash() => hc[6] ?? hd(6, 0, 0);
    public static string CompanyBlockedPathFormat() => hc[7] ?? hd(7, 0, 0);
    public static string TrueText() => hc[8] ?? hd(8, 0, 0);
    public static string BlockCheckLogTitle() => hc[9] ?? hd(9, 0, 0);
    public static string CompanyNotFoundMessage() => hc[10] ?? hd(10, 0, 0);
    public static string CompanyBlockTable() => hc[11] ?? hd(11, 0, 0);
    public static string UpdateCompanyBlockCommand() => hc[12] ?? hd(12, 0, 0);
    public static string InsertCompanyBlockCommand() => hc[13] ?? hd(13, 0, 0);
    public static string BlockStatusArgument() => hc[14] ?? hd(14, 0, 0);
    public static string CompanyBlockedMessage() => hc[15] ?? hd(15, 0, 0);
    public static string CompanyTable() => hc[16] ?? hd(16, 0, 0);
    public static string JsonContentType() => hc[17] ?? hd(17, 0, 0);
    public static string RequestErrorPrefix() => hc[18] ?? hd(18, 0, 0);
    public static string DefaultStatusAddress() => hc[19] ?? hd(19, 0, 0);
    public static string RegistryOnvioKey() => hc[20] ?? hd(20, 0, 0);
    public static string OnvioAddressValue() => hc[21] ?? hd(21, 0, 0);
    public static string DefaultProcessesAddress() => hc[22] ?? hd(22, 0, 0);
    public static string DefaultIrfAddress() => hc[23] ?? hd(23, 0, 0);
    public static string OnvioIntervalValue() => hc[24] ?? hd(24, 0, 0);
    public static string OnvioConnectionName() => hc[25] ?? hd(25, 0, 0);
    public static string OnvioStatusCheckPath() => hc[26] ?? hd(26, 0, 0);
    public static string OnvioIrfCheckPath() => hc[27] ?? hd(27, 0, 0);
    public static string OnvioProcessesCheckPath() => hc[28] ?? hd(28, 0, 0);
    public static string TokenHeader() => hc[29] ?? hd(29, 0, 0);
    public static string HttpErrorPrefix() => hc[30] ?? hd(30, 0, 0);
    public static string Separator() => hc[31] ?? hd(31, 0, 0);
    public static string MessageTextToReplace() => hc[32] ?? hd(32, 0, 0);
    public static string MessageReplacement() => hc[33] ?? hd(33, 0, 0);
    public static string OnvioRequestErrorPrefix() => hc[34] ?? hd(34, 0, 0);
    public static string TokenSeed() => hc[35] ?? hd(35, 0, 0);
    public static string TokenDateFormat() => hc[36] ?? hd(36, 0, 0);
    public static string DeserializeErrorPrefix() => hc[37] ?? hd(37, 0, 0);
    public static string DeserializeContentLabel() => hc[38] ?? hd(38, 0, 0);
    public static string SelectAllFrom() => hc[39] ?? hd(39, 0, 0);
    public static string StatusQueryTable() => hc[40] ?? hd(40, 0, 0);
    public static string StatusQueryKey() => hc[41] ?? hd(41, 0, 0);
    public static string StatusQueryFilter() => hc[42] ?? hd(42, 0, 0);
    public static string StatusTableName() => hc[43] ?? hd(43, 0, 0);
    public static string SerialFilterPrefix() => hc[44] ?? hd(44, 0, 0);
    public static string SerialColumn() => hc[45] ?? hd(45, 0, 0);
    public static string SituacaoColumn() => hc[46] ?? hd(46, 0, 0);
    public static string StatusChangeFromLabel() => hc[47] ?? hd(47, 0, 0);
    public static string StatusChangeToLabel() => hc[48] ?? hd(48, 0, 0);
    public static string StatusChangeSerialLabel() => hc[49] ?? hd(49, 0, 0);
    public static string NoSerialText() => hc[50] ?? hd(50, 0, 0);
    public static string StatusChangeNewSerialLabel() => hc[51] ?? hd(51, 0, 0);
    public static string StatusSavedMessage() => hc[52] ?? hd(52, 0, 0);
    public static string StatusUpdateErrorPrefix() => hc[53] ?? hd(53, 0, 0);
    public static string SerialCompareErrorPrefix() => hc[54] ?? hd(54, 0, 0);
    public static string StopServicesMessage() => hc[55] ?? hd(55, 0, 0);
    public static string RestartServicesMessage() => hc[56] ?? hd(56, 0, 0);
    public static string SelectFrom() => hc[57] ?? hd(57, 0, 0);
    public static string IrfQueryTable() => hc[58] ?? hd(58, 0, 0);
    public static string KeyFilterClause() => hc[59] ?? hd(59, 0, 0);
    public static string IrfQueryFilter() => hc[60] ?? hd(60, 0, 0);
    public static string IrfTableName() => hc[61] ?? hd(61, 0, 0);
    public static string LastCheckColumn() => hc[62] ?? hd(62, 0, 0);
    public static string IrfStatusColumn() => hc[63] ?? hd(63, 0, 0);
    public static string InactiveValue() => hc[64] ?? hd(64, 0, 0);
    public static string ErrorValue() => hc[65] ?? hd(65, 0, 0);
    public static string SettingsQueryTable() => hc[66] ?? hd(66, 0, 0);
    public static string SettingsQueryKey() => hc[67] ?? hd(67, 0, 0);
    public static string SettingsQueryFilter() => hc[68] ?? hd(68, 0, 0);
    public static string SettingsTableName() => hc[69] ?? hd(69, 0, 0);
    public static string ProcessesOptionColumn() => hc[70] ?? hd(70, 0, 0);
    public static string ProcessesQueryTable() => hc[71] ?? hd(71, 0, 0);
    public static string ProcessesQueryFilter() => hc[72] ?? hd(72, 0, 0);
    public static string ProcessesTableName() => hc[73] ?? hd(73, 0, 0);
    public static string ProcessesStatusColumn() => hc[74] ?? hd(74, 0, 0);
    public static string ActiveValue() => hc[75] ?? hd(75, 0, 0);

    private static readonly string[] hc = new string[76];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Texts).Assembly.GetManifestResourceStream("TorreTro.Resources.Texts") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos TorreTro.Resources.Texts: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos TorreTro.Resources.Texts: a codificação do recurso não é conhecida.");
    }
}
}
