namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼙
    {
        public int 꼚꽸 { get; set; }
        public string 꼚꼚 { get; set; }
        public int 꼚꽹 { get; set; }
    }
}
