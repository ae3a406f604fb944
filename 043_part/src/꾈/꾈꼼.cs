namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼼
    {
        public bool 꽹꾐 { get; set; }
        public bool 꽹꽪 { get; set; }
    }
}
