namespace 꾈
{
    /// <summary>
    /// One record of the SMS campaign data (a configuration) that CampanhaSms reads from the
    /// database and hands to 꼻.ClienteCampanhaSms to send; its members are the ones CampanhaSms fills.
    /// </summary>
    public class ConfiguracaoCampanhaSms
    {
        public 꾈꼶 꼚꽉 { get; set; }
        public 꾈꼟 꼚꼷 { get; set; }
        public 꾈꾒 꼚꼼 { get; set; }
        public 꾈꽞 꼚꽚 { get; set; }
        public 꾈꼧 꼚꼪 { get; set; }
        public 꾈꽝 꼚꽓 { get; set; }
        public 꾈꼜 꼚꽨 { get; set; }
        public 꾈꽠 꼚꽅 { get; set; }
        public 꾈꼽 꼚꽧 { get; set; }
        public 꾈꼡 꼚꾁 { get; set; }
        public 꾈꼯 꼚꼭 { get; set; }
        public 꾈꼿 꼚꼛 { get; set; }
        public 꾈꽔 꼚꼸 { get; set; }
        public 꾈꽉 꼚꾆 { get; set; }
        public 꾈꼷 꼚꽁 { get; set; }
        public 꾈꼼 꼚꽳 { get; set; }
        public 꾈꽚 꼚꽛 { get; set; }
        public 꾈꼪 꼚꽑 { get; set; }
        public 꾈꽓 꼚꽂 { get; set; }
        public string 꼚꼡 { get; set; }
        public int 꼚꼯 { get; set; }
        public int 꼚꼿 { get; set; }
        public int 꼚꽔 { get; set; }
    }
}
