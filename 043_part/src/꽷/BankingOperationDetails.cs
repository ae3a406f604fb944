namespace 꽷
{
    /// <summary>
    /// Written from its callers: the base of a banking operation's details (the TDetails of
    /// BankingOperation; Pagamentos.Detalhes' BankSlip/CounterpartyOperationDetails derive from
    /// it).
    /// </summary>
    public abstract class BankingOperationDetails
    {
    }
}
