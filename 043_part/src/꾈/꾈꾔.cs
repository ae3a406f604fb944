namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꾔
    {
        public string 꽸꼞 { get; set; }
        public int 꽸꼢 { get; set; }
        public int 꽸꾏 { get; set; }
    }
}
