namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽔
    {
        public bool 꽹꽰 { get; set; }
        public bool 꽹꾅 { get; set; }
        public bool 꽹꼲 { get; set; }
    }
}
