namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼘
    {
        public string 꼚꽪 { get; set; }
        public int 꼚꼰 { get; set; }
        public int 꼚꾃 { get; set; }
    }
}
