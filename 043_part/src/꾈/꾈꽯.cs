namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽯
    {
        public int 꼚꽃 { get; set; }
        public string 꼚꽣 { get; set; }
    }
}
