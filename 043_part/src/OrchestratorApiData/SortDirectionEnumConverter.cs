namespace OrchestratorApiData
{
    /// <summary>SortDirectionEnum as its JSON names ("ASC", "DESC").</summary>
    public class SortDirectionEnumConverter : EnumJsonPropertyConverter
    {
    }
}
