namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽜
    {
        public string 꼚꽖 { get; set; }
        public string 꼚꾔 { get; set; }
        public string 꼚꽢 { get; set; }
    }
}
