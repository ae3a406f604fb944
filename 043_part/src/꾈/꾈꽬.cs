namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽬
    {
        public int 꼚꼽 { get; set; }
        public string 꼚꽠 { get; set; }
    }
}
