namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼶
    {
        public bool 꼚꾄 { get; set; }
        public bool 꼚꼬 { get; set; }
    }
}
