namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽴
    {
        public int 꼚꽞 { get; set; }
        public string 꼚꼧 { get; set; }
    }
}
