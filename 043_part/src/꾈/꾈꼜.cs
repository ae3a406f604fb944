namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼜
    {
        public bool 꼚꼞 { get; set; }
        public bool 꼚꼢 { get; set; }
        public bool 꼚꾏 { get; set; }
        public bool 꼚꽈 { get; set; }
        public bool 꼚꾓 { get; set; }
    }
}
