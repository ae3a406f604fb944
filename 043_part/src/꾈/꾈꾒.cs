namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꾒
    {
        public bool 꼚꾖 { get; set; }
        public bool 꼚꾎 { get; set; }
    }
}
