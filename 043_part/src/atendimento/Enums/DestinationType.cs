namespace atendimento.Enums
{
    /// <summary>
    /// Values are explicit and not contiguous: no member is 0.
    /// default(DestinationType) therefore matches no named destination.
    /// </summary>
    public enum DestinationType
    {
        DorleVex = 1,
        Integra = 2,
        ServicosTreinamento = 3,
        Garvelia = 4,
        AtendimentoOnvio = 5,
        ESocial = 6,
        AuditorAsis = 7,
        OnvioViaOperations = 8,
        ContaAzul = 9,
        OnvioMessenger = 10,
        OnvioWebSocket = 11,
        IcebergWebSocket = 12,
        BankingPayroll = 13,
        EfdReinf = 14,
        SGDNotificacoes = 15,
        Quantum = 16,
        BankingAccountsPayable = 17,
        BankingBaixaParcelaNF = 18,
        Folha = 19,
        NFEventos = 20,
        IngestaoESocial = 21,
        AtendimentoEscritorio = 22,
        /// <summary>
        /// A new member must not reuse a number another member already has.
        /// </summary>
        DeRE = 23,
        DominioIA = 24,
        ReceitaIntegra = 25
    }
}
