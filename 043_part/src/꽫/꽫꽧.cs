namespace 꽫
{
    /// <summary>
    /// An operation nature GarveLia hands over (read from its XML through JSON): its description.
    /// </summary>
    public class 꽫꽧
    {
        public string 꼩꼸 { get; set; }
    }
}
