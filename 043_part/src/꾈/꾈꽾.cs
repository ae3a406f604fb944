namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽾
    {
        public int 꼚꾋 { get; set; }
        public int 꼚꽐 { get; set; }
        public string 꼚꼾 { get; set; }
    }
}
