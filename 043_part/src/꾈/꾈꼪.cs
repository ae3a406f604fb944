namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼪
    {
        public bool 꽹꽩 { get; set; }
        public bool 꽹꼠 { get; set; }
    }
}
