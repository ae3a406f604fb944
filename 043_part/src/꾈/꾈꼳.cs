namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼳
    {
        public int 꼚꽻 { get; set; }
        public string 꼚꽥 { get; set; }
    }
}
