namespace 꽒
{
    /// <summary>
    /// A sort entry of a payslip item page (PayslipItemPage.Sort); nothing reads its fields. Written from its declaration there.
    /// </summary>
    public class SortOrder
    {
    }
}
