namespace Processors
{
    /// <summary>
    /// The LancamentosContabeis group's processor; its processing is not part of the checkout (see GroupProcessor).
    /// </summary>
    public class AccountingEntriesProcessor : GroupProcessor
    {
    }
}
