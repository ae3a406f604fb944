namespace atendimento.Solbenor.Comunicacao.Enums
{
    #region Usings

    #endregion

    /// <summary>
    ///   Informação para ser recebida do Contábil.
    /// </summary>
    public enum ContabilIntegrationInformationType
    {
        /// <summary>
        /// Zero is the default value. Members keep their mixed-case names as they stand, because
        /// renaming one changes its string form.
        /// </summary>
        Unknown = 0,
        Invoice = 1,
        InvoiceInstallmentPayment = 2,
        Payable = 3,
        PayableInstallmentPayment = 4,
        TransactionExpense = 5,
        TransactionIncome = 6,
        TransactionTransfer = 7,
        InvoiceCanceled = 8,
        InvoiceOperationNature = 9,
        InvoiceServiceItem = 10,
        ProductPurchase = 11,
        productInventoryAdjustment = 12,
        ProductPurchasePayment = 13,
        productSalePayment = 14,
        productReturn = 15,
        ProductNfe = 16,
        ProductNfeCanceled = 17,
        InactivatedNfe = 18,
        productNfce = 19,
        productNfceCanceled = 20,
        // 21-24: the CT-e and NFS-e kinds 043's IntegrationSynchronizer receives (numbered after the known ones).
        Cte = 21,
        CteCanceled = 22,
        Nfse = 23,
        NfseCanceled = 24
    }
}
