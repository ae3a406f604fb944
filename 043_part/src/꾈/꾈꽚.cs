namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽚
    {
        public bool 꽹꼰 { get; set; }
        public bool 꽹꾃 { get; set; }
    }
}
