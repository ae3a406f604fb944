namespace atendimento.Enums
{
    /// <summary>
    /// Result of handling one action. The numbers are those of the codes in Constantes (SUCESSO,
    /// AVISO, ABORTAR_*, and the -1xx codes the server sends back in codigoAdicional); 0 stops
    /// the group's pass, as ABORTAR_GRUPO does.
    /// </summary>
    public enum GeneralReturns
    {
        None = 0,
        Success = 1,
        Warning = 2,
        IgnoreWaitOnSuccess = 4,
        ProcessingNotStarted = 5,
        Error = -1,
        AbortRequest = -2,
        AbortRequestDontVerifyRetry = -3,
        IntegraAbortActionConclusion = -4,
        RecordNotFound = -5,
        MissingRequiredFields = -6,
        AbortRequestWithoutWarning = -7,
        IgnoreAction = -8,
        CompanyNotFound = -102,
        EmployeeNotFound = -103,
        ReinsertRecord = -104,
        ConflictedInsertion = -105,
        WithoutAccessOnOnvio = -106,
        ConflictedInclusionByCustomizedKey = -107,
        CompanyExistsOnDA = -111,
        CompanyAlterationNotFound = -112,
        FailedConflictedInsertion = -201,
        InvalidLogin = -202,
        OperationNotFound = -203,
        CancelProcessingWaitNextCycle = -204,
        // Results the service (043) uses that the checkout does not number: numbered after the known ones.
        RetryRequest = -301,
        OperationNotSent = -302,
        RateLimitExceeded = -303,
        WebExceptionUpload = -304,
        BRClientAtualizarStatus = -305,
        BRClientWaitingPriorities = -306,
        DranenexParametrosErroServidor = -307,
        ErroPublicacaoDocuments = -308,
        ErroPublicacaoInternalServerError = -309,
        ErroPublicacaoTooManyRequests = -310,
        ErrorCertificadoEFDReinf = -311,
        ErrorConsultaBRClient = -312,
        ErrorDiferenteDeXMLEFDReinf = -313,
        ErrorEnvioBRClient = -314,
        ErrorExcessoConexoesEFDReinf = -315,
        ErrorMaiorQuePermitidoEFDReinf = -316,
        ErrorOcorrenciasEFDReinf = -317,
        ErrorServicoIndisponivelEFDReinf = -318,
    }

    /// <summary>
    /// GEATENDIMENTOGRUPOEXECUCAO.CODIGO; the numbers known from Constantes.CODIGO_GRUPO_*, 18 is
    /// the eSocial group that the support test flag loads alone.
    /// </summary>
    public enum ExecutionGroup
    {
        None = 0,
        Processes = 1,
        Payroll = 2,
        Global = 5,
        Publications = 6,
        Monitoring = 10,
        Checkpoint = 14,
        QuestionsAndAnswers = 15,
        Garvelia = 16,
        SolutionsCenter = 17,
        RestrictedESocial = 18,
        OfficialESocial = 19,
        OnvioGlobal = 21,
        OnvioPayroll = 22,
        OnvioInvoice = 25,
        OnvioPublication = 27,
        OnvioMigrationSync = 28,
        Costs = 29,
        API = 30,
        AuditorSend = 31,
        AuditorQuery = 32,
        Operations = 33,
        OnvioGlobalMonitor = 34,
        OnvioManifestEvents = 35,
        OnvioManifestMonitor = 36,
        CheckpointProcessamento = 37,
        Clientes = 38,
        Contabil = 39,
        Concomitante = 40,
        Configuracao = 41,
        ConfigIntegraGerarEmpresa = 42,
        Integracao = 43,
        Dispatcher = 44,
        // Groups the service (043) starts workers for, whose codes the checkout does not give: numbered after the known ones.
        ApiFolha = 45,
        ApuracaoAssistidaRecebimento = 46,
        AuditorSendsInitialLoad = 47,
        BaixaEncargosContaAzul = 48,
        BankingAccountsPayable = 49,
        BankingBaixaParcelaNF = 50,
        BankingBeneficiosEmpregados = 51,
        BrClientWebSocket = 52,
        CargaInicialBRClient = 53,
        ContasFinanceirasIceberg = 54,
        ContratacaoDominioIA = 55,
        CredenciaisReceitaIntegra = 56,
        DadosAdicionaisEmpresa = 57,
        DominioBeneficios = 58,
        EFDReinf = 59,
        IngestaoESocialCargaInicial = 60,
        IntegrationBanking = 61,
        LancamentosContabeis = 62,
        LancamentosContabeisContaAzul = 63,
        LancamentosIceberg = 64,
        LoanInformationBanking = 65,
        MonitorSindical = 66,
        OnvioBoxe = 67,
        OnvioMessengerPublication = 68,
        PayrollLoan = 69,
        PlanoContasContaAzul = 70,
        Quantum = 71,
        SGDNotificacoes = 72,
    }

    /// <summary>
    /// GEATENDIMENTOTABELASTRANSFERIR.CODIGO (CODIGO_TABELA of the actions); the numbers known
    /// from Constantes.CODIGO_TABELA_*.
    /// </summary>
    public enum TransferTables
    {
        Indefinida = 0,
        EmpresaProcessos = 1,
        Servicos = 15,
        Cargos = 16,
        Parametros = 24,
        Empregados = 25,
        Afastamentos = 27,
        EmpresaFolha = 37,
        Jornadas = 60,
        Dependente = 67,
        Integra = 70,
        PerguntasERespostas = 71,
        EmpresaGarvelia = 72,
        PerguntasESolucoes = 73,
        InterestadualAliquota = 79,
        SimplesNacionalAliquota = 80,
        EmpresaOnvio = 82,
        EmpresaSolbenor = EmpresaOnvio,
        EventosFolhaOnvio = 90,
        EmpregadosOnvio = 93,
        EmpresasSincronizacao = 119,
        ServicosSincronizacao = 121,
        SindicatoEmpresaSincronizacao = 135,
        EmpresaBoxeSincronizacao = 145,
        PublicacaoPortalEmpregado = 149,
        ESocialRestrito = ESocialConstantes.CODIGO_TABELA_ESOCIAL_AMBIENTE_RESTRITO,
        ESocialOficial = ESocialConstantes.CODIGO_TABELA_ESOCIAL_AMBIENTE_OFICIAL,
        PublicacaoDranenexProcessos = 152,
        PublicacaoItemCusto = 153,
        // Tables of the service (043) whose codes the checkout does not give: numbered after the known ones.
        APIFolhaLancamentoRubricas = 160,
        ApuracaoAssistidaAcao = 161,
        AuditorEnvioCargaInicial = 162,
        BankingBeneficiosEmpregados = 163,
        BankingContasEscrita = 164,
        BankingContasFolha = 165,
        BankingContasHonorarios = 166,
        CargaInicialParametrosDranenex = 167,
        ChatbotAtualizaSituacaoDW = 168,
        ChatbotResposta = 169,
        ConsultaCargaInicialBRClient = 170,
        ContratacaoDominioIA = 171,
        CredenciaisReceitaIntegra = 172,
        DeREConsultaRetorno = 173,
        DeREEnvioInformativo = 174,
        EfdReinfConsultaRetorno = 175,
        EfdReinfEnvioInformativo = 176,
        EnvioCargaInicialBRClient = 177,
        EnvioContadores = 178,
        EnvioSocios = 179,
        ImportacaoBoxe = 180,
        ImportacaoCatalogoASIS = 181,
        IntegrationBankingEmployment = 182,
        IntegrationBankingPeople = 183,
        MonitorSindical = 184,
        NFEventos = 185,
        PlanoContasContaAzul = 186,
        PublicacaoDocumentsOnvioDranenex = 187,
        PublicacaoDocumentsOnvioMessenger = 188,
        PublicacaoExternaDocumentsOnvioDranenex = 189,
        QuadroSocietarioSociosOnvio = 190,
    }

    /// <summary>
    /// GEATENDIMENTOGRUPOEXECUCAO.STATUS, shown per group tab; 0, 1 and 5 as the older workers
    /// wrote them (stopped, running, sleeping); an error is -1, the action's error status, which
    /// the resend thread sets back to 0 in both tables.
    /// </summary>
    public enum ExecutionGroupStatus
    {
        Stopped = 0,
        Started = 1,
        WithError = -1,
        WaitingResend = 3,
        WaitingLogin = 4,
        WaitingSleep = 5,
        WaitingPriorityTable = 6,
        ConnectingDorleVex = 7,
    }

    /// <summary>GEATENDIMENTOGRUPOEXECUCAO.TIPO: receive-type threads are type 2.</summary>
    public enum ExecutionGroupType
    {
        send = 1,
        receivement = 2,
    }

    /// <summary>Constantes.RETORNO_INICIALIZACAO_*.</summary>
    public enum InitializationReturn
    {
        Success = 1,
        Error = -1,
        AppAbort = -2,
    }

    /// <summary>GEATENDIMENTOTABELASTRANSFERIR.TIPO_RETORNO: Constantes.TIPO_RETORNO_*.</summary>
    public enum ReturnBodyType
    {
        SimpleDtoWithIdAndDeletePath = 1,
        SimpleDtoWithId = 2,
        None = 3,
        SimpleDtoWithIdAndHateos = 4,
        SimpleDtoWithIdAndDeletePathAndWarningMessage = 5,
    }

    /// <summary>The server URL selectors of Constantes.TIPO_URL_*, with their defaults.</summary>
    public enum DorleVexUrlType
    {
        [RegEditKey("URL_PAR"), Url(Constantes.URL_SERVIDOR_PAR)]
        Par = 1,
        [RegEditKey("URL_IMPAR"), Url(Constantes.URL_SERVIDOR_IMPAR)]
        Impar = 2,
        [RegEditKey("URL_MIGRACAO"), Url(Constantes.URL_MIGRACAO)]
        Migracao = 3,
    }

    /// <summary>The isolation_level option of SQL Anywhere.</summary>
    public enum SybaseIsolationLevel
    {
        ReadUncommitted = 0,
        ReadCommitted = 1,
        Serializable = 3,
    }

    /// <summary>Log type of ControleEventLog.of_incluir_logFisicoErro: an error of the system.</summary>
    public enum MsgType
    {
        Error = (int)ControleEventLog.DATACENTERERRO_SISTEMA,
    }

    /// <summary>Status of an action as the group grid counts it (0 = not yet run).</summary>
    public enum Departamento
    {
        NaoExecutado = (int)ActionStatus.Pending,
        ComuncicacaoConcluida = (int)ActionStatus.Success,
    }

    /// <summary>Status of the actions (GEATENDIMENTOACOES.STATUS) still to be run.</summary>
    public enum JobStatus
    {
        Pendente = (int)ActionStatus.Pending,
        Running = (int)ActionStatus.PendingQuery,
    }

    /// <summary>Status of actions and groups that the resend thread moves from error to pending.</summary>
    public enum ExecutionStatus
    {
        Pendente = (int)ActionStatus.Pending,
        ComErro = (int)ActionStatus.Error,
    }

    /// <summary>Status of the migration's actions (GEATENDIMENTOACOES.STATUS).</summary>
    public enum TransferStatus
    {
        NotTransfered = (int)ActionStatus.Pending,
        Transfered = (int)ActionStatus.Success,
    }

    /// <summary>Status of the tables of the migration sync.</summary>
    public enum StatusExecution
    {
        WithError = (int)ActionStatus.Error,
        Untransferrable = (int)ActionStatus.Ignore,
    }

    /// <summary>Status of an Operations API operation, as the JSON names it.</summary>
    public enum OperationStatus
    {
        notstarted,
        running,
        succeeded,
        failed,
        // The names the service (043) reads the same states by.
        Pending = notstarted,
        InProgress = running,
        Completed = succeeded,
        Failed = failed,
    }

    /// <summary>GEATENDIMENTOCOLUNASTRANSFERIR.TIPO_COLUNA: 1 is a date (ControleClausulas).</summary>
    public enum TipoColuna
    {
        DATA = 1,
        BOOLEANO = 2,
    }

    /// <summary>Status of the Onvio events waiting to be taken in (GEATENDIMENTOACOES_ONVIO.STATUS).</summary>
    public enum EventsAssimilationStatusOnvio
    {
        AguardandoProcessamentoBancoDeDados = 0,
        Processando = 1,
        AguardandoProcessamentoIntegradoraOnvio = 2,
        Erro = -1,
    }

    /// <summary>
    /// Status of a file sent to the auditor (GEINFORMATIVOS_AUDITOR.STATUS_ARQUIVO): the codes of
    /// AuditorConstantes (1xx in progress, 2xx finished, 4xx and 5xx errors).
    /// </summary>
    public enum STATUS_PROCESSO
    {
        UPLOAD_CONCLUIDO = (int)AuditorConstantes.UPLOAD_CONCLUIDO,
        RECEBIDO = (int)AuditorConstantes.PROCESSANDO_ARQUIVO,
        ARQUIVO_SALVO = (int)AuditorConstantes.PROCESSANDO_ARQUIVO_OUTRO,
        PROCESSANDO_AUDITORIAS = (int)AuditorConstantes.PROCESSANDO_AUDITORIAS,
        IMPORTADO = (int)AuditorConstantes.IMPORTACAO_CONCLUIDA,
        CONCLUIDO = (int)AuditorConstantes.PROCESSAMENTO_CONCLUIDO,
        ERRO_AO_PROCESSAR_AUDITORIA = (int)AuditorConstantes.ERRO_LEITURA_IMPORTACAO,
        ARQUIVO_INVALIDO = (int)AuditorConstantes.ERRO_ARQUIVO_INVALIDO,
        ERRO_INTERNO = (int)AuditorConstantes.ERRO_INTERNO,
        ERRO_NO_PROCESSAMENTO = (int)AuditorConstantes.ERRO_PROCESSAMENTO_AUDITORIAS,
    }

    /// <summary>GravaLog.gravarLog's log type (GEATENDIMENTOLOG.TIPO_LOG).</summary>
    public enum WriteLogConstants
    {
        RegistraLog = GravaLog.TIPO_MENSAGEM,
        ErroLog = GravaLog.TIPO_LOG,
    }

    /// <summary>GravaLog.gravarLog's data-center log type: a plain record is not written there.</summary>
    public enum TipoLogOperacao
    {
        Gravacao = (int)ControleEventLog.DATACENTER_NAOGRAVARLOG,
        ErroRequisicao = (int)ControleEventLog.DATACENTERERRO_REGRANEGOCIO,
    }

    /// <summary>GravaLog.gravarLog's log type, as a number.</summary>
    public static class TypeLog
    {
        public const long Informacao = GravaLog.TIPO_MENSAGEM;
    }

    /// <summary>GravaLog.gravarLog's data-center log type, as a number.</summary>
    public static class ComplementoLog
    {
        public const long Sistema = ControleEventLog.DATACENTERERRO_SISTEMA;
    }

    public enum Bool
    {
        False = 0,
        True = 1,
    }

    /// <summary>Codes the cost-item replies put in codigoAdicional, read back as GeneralReturns.</summary>
    public enum ApiErros
    {
        PublicationNotFound = (int)GeneralReturns.RecordNotFound,
        RecordCreationConflict = (int)GeneralReturns.ConflictedInsertion,
        BaaSContratanteAvulsoVerificarAssinatura = (int)GeneralReturns.WithoutAccessOnOnvio,
    }

    /// <summary>Reason codes of the portal's error replies, compared by name.</summary>
    public enum ErrorReasonCode
    {
        ClientNotFound,
        EmployeeNotFound,
        DuplicateRecordFoundByCustomKey,
    }

    /// <summary>Action types of the company sends.</summary>
    public enum TipoAcaoGarveLia
    {
        Inserir = (int)ActionType.Insert,
        Excluir = (int)ActionType.Delete,
    }

    /// <summary>Kind of an action's execution, as the group queries filter it.</summary>
    public enum ExecutionFactor
    {
        OnlySelect = 1,
        Error = 2,
    }

    /// <summary>The factor codes the Checkpoint group filters on.</summary>
    public enum EnumFactors
    {
        Obs = 1,
        HoraFinal = 2,
    }

    /// <summary>Table code of the accounting file records (GEATENDIMENTOACOES.CODIGO_TABELA).</summary>
    public enum DefTabela
    {
        GeCadastroArquivoContabil = 154,
    }

    /// <summary>Table code of the accounting entries taken in from Onvio (GEATENDIMENTOACOES_ONVIO.CODIGO_TABELA).</summary>
    public enum TabelaLegado
    {
        LancamentosContabeisOnvio = 155,
    }

    /// <summary>Operation type that DSDBA.PG_ATENDIMENTO_INSERE_ACAO_ONVIO records.</summary>
    public enum OnvioOperationsTypes
    {
        dranenex_processos_publicacao_documento = 1,
    }

    /// <summary>Origin of an action inserted by the agent itself (beside Constantes.ORIGEM_ACAO_REENVIO_PAI).</summary>
    public enum LogOrigin
    {
        LogOriginMissingRelationship = 3,
    }
}
