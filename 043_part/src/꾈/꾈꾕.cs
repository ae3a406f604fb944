namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꾕
    {
        public int 꼚꼜 { get; set; }
        public string 꼚꽝 { get; set; }
    }
}
