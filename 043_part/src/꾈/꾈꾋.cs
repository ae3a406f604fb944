namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꾋
    {
        public string 꼚꽋 { get; set; }
        public string 꼚꽰 { get; set; }
    }
}
