namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꾇
    {
        public int 꼚꼟 { get; set; }
        public string 꼚꾒 { get; set; }
    }
}
