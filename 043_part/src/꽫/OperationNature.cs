namespace 꽫
{
    /// <summary>
    /// An operation nature GarveLia hands over (read from its XML through JSON): its description.
    /// </summary>
    public class OperationNature
    {
        public string 꼩꼸 { get; set; }
    }
}
