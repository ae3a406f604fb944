namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼾
    {
        public string 꼚꼲 { get; set; }
        public int 꼚꽿 { get; set; }
        public int 꼚꾉 { get; set; }
    }
}
