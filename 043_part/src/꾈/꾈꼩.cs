namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼩
    {
        public string 꼚꽄 { get; set; }
        public int 꼚꼵 { get; set; }
        public int 꼚꾐 { get; set; }
    }
}
