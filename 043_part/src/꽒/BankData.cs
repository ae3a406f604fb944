namespace 꽒
{
    /// <summary>
    /// The bank data of an account event (BankAccountData); nothing reads its fields. Written from its declaration there.
    /// </summary>
    public class BankData
    {
    }
}
