namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽝
    {
        public bool 꼚꾀 { get; set; }
        public bool 꼚꽺 { get; set; }
    }
}
