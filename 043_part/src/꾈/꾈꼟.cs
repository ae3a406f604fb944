namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼟
    {
        public bool 꼚꽭 { get; set; }
        public bool 꼚꽱 { get; set; }
    }
}
