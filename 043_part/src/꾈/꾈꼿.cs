namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼿
    {
        public bool 꽹꽷 { get; set; }
        public bool 꽹꽇 { get; set; }
        public bool 꽹꽋 { get; set; }
    }
}
