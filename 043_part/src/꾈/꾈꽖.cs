namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽖
    {
        public string 꽸꽙 { get; set; }
        public int 꽸꾀 { get; set; }
        public int 꽸꽺 { get; set; }
    }
}
