namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼷
    {
        public bool 꽹꽄 { get; set; }
        public bool 꽹꼵 { get; set; }
    }
}
