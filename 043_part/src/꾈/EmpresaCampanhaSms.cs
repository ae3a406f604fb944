namespace 꾈
{
    /// <summary>
    /// One record of the SMS campaign data (a company) that CampanhaSms reads from the
    /// database and hands to 꼻.ClienteCampanhaSms to send; its members are the ones CampanhaSms fills.
    /// </summary>
    public class EmpresaCampanhaSms
    {
        public string 꽸꽈 { get; set; }
        public string 꽸꾓 { get; set; }
        public int 꼚꽫 { get; set; }
        public int 꼚꽀 { get; set; }
        public 꾈꾋 꼚꼻 { get; set; }
        public 꾈꽐 꼚꼨 { get; set; }
        public 꾈꼮 꼚꽒 { get; set; }
        public 꾈꼣 꼚꾈 { get; set; }
        public 꾈꽻 꼚꽷 { get; set; }
        public 꾈꼚 꼚꽇 { get; set; }
    }
}
