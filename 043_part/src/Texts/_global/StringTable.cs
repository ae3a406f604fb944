/// <summary>
/// Hidden string table StringTable (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// Entries 112 to 115 are read only by classes written for the project (RecordQuery,
/// ServiceBase): they are not the product's hidden values but values the project does not have,
/// so hv fails plainly, saying so.
/// </summary>
internal static partial class StringTable
{
    public static string SharedValue() => hc[0] ?? hd(0, 0, 0);
    public static string StripTokenFirst() => hc[1] ?? hd(1, 0, 0);
    public static string NoValue() => hc[2] ?? hd(2, 0, 0);
    public static string StripTokenSecond() => hc[3] ?? hd(3, 0, 0);
    public static string EnvelopeStart1() => hc[4] ?? hd(4, 0, 0);
    public static string EnvelopeStart2() => hc[5] ?? hd(5, 0, 0);
    public static string EnvelopeStart3() => hc[6] ?? hd(6, 0, 0);
    public static string InscriptionTypeStart() => hc[7] ?? hd(7, 0, 0);
    public static string InscriptionTypeEnd() => hc[8] ?? hd(8, 0, 0);
    public static string InscriptionNumberStart() => hc[9] ?? hd(9, 0, 0);
    public static string InscriptionNumberEnd() => hc[10] ?? hd(10, 0, 0);
    public static string EnvelopeMiddle1() => hc[11] ?? hd(11, 0, 0);
    public static string EnvelopeMiddle2() => hc[12] ?? hd(12, 0, 0);
    public static string EventStart() => hc[13] ?? hd(13, 0, 0);
    public static string EventStartEnd() => hc[14] ?? hd(14, 0, 0);
    public static string EnvelopeEnd1() => hc[15] ?? hd(15, 0, 0);
    public static string EnvelopeEnd2() => hc[16] ?? hd(16, 0, 0);
    public static string EnvelopeEnd3() => hc[17] ?? hd(17, 0, 0);
    public static string EnvelopeEnd4() => hc[18] ?? hd(18, 0, 0);
    public static string TempFilePrefix() => hc[19] ?? hd(19, 0, 0);
    public static string TempFileExtension() => hc[20] ?? hd(20, 0, 0);
    public static string SignatureOption1() => hc[21] ?? hd(21, 0, 0);
    public static string SignatureOption2() => hc[22] ?? hd(22, 0, 0);
    public static string SignatureOption3() => hc[23] ?? hd(23, 0, 0);
    public static string SignError() => hc[24] ?? hd(24, 0, 0);
    public static string SignErrorDetail() => hc[25] ?? hd(25, 0, 0);
    public static string MessageSeparator() => hc[26] ?? hd(26, 0, 0);
    public static string SignatureTag2099() => hc[27] ?? hd(27, 0, 0);
    public static string SignatureTag4099() => hc[28] ?? hd(28, 0, 0);
    public static string ResponseStatusTag() => hc[29] ?? hd(29, 0, 0);
    public static string ResponseCodeTag() => hc[30] ?? hd(30, 0, 0);
    public static string ResponseDescriptionTag() => hc[31] ?? hd(31, 0, 0);
    public static string ProtocolParentTag() => hc[32] ?? hd(32, 0, 0);
    public static string ProtocolTag() => hc[33] ?? hd(33, 0, 0);
    public static string ReadResponseError() => hc[34] ?? hd(34, 0, 0);
    public static string OccurrencesTag() => hc[35] ?? hd(35, 0, 0);
    public static string OccurrenceTag() => hc[36] ?? hd(36, 0, 0);
    public static string OccurrenceType() => hc[37] ?? hd(37, 0, 0);
    public static string OccurrenceCodeTag() => hc[38] ?? hd(38, 0, 0);
    public static string OccurrenceLocationTag() => hc[39] ?? hd(39, 0, 0);
    public static string OccurrenceDescriptionTag() => hc[40] ?? hd(40, 0, 0);
    public static string ReadOccurrencesError() => hc[41] ?? hd(41, 0, 0);
    public static string KeyCode() => hc[42] ?? hd(42, 0, 0);
    public static string KeyProtocol() => hc[43] ?? hd(43, 0, 0);
    public static string ArgTable() => hc[44] ?? hd(44, 0, 0);
    public static string ArgJsonLog() => hc[45] ?? hd(45, 0, 0);
    public static string ArgDirection() => hc[46] ?? hd(46, 0, 0);
    public static string ArgDestinationType() => hc[47] ?? hd(47, 0, 0);
    public static string CodeField() => hc[48] ?? hd(48, 0, 0);
    public static string ArgOriginType() => hc[49] ?? hd(49, 0, 0);
    public static string ArgCompany() => hc[50] ?? hd(50, 0, 0);
    public static string ArgDate() => hc[51] ?? hd(51, 0, 0);
    public static string ArgStatus() => hc[52] ?? hd(52, 0, 0);
    public static string SendLogError() => hc[53] ?? hd(53, 0, 0);
    public static string PendingTable() => hc[54] ?? hd(54, 0, 0);
    public static string ArgPendingStatus() => hc[55] ?? hd(55, 0, 0);
    public static string ArgPendingCode() => hc[56] ?? hd(56, 0, 0);
    public static string ArgPendingKey() => hc[57] ?? hd(57, 0, 0);
    public static string SecondCodeField() => hc[58] ?? hd(58, 0, 0);
    public static string ThirdCodeField() => hc[59] ?? hd(59, 0, 0);
    public static string KeySecondCode() => hc[60] ?? hd(60, 0, 0);
    public static string KeyThirdCode() => hc[61] ?? hd(61, 0, 0);
    public static string ReturnLogError() => hc[62] ?? hd(62, 0, 0);
    public static string UrlEnvironmentO() => hc[63] ?? hd(63, 0, 0);
    public static string UrlEnvironmentT() => hc[64] ?? hd(64, 0, 0);
    public static string ParameterPrefix() => hc[65] ?? hd(65, 0, 0);
    public static string ParameterUrl() => hc[66] ?? hd(66, 0, 0);
    public static string ParameterFirstCode() => hc[67] ?? hd(67, 0, 0);
    public static string ParameterSecondCode() => hc[68] ?? hd(68, 0, 0);
    public static string ReadParametersError() => hc[69] ?? hd(69, 0, 0);
    public static string HttpMethod() => hc[70] ?? hd(70, 0, 0);
    public static string ContentType() => hc[71] ?? hd(71, 0, 0);
    public static string AcceptType() => hc[72] ?? hd(72, 0, 0);
    public static string SendError() => hc[73] ?? hd(73, 0, 0);
    public static string SendFailure() => hc[74] ?? hd(74, 0, 0);
    public static string QueryFailure() => hc[75] ?? hd(75, 0, 0);
    public static string ColumnEmails() => hc[76] ?? hd(76, 0, 0);
    public static string SerializeErrorMessage() => hc[77] ?? hd(77, 0, 0);
    public static string EmailTerminator() => hc[78] ?? hd(78, 0, 0);
    public static string ColumnPhone() => hc[79] ?? hd(79, 0, 0);
    public static string PhoneCleanupPattern() => hc[80] ?? hd(80, 0, 0);
    public static string PhoneCleanupReplacement() => hc[81] ?? hd(81, 0, 0);
    public static string ColumnZipCode() => hc[82] ?? hd(82, 0, 0);
    public static string ColumnStreet() => hc[83] ?? hd(83, 0, 0);
    public static string ColumnStreetNumber() => hc[84] ?? hd(84, 0, 0);
    public static string ColumnComplement() => hc[85] ?? hd(85, 0, 0);
    public static string ColumnNeighborhood() => hc[86] ?? hd(86, 0, 0);
    public static string ColumnState() => hc[87] ?? hd(87, 0, 0);
    public static string ColumnCountry() => hc[88] ?? hd(88, 0, 0);
    public static string ColumnIdentificationType() => hc[89] ?? hd(89, 0, 0);
    public static string ColumnIdentificationNumber() => hc[90] ?? hd(90, 0, 0);
    public static string ColumnName() => hc[91] ?? hd(91, 0, 0);
    public static string LoadErrorMessage() => hc[92] ?? hd(92, 0, 0);
    public static string ColumnIdentificationName() => hc[93] ?? hd(93, 0, 0);
    public static string ColumnIdentificationVersion() => hc[94] ?? hd(94, 0, 0);
    public static string ColumnIdentificationKind() => hc[95] ?? hd(95, 0, 0);
    public static string ColumnDescription() => hc[96] ?? hd(96, 0, 0);
    public static string ReplaceFrom() => hc[97] ?? hd(97, 0, 0);
    public static string ReplaceTo() => hc[98] ?? hd(98, 0, 0);
    public static string ColumnDetails() => hc[99] ?? hd(99, 0, 0);
    public static string ColumnNotes() => hc[100] ?? hd(100, 0, 0);
    public static string ColumnReference() => hc[101] ?? hd(101, 0, 0);
    public static string ColumnCode() => hc[102] ?? hd(102, 0, 0);
    public static string ColumnStatus() => hc[103] ?? hd(103, 0, 0);
    public static string ColumnCategory() => hc[104] ?? hd(104, 0, 0);
    public static string ColumnOrigin() => hc[105] ?? hd(105, 0, 0);
    public static string ColumnDestination() => hc[106] ?? hd(106, 0, 0);
    public static string ColumnFirstFlag() => hc[107] ?? hd(107, 0, 0);
    public static string ColumnSecondFlag() => hc[108] ?? hd(108, 0, 0);
    public static string ColumnTitle() => hc[109] ?? hd(109, 0, 0);
    public static string ColumnRecordDescription() => hc[110] ?? hd(110, 0, 0);
    public static string ColumnRecordCode() => hc[111] ?? hd(111, 0, 0);
    public static string RecordQuerySql() => hv(112);
    public static string RecordQueryTable() => hv(113);
    public static string RecordKeyParameter() => hv(114);
    public static string FlagTrueValue() => hv(115);

    private static readonly string[] hc = new string[116];

    private static string hd(int index, int start, int length)
    {
        if (typeof(StringTable).Assembly.GetManifestResourceStream("StringTable") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos StringTable: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos StringTable: a codificação do recurso não é conhecida.");
    }

    private static string hv(int index)
    {
        throw new System.NotSupportedException("StringTable: o valor " + index + " (SQL, nome ou texto) não faz parte do projeto.");
    }
}
