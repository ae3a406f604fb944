namespace 꽒
{
    /// <summary>
    /// Define os eventos da api.
    /// </summary>
    public class EventosApi
    {
        /// <summary>
        /// Evento de transação bancaria.
        /// </summary>
        public const string TransacaoCriada = "OPEN_BANKING_TRANSACTION_CREATED";

        /// <summary>
        /// Evento de transação bancaria.
        /// </summary>
        public const string TransacaoAtualizada = "OPEN_BANKING_TRANSACTION_UPDATED";

        /// <summary>
        /// Evento de transação bancaria.
        /// </summary>
        public const string TransacaoExcluida = "OPEN_BANKING_TRANSACTION_DELETED";

        /// <summary>
        /// Evento de consentimento.
        /// </summary>
        public const string ConsentimentoCriado = "OPEN_BANKING_CONSENT_CREATED";

        /// <summary>
        /// Evento de consentimento.
        /// </summary>
        public const string ConsentimentoAtualizado = "OPEN_BANKING_CONSENT_UPDATED";

        /// <summary>
        /// Evento de consentimento.
        /// </summary>
        public const string ConsentimentoExcluido = "OPEN_BANKING_CONSENT_DELETED";

        /// <summary>
        /// Evento de conta bancaria.
        /// </summary>
        public const string ContaCriada = "OPEN_BANKING_ACCOUNT_CREATED";
    }
}
