namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼣
    {
        public int 꼚꽩 { get; set; }
        public string 꼚꼠 { get; set; }
    }
}
