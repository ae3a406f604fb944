namespace OrchestratorApiData
{
    /// <summary>NullHandlingEnum as its JSON names ("NATIVE", "NULLS_FIRST", "NULLS_LAST").</summary>
    public class NullHandlingEnumConverter : EnumJsonPropertyConverter
    {
    }
}
