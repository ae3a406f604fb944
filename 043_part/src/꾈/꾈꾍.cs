namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꾍
    {
        public int 꼚꼩 { get; set; }
        public int 꼚꼘 { get; set; }
        public int 꼚꼣 { get; set; }
        public int 꼚꼮 { get; set; }
        public int 꼚꾗 { get; set; }
        public int 꼚꽯 { get; set; }
    }
}
