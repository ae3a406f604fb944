namespace 꽷
{
    /// <summary>
    /// Written from its callers: the base of a bank account's details (BankAccountDetails, 꽇꽲).
    /// </summary>
    public abstract class BankAccountDetailsBase
    {
    }
}
