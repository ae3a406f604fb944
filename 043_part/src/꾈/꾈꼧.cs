namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼧
    {
        public bool 꼚꼤 { get; set; }
        public bool 꼚꽙 { get; set; }
    }
}
