namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽉
    {
        public bool 꽹꽿 { get; set; }
        public bool 꽹꾉 { get; set; }
    }
}
