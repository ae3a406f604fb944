namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼯
    {
        public bool 꽹꾈 { get; set; }
    }
}
