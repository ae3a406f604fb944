namespace 꽒
{
    /// <summary>
    /// Define os tipos de recurso.
    /// </summary>
    public class TiposRecurso
    {
        /// <summary>
        /// Operação bancária de abertura de conta.
        /// </summary>
        public const string OperacaoOpenBanking = "OPEN_BANKING_OPERATION";

        /// <summary>
        /// Operação bancária de transação.
        /// </summary>
        public const string OperacaoTransacaoBancaria = "BANK_TRANSACTION_OPERATION";

        /// <summary>
        /// Operação bancária de conta.
        /// </summary>
        public const string OperacaoContaBancaria = "BANK_ACCOUNT_OPERATION";

        /// <summary>
        /// Operação de empréstimo bancário da empresa.
        /// </summary>
        public const string OperacaoEmprestimoInternoEmpresa = "INTERNAL_LOAN_COMPANY_OPERATION";

        /// <summary>
        /// Operação de empréstimo bancário da empresa.
        /// </summary>
        public const string OperacaoEmprestimoEmpresa = "LOAN_COMPANY_OPERATION";

        /// <summary>
        /// Operação de comprovante de operação.
        /// </summary>
        public const string OperacaoComprovante = "VOUCHER_OPERATION";
    }
}
