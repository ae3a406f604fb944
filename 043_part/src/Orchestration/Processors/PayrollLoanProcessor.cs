namespace Processors
{
    /// <summary>
    /// The PayrollLoan group's processor; its processing is not part of the checkout (see GroupProcessor).
    /// </summary>
    public class PayrollLoanProcessor : GroupProcessor
    {
    }
}
