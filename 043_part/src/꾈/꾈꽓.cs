namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽓
    {
        public bool 꽹꽍 { get; set; }
        public bool 꽹꼴 { get; set; }
        public bool 꽹꽗 { get; set; }
    }
}
