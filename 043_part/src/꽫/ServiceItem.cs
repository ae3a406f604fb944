namespace 꽫
{
    /// <summary>
    /// A service item GarveLia hands over (read from its XML through JSON): its code and
    /// description.
    /// </summary>
    public class ServiceItem
    {
        public string 꼩꼼 { get; set; }
        public string 꼩꽚 { get; set; }
    }
}
