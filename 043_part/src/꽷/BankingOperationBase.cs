namespace 꽷
{
    /// <summary>
    /// Written from its callers (EnvioContasPagarBancarias.cs, API.cs, Pagamentos/Detalhes): a banking
    /// operation with its details, the common base of the two BankingOperation&lt;TDetails&gt;
    /// models (꽷.BankingOperation and Pagamentos.BankingOperation) that the payment builder
    /// returns as one type.
    /// </summary>
    public abstract class BankingOperationBase<TDetails>
    {
    }
}
