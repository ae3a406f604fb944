namespace atendimento.Solbenor.Comunicacao.Enums
{
    #region Usings

    #endregion

    /// <summary>
    ///   Identifica o tipo da notificação do Contábil.
    /// </summary>
    public enum ContabilNotificationType
    {
        /// <summary>
        /// Zero means unknown. The other values identify notification kinds and must keep their
        /// numbers.
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///   Conta financeira
        /// </summary>
        FinancialAccount = 1,

        /// <summary>
        ///   Despesa
        /// </summary>
        Expense = 2,

        /// <summary>
        ///   Depósito
        /// </summary>
        Deposit = 3,

        /// <summary>
        ///   Transferência
        /// </summary>
        Transfer = 4,

        /// <summary>
        ///   Notas fiscais de serviço
        /// </summary>
        Invoice = 5,

        /// <summary>
        ///   Categoria contábil
        /// </summary>
        Category = 6,

        /// <summary>
        ///   Imposto contábil
        /// </summary>
        Tax = 7,

        /// <summary>
        ///   Configurações da NFS-e
        /// </summary>
        InvoiceConfiguration = 8,

        /// <summary>
        ///   Configurações da NF-e/NFC-e
        /// </summary>
        NfeConfiguration = 9,

        /// <summary>
        ///   Produto
        /// </summary>
        Product = 10,

        /// <summary>
        ///   NFe
        /// </summary>
        Nfe = 11
    }
}
