namespace atendimento
{
/// <summary>
/// Hidden string table that these files read as str (SQL, table and column names, texts), in the
/// form of the project's other tables (atendimento/Texts/gv.cs): each accessor reads its slot of hc,
/// and hd only when the slot is null. The data resource is not part of the project and where each
/// entry lies in it is not known (every accessor passes 0, 0), so hd fails: nothing is decoded or made up.
/// </summary>
internal static partial class str
{
    public static string CHAVE_REGISTRO_VERSAO => hc[0] ?? hd(0, 0, 0);
    public static string CHAR_DOT => hc[1] ?? hd(1, 0, 0);
    public static string SUFIXO_VERSAO => hc[2] ?? hd(2, 0, 0);
    public static string UPDATE_VERSAO_LOCAL => hc[3] ?? hd(3, 0, 0);
    public static string pVERSAO_LOCAL => hc[4] ?? hd(4, 0, 0);
    public static string pID_GRUPO_EXECUCAO => hc[5] ?? hd(5, 0, 0);
    public static string ERRO_ATUALIZAR_VERSAO_LOCAL => hc[6] ?? hd(6, 0, 0);
    public static string ATUALIZACAO_VERSAO_LOCAL => hc[7] ?? hd(7, 0, 0);
    public static string ERRO_EXECUCAO_CR => hc[8] ?? hd(8, 0, 0);
    public static string UPDATE_VERSAO_REMOTA => hc[9] ?? hd(9, 0, 0);
    public static string pVERSAO_REMOTA => hc[10] ?? hd(10, 0, 0);
    public static string ERRO_ATUALIZAR_VERSAO_REMOTA => hc[11] ?? hd(11, 0, 0);
    public static string ATUALIZACAO_VERSAO_REMOTA => hc[12] ?? hd(12, 0, 0);
    public static string vazio => hc[13] ?? hd(13, 0, 0);
    public static string SELECT_VERSAO_BANCO => hc[14] ?? hd(14, 0, 0);
    public static string TABELA_VERSAO_BANCO => hc[15] ?? hd(15, 0, 0);
    public static string IGNORAR_VERIFICACAO_VERSAO => hc[16] ?? hd(16, 0, 0);
    public static string COLUNA_VERSAO => hc[17] ?? hd(17, 0, 0);
    public static string VALOR_PADRAO_REGISTRO => hc[18] ?? hd(18, 0, 0);
    public static string VERIFICACAO_VERSAO_IGNORADA => hc[19] ?? hd(19, 0, 0);
    public static string COMPARACAO_VERSAO => hc[20] ?? hd(20, 0, 0);
    public static string TABELA_VERSAO_PREFIXO => hc[21] ?? hd(21, 0, 0);
    public static string MSG_VERSAO_BANCO_SUPERIOR => hc[22] ?? hd(22, 0, 0);
    public static string MSG_VERSAO_DIFERENTE => hc[23] ?? hd(23, 0, 0);
    public static string MSG_VERSAO_DIFERENTE_FIM => hc[24] ?? hd(24, 0, 0);
    public static string MSG_VERSAO_BANCO_INFERIOR => hc[25] ?? hd(25, 0, 0);
    public static string SQL_UPDATE_STATUS_EXEC => hc[26] ?? hd(26, 0, 0);
    public static string pSTATUS_PROCESSANDO => hc[27] ?? hd(27, 0, 0);
    public static string ERROR_IN_UPDATE_STATUS_EXEC => hc[28] ?? hd(28, 0, 0);
    public static string ERROR_STATUS_EXEC => hc[29] ?? hd(29, 0, 0);
    public static string ERROR_SEQUENCE => hc[30] ?? hd(30, 0, 0);
    public static string SQL_NEW_UPDATE_DATE_EXEC => hc[31] ?? hd(31, 0, 0);
    public static string pULTIMA_SEQUENCIA_INT => hc[32] ?? hd(32, 0, 0);
    public static string ERROR_IN_UPDATE_ACTUAL_DATE => hc[33] ?? hd(33, 0, 0);
    public static string SELECT_CONTROLE_EXECUCAO_STATUS => hc[34] ?? hd(34, 0, 0);
    public static string SELECT_FROM_STATUS => hc[35] ?? hd(35, 0, 0);
    public static string TABELA_STATUS_REMESSA => hc[36] ?? hd(36, 0, 0);
    public static string pGRUPO_EXECUCAO => hc[37] ?? hd(37, 0, 0);
    public static string QTDE => hc[38] ?? hd(38, 0, 0);
    public static string SELECT_STATUS_FROM_BASE => hc[39] ?? hd(39, 0, 0);
    public static string TABELA_STATUS_EXECUCAO => hc[40] ?? hd(40, 0, 0);
    public static string ERROR_DOWNLOAD_BLOCK => hc[41] ?? hd(41, 0, 0);
    public static string TABELA_CONFIGURACAO_EXECUCAO => hc[42] ?? hd(42, 0, 0);
    public static string pCONEXAO_CNF_EXEC => hc[43] ?? hd(43, 0, 0);
    public static string ULTIMA_SEQ => hc[44] ?? hd(44, 0, 0);
    public static string SELECT_ULTIMAS_SEQS => hc[45] ?? hd(45, 0, 0);
    public static string SOFTWARE => hc[46] ?? hd(46, 0, 0);
    public static string DOMINIO => hc[47] ?? hd(47, 0, 0);
    public static string ATENDIMENTO => hc[48] ?? hd(48, 0, 0);
    public static string pCAMINHO_PRODUTO => hc[49] ?? hd(49, 0, 0);
    public static string ERRO_CAMINHO_PRODUTO => hc[50] ?? hd(50, 0, 0);
    public static string ERRO_INIT_SERVICO => hc[51] ?? hd(51, 0, 0);
    public static string ERRO_CR => hc[52] ?? hd(52, 0, 0);
    public static string BANCO_CONTROLE => hc[53] ?? hd(53, 0, 0);
    public static string APLICATIVO_INICIALIZADO => hc[54] ?? hd(54, 0, 0);
    public static string INFO => hc[55] ?? hd(55, 0, 0);
    public static string INFO_CR => hc[56] ?? hd(56, 0, 0);
    public static string EXECUTADOR_CARGA_INICIAL_INICIADO => hc[57] ?? hd(57, 0, 0);
    public static string CARGA_INICIAL => hc[58] ?? hd(58, 0, 0);
    public static string ERRO_EXECUTAR_PRE_CARGA => hc[59] ?? hd(59, 0, 0);
    public static string ERRO_CARGA_INICIAL => hc[60] ?? hd(60, 0, 0);
    public static string ERRO_PRE_CARGA => hc[61] ?? hd(61, 0, 0);
    public static string ERRO_INICIALIZAR_RECURSOS => hc[62] ?? hd(62, 0, 0);
    public static string PONTEIRO => hc[63] ?? hd(63, 0, 0);
    public static string ERRO_EXECUCAO_SERVICO => hc[64] ?? hd(64, 0, 0);
    public static string ERRO_RECURSOS_INICIALIZACAO_INDISPONIVEIS => hc[65] ?? hd(65, 0, 0);
    public static string VALIDACAO_PRODUTO => hc[66] ?? hd(66, 0, 0);
    public static string pCONTROLE_SERVICO => hc[67] ?? hd(67, 0, 0);
    public static string CAMINHO_ARQUIVO_VERSAO => hc[68] ?? hd(68, 0, 0);
    public static string INTERVALO_EXECUÇÃO => hc[69] ?? hd(69, 0, 0);
    public static string CAMINHO_ARQ_DMP_AUX => hc[70] ?? hd(70, 0, 0);
    public static string CONFIG_HORA_INTEGRACAO => hc[71] ?? hd(71, 0, 0);
    public static string USAR_GUARDA_MILISSEGUNDOS => hc[72] ?? hd(72, 0, 0);
    public static string ERRO_LER_CONTROLE_SERVICO => hc[73] ?? hd(73, 0, 0);
    public static string ERRO_REGISTRO => hc[74] ?? hd(74, 0, 0);
    public static string DELETE_TEMP_USER => hc[75] ?? hd(75, 0, 0);
    public static string ERRO_ENCERRAR_SERVICO => hc[76] ?? hd(76, 0, 0);
    public static string ENCERRAMENTO_SERVICO => hc[77] ?? hd(77, 0, 0);
    public static string VALIDACAO_VERSAO => hc[78] ?? hd(78, 0, 0);
    public static string REGISTRO_PRODUTOS => hc[79] ?? hd(79, 0, 0);
    public static string REGISTRO_LICENCAS => hc[80] ?? hd(80, 0, 0);
    public static string NOME_VALOR_LICENCA => hc[81] ?? hd(81, 0, 0);
    public static string VALOR_LICENCA_VALIDA => hc[82] ?? hd(82, 0, 0);
    public static string ERRO_VALIDAR_PRODUTO => hc[83] ?? hd(83, 0, 0);
    public static string AUTENTICACAO_PRODUTO => hc[84] ?? hd(84, 0, 0);
    public static string CHAVE_REGISTRO_TAREFAS => hc[85] ?? hd(85, 0, 0);
    public static string DESABILITAR_TAREFAS => hc[86] ?? hd(86, 0, 0);
    public static string VALOR_HABILITADO => hc[87] ?? hd(87, 0, 0);
    public static string SELECT_PARAMETROS_GERAIS => hc[88] ?? hd(88, 0, 0);
    public static string TABELA_PARAMETROS_GERAIS => hc[89] ?? hd(89, 0, 0);
    public static string VERS_ATUAL_BASE => hc[90] ?? hd(90, 0, 0);
    public static string VERSAO_BASE_ANTERIOR => hc[91] ?? hd(91, 0, 0);
    public static string C_MEDIDA_ARQ_PEND => hc[92] ?? hd(92, 0, 0);
    public static string FORMAT_D8 => hc[93] ?? hd(93, 0, 0);
    public static string C_MEDIDA_ARQ_AGUARD => hc[94] ?? hd(94, 0, 0);
    public static string PREFIXO_VERSAO_ANTERIOR => hc[95] ?? hd(95, 0, 0);
    public static string PREFIXO_VERSAO_ATUAL => hc[96] ?? hd(96, 0, 0);
    public static string CHAR_DOT_2 => hc[97] ?? hd(97, 0, 0);
    public static string TIPO_RETORNO_BASE => hc[98] ?? hd(98, 0, 0);
    public static string SELECT_DADOS_ACESSO => hc[99] ?? hd(99, 0, 0);
    public static string FROM_DADOS_ACESSO => hc[100] ?? hd(100, 0, 0);
    public static string TABELA_DADOS_ACESSO => hc[101] ?? hd(101, 0, 0);
    public static string COLUNA_DADOS_ACESSO => hc[102] ?? hd(102, 0, 0);
    public static string ERRO_INICIALIZAR_UNKNOWN_EVENT => hc[103] ?? hd(103, 0, 0);
    public static string EVENTOS_DESCONHECIDOS => hc[104] ?? hd(104, 0, 0);

    private static readonly string[] hc = new string[105];

    private static string hd(int index, int start, int length)
    {
        if (typeof(str).Assembly.GetManifestResourceStream("atendimento.str") == null)
            throw new System.Resources.MissingManifestResourceException("Tabela de textos atendimento.str: o recurso de dados da entrada " + index + " não faz parte do projeto.");
        throw new System.NotSupportedException("Tabela de textos atendimento.str: a codificação do recurso não é conhecida.");
    }
}
}
