namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽲
    {
        public int 꼚꽕 { get; set; }
        public string 꼚꼶 { get; set; }
    }
}
