namespace OrchestratorApiData
{
    /// <summary>PayslipItemStatusEnum as its JSON names ("PENDING", "PROCESSED"...).</summary>
    public class PayslipItemStatusEnumConverter : EnumJsonPropertyConverter
    {
    }
}
