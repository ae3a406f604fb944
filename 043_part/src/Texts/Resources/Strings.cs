namespace Resources
{
/// <summary>
/// Hidden string table Resources.Strings (texts, SQL, names its callers read), in the form of the
/// project's other tables: each accessor reads its slot of hc, and hd only when the slot is null.
/// The data resource is not part of the project, and where each entry lies in it is not known
/// (every accessor passes 0, 0), so hd fails: nothing here is decoded or made up.
/// </summary>
internal static partial class Strings
{
    public static string StopLogText() => hc[0] ?? hd(0, 0, 0);
    public static string LogCategory() => hc[1] ?? hd(1, 0, 0);
    public static string Blank() => hc[2] ?? hd(2, 0, 0);
    public static string PublicationFilter() => hc[3] ?? hd(3, 0, 0);
    public static string QueueTableName() => hc[4] ?? hd(4, 0, 0);
    public static string ProcessingRecordText() => hc[5] ?? hd(5, 0, 0);
    public static string TableIdColumn() => hc[6] ?? hd(6, 0, 0);
    public static string NotSentText() => hc[7] ?? hd(7, 0, 0);
    public static string NotSentSuffix() => hc[8] ?? hd(8, 0, 0);
    public static string SendFlagColumn() => hc[9] ?? hd(9, 0, 0);
    public static string AttemptsColumn() => hc[10] ?? hd(10, 0, 0);
    public static string StatusColumn() => hc[11] ?? hd(11, 0, 0);
    public static string ChatbotConversationUpdateSql() => hc[12] ?? hd(12, 0, 0);
    public static string SituationParameter() => hc[13] ?? hd(13, 0, 0);
    public static string RecordIdParameter() => hc[14] ?? hd(14, 0, 0);
    public static string ChatbotMessageUpdateSql() => hc[15] ?? hd(15, 0, 0);
    public static string NextAttemptColumn() => hc[16] ?? hd(16, 0, 0);
    public static string InternalServerErrorText() => hc[17] ?? hd(17, 0, 0);
    public static string ConflictDetectedText() => hc[18] ?? hd(18, 0, 0);
    public static string ConflictClearingText() => hc[19] ?? hd(19, 0, 0);
    public static string ConflictRequeuedText() => hc[20] ?? hd(20, 0, 0);
    public static string MissingFieldsText() => hc[21] ?? hd(21, 0, 0);
    public static string DependenciesNotQueuedText() => hc[22] ?? hd(22, 0, 0);
    public static string CustomKeyConflictText() => hc[23] ?? hd(23, 0, 0);
    public static string CustomKeyDuplicatingText() => hc[24] ?? hd(24, 0, 0);
    public static string CustomKeyRequeuedText() => hc[25] ?? hd(25, 0, 0);
    public static string TooManyRequestsText() => hc[26] ?? hd(26, 0, 0);
    public static string SendErrorText() => hc[27] ?? hd(27, 0, 0);
    public static string QueueUpdateErrorText() => hc[28] ?? hd(28, 0, 0);
    public static string DeleteMessengerErrorsSql() => hc[29] ?? hd(29, 0, 0);
    public static string MessengerErrorsTable() => hc[30] ?? hd(30, 0, 0);
    public static string GroupColumn() => hc[31] ?? hd(31, 0, 0);
    public static string QueueIdArgument() => hc[32] ?? hd(32, 0, 0);
    public static string DeleteMessengerWarningsSql() => hc[33] ?? hd(33, 0, 0);
    public static string MessengerWarningsTable() => hc[34] ?? hd(34, 0, 0);
    public static string MessengerErrorListSql() => hc[35] ?? hd(35, 0, 0);
    public static string MessengerErrorListTable() => hc[36] ?? hd(36, 0, 0);
    public static string IdColumn() => hc[37] ?? hd(37, 0, 0);
    public static string NotifyColumn() => hc[38] ?? hd(38, 0, 0);
    public static string NotifyFlag() => hc[39] ?? hd(39, 0, 0);
    public static string ErrorJsonColumn() => hc[40] ?? hd(40, 0, 0);
    public static string MessengerErrorDescription() => hc[41] ?? hd(41, 0, 0);
    public static string DocumentErrorSelectSql() => hc[42] ?? hd(42, 0, 0);
    public static string DocumentErrorFromSql() => hc[43] ?? hd(43, 0, 0);
    public static string DocumentErrorWhereSql() => hc[44] ?? hd(44, 0, 0);
    public static string DocumentErrorTable() => hc[45] ?? hd(45, 0, 0);
    public static string DefaultErrorText() => hc[46] ?? hd(46, 0, 0);
    public static string DefaultErrorDetailText() => hc[47] ?? hd(47, 0, 0);
    public static string PublicationErrorText() => hc[48] ?? hd(48, 0, 0);
    public static string PublicationErrorFailedText() => hc[49] ?? hd(49, 0, 0);
    public static string ExceptionSeparator() => hc[50] ?? hd(50, 0, 0);
    public static string InsertQueueLabel() => hc[51] ?? hd(51, 0, 0);
    public static string UpdateQueueLabel() => hc[52] ?? hd(52, 0, 0);
    public static string DeleteQueueLabel() => hc[53] ?? hd(53, 0, 0);
    public static string ReferenceSelectClause() => hc[54] ?? hd(54, 0, 0);
    public static string ReferenceColumnsClause() => hc[55] ?? hd(55, 0, 0);
    public static string ReferenceFromClause() => hc[56] ?? hd(56, 0, 0);
    public static string ReferenceJoinClause() => hc[57] ?? hd(57, 0, 0);
    public static string PendingFilterClause() => hc[58] ?? hd(58, 0, 0);
    public static string ReferenceStatusClause() => hc[59] ?? hd(59, 0, 0);
    public static string ReferenceActionClause() => hc[60] ?? hd(60, 0, 0);
    public static string ReferenceOrderClause() => hc[61] ?? hd(61, 0, 0);
    public static string ReferenceTable() => hc[62] ?? hd(62, 0, 0);
    public static string ActionColumn() => hc[63] ?? hd(63, 0, 0);
    public static string RemoteIdColumn() => hc[64] ?? hd(64, 0, 0);
    public static string DeletePathColumn() => hc[65] ?? hd(65, 0, 0);
    public static string DocumentIdColumn() => hc[66] ?? hd(66, 0, 0);
    public static string DefaultOrderClause() => hc[67] ?? hd(67, 0, 0);
    public static string InsertQueueFilter() => hc[68] ?? hd(68, 0, 0);
    public static string UpdateQueueFilter() => hc[69] ?? hd(69, 0, 0);
    public static string ParentQueueFilter() => hc[70] ?? hd(70, 0, 0);
    public static string ParentQueueOrder() => hc[71] ?? hd(71, 0, 0);
    public static string Separator() => hc[72] ?? hd(72, 0, 0);
    public static string QueueSelectClause() => hc[73] ?? hd(73, 0, 0);
    public static string QueueColumnsClause() => hc[74] ?? hd(74, 0, 0);
    public static string QueueFromClause() => hc[75] ?? hd(75, 0, 0);
    public static string StatusInClause() => hc[76] ?? hd(76, 0, 0);
    public static string CloseList() => hc[77] ?? hd(77, 0, 0);
    public static string TableInClause() => hc[78] ?? hd(78, 0, 0);
    public static string ClosingText() => hc[79] ?? hd(79, 0, 0);
    public static string PendingUpdateFilterClause() => hc[80] ?? hd(80, 0, 0);
    public static string ParentQueueCommandFilter() => hc[81] ?? hd(81, 0, 0);
    public static string QueueCommandColumnsClause() => hc[82] ?? hd(82, 0, 0);
    public static string QueueCommandFromClause() => hc[83] ?? hd(83, 0, 0);
    public static string QueueCommandWhereClause() => hc[84] ?? hd(84, 0, 0);
    public static string ListSeparator() => hc[85] ?? hd(85, 0, 0);
    public static string Placeholder() => hc[86] ?? hd(86, 0, 0);
    public static string TableInParameterClause() => hc[87] ?? hd(87, 0, 0);
    public static string QueueCommandTable() => hc[88] ?? hd(88, 0, 0);
    public static string QueueIdColumn() => hc[89] ?? hd(89, 0, 0);
    public static string KeyColumn() => hc[90] ?? hd(90, 0, 0);
    public static string CompanyColumn() => hc[91] ?? hd(91, 0, 0);
    public static string UserColumn() => hc[92] ?? hd(92, 0, 0);
    public static string OrderColumn() => hc[93] ?? hd(93, 0, 0);
    public static string SynchronizedColumn() => hc[94] ?? hd(94, 0, 0);
    public static string LastSentColumn() => hc[95] ?? hd(95, 0, 0);
    public static string TransactionColumn() => hc[96] ?? hd(96, 0, 0);
    public static string RemoteIdNotReturnedText() => hc[97] ?? hd(97, 0, 0);
    public static string InvalidRemoteIdText() => hc[98] ?? hd(98, 0, 0);
    public static string RemoteIdMissingText() => hc[99] ?? hd(99, 0, 0);
    public static string CompanyIdSql() => hc[100] ?? hd(100, 0, 0);
    public static string CompanyTable() => hc[101] ?? hd(101, 0, 0);
    public static string ClearRemoteIdSql() => hc[102] ?? hd(102, 0, 0);
    public static string ClearCompanyReferenceSql() => hc[103] ?? hd(103, 0, 0);
    public static string CompanyCodeClause() => hc[104] ?? hd(104, 0, 0);
    public static string PayrollReferenceTable() => hc[105] ?? hd(105, 0, 0);
    public static string AlternateCompanyColumn() => hc[106] ?? hd(106, 0, 0);
    public static string CompanyNotFoundText() => hc[107] ?? hd(107, 0, 0);
    public static string EmployeeColumn() => hc[108] ?? hd(108, 0, 0);
    public static string ContributorIdColumn() => hc[109] ?? hd(109, 0, 0);
    public static string ReferenceKeyPrefix() => hc[110] ?? hd(110, 0, 0);
    public static string ReferenceKeySeparator() => hc[111] ?? hd(111, 0, 0);
    public static string ReferenceKeySuffix() => hc[112] ?? hd(112, 0, 0);
    public static string ClearPayrollReferenceSql() => hc[113] ?? hd(113, 0, 0);
    public static string ClearPayrollReferenceWhere() => hc[114] ?? hd(114, 0, 0);
    public static string ContributorQueueInsertSql() => hc[115] ?? hd(115, 0, 0);
    public static string ContributorQueueValuesSql() => hc[116] ?? hd(116, 0, 0);
    public static string ContributorQueueTableText() => hc[117] ?? hd(117, 0, 0);
    public static string ContributorQueueCompanyText() => hc[118] ?? hd(118, 0, 0);
    public static string ContributorQueueUserText() => hc[119] ?? hd(119, 0, 0);
    public static string ContributorQueueClosing() => hc[120] ?? hd(120, 0, 0);
    public static string QueueInsertTable() => hc[121] ?? hd(121, 0, 0);
    public static string EmployeeReferenceNotFoundText() => hc[122] ?? hd(122, 0, 0);
    public static string PayrollReferenceErrorText() => hc[123] ?? hd(123, 0, 0);
    public static string UpdateSqlPrefix() => hc[124] ?? hd(124, 0, 0);
    public static string ClearRemoteIdSetClause() => hc[125] ?? hd(125, 0, 0);
    public static string ClearDeletePathSetClause() => hc[126] ?? hd(126, 0, 0);
    public static string ByIdWhereClause() => hc[127] ?? hd(127, 0, 0);
    public static string ClearReferenceErrorText() => hc[128] ?? hd(128, 0, 0);
    public static string SetRemoteIdClause() => hc[129] ?? hd(129, 0, 0);
    public static string QuoteText() => hc[130] ?? hd(130, 0, 0);
    public static string SetDeletePathClause() => hc[131] ?? hd(131, 0, 0);
    public static string WhereIdEqualsClause() => hc[132] ?? hd(132, 0, 0);
    public static string UpdateReferenceErrorText() => hc[133] ?? hd(133, 0, 0);
    public static string PriorityColumn() => hc[134] ?? hd(134, 0, 0);
    public static string OperationColumn() => hc[135] ?? hd(135, 0, 0);
    public static string DependencyErrorText() => hc[136] ?? hd(136, 0, 0);
    public static string DependencyKeyPrefix() => hc[137] ?? hd(137, 0, 0);
    public static string Hyphen() => hc[138] ?? hd(138, 0, 0);
    public static string DependencyKeySuffix() => hc[139] ?? hd(139, 0, 0);
    public static string DependencyPublicationCheckSql() => hc[140] ?? hd(140, 0, 0);
    public static string DependencyPublicationStatusClause() => hc[141] ?? hd(141, 0, 0);
    public static string DependencyPublicationCheckEnd() => hc[142] ?? hd(142, 0, 0);
    public static string DependencyPublicationInsertEnd() => hc[143] ?? hd(143, 0, 0);
    public static string DependencyInsertEnd() => hc[144] ?? hd(144, 0, 0);
    public static string DependencyInsertSql() => hc[145] ?? hd(145, 0, 0);
    public static string DependencyValuesSql() => hc[146] ?? hd(146, 0, 0);
    public static string DependencyInsertErrorText() => hc[147] ?? hd(147, 0, 0);
    public static string DependencyInsertQueueText() => hc[148] ?? hd(148, 0, 0);
    public static string ReinsertQueueSql() => hc[149] ?? hd(149, 0, 0);
    public static string ReinsertQueueValuesSql() => hc[150] ?? hd(150, 0, 0);

    private static readonly string[] hc = new string[151];

    private static string hd(int index, int start, int length)
    {
        if (typeof(Strings).Assembly.GetManifestResourceStream("Resources.Strings") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos Resources.Strings: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos Resources.Strings: a codificação do recurso não é conhecida.");
    }
}
}
