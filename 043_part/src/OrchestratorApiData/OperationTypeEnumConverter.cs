namespace OrchestratorApiData
{
    /// <summary>OperationTypeEnum as its JSON names ("INSERT", "UPDATE", "DELETE").</summary>
    public class OperationTypeEnumConverter : EnumJsonPropertyConverter
    {
    }
}
