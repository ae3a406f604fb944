namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽠
    {
        public bool 꽹꽀 { get; set; }
        public bool 꽹꽫 { get; set; }
        public bool 꽹꼻 { get; set; }
    }
}
