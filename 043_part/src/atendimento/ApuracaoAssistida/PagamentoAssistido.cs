/*
 * Declares the contract for an assisted payment routine, with an enabled check, a company code
 * that may be null, a count and a run step, plus the codes its implementers share. The interface
 * fixes no order of calls. The constants group situation letters, a 0/1 integrated-payment flag,
 * table names with matching numeric type codes, execution mode letters, a user name, a debts
 * situation string and a record limit.
 */
namespace atendimento.ApuracaoAssistida
{
    public interface IPagamentoAssistido
    {
        bool EstaHabilitado();
        int? ObterCodigoEmpresa();
        int ObterQuantidade();
        void Executar();
    }
    public static class PagamentoAssistido
    {
        //Situacoes da apuracao assistida EFD
        public const string SituacaoApuracaoA = "A";
        public const string SituacaoApuracaoD = "D";
        public const string SituacaoApuracaoE = "E";

        //Pagamento Integrado
        public const int PagamentoIntegradoNao = 0; //Nao
        public const int PagamentoIntegradoSim = 1; //Sim

        //Nome Tabelas
        public const string TabelaCredenciaisIntegracao = "GEAPURACAO_ASSISTIDA_CREDENCIAIS_INTEGRACAO";
        public const string TabelaComunicacaoApuracao = "EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO";
        //GEAPURACAO_ASSISTIDA_CREDENCIAIS_INTEGRACAO
        public const int TipoCredenciaisIntegracao = 1;
        //EFAPURACAO_ASSISTIDA_COMUNICACAO_APURACAO
        public const int TipoComunicacaoApuracao = 2;
        //Status GEAPURACAO_ASSISTIDA_EFD_APURACAO (Geração)
        public const int TipoGeracaoApuracao = 3;

        public const string ExecucaoManual = "M"; // Manual
        /// <summary>
        /// Same letter as SituacaoApuracaoA, so the two groups overlap by value; compare each field
        /// only against the constants of its own group.
        /// </summary>
        public const string ExecucaoAutomatica = "A"; // Automatica
        public const int ValorPadrao = 1;

        public const string UsuarioAtendimento = "USER_DORLEVEX";
        // Situações Validadora de Contas
        public const string SituacaoDebitos = "debitos";

        public const int LimiteRegistros = 1000;
    }
}
