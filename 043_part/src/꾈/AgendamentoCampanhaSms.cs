using System.Collections.Generic;

namespace 꾈
{
    /// <summary>
    /// One record of the SMS campaign data (a schedule) that CampanhaSms reads from the
    /// database and hands to 꼻.ClienteCampanhaSms to send; its members are the ones CampanhaSms fills.
    /// </summary>
    public class AgendamentoCampanhaSms
    {
        public 꾈꾂 꽸꾖 { get; set; }
        public string 꽸꾄 { get; set; }
        public int 꽸꼬 { get; set; }
        public int 꽸꽭 { get; set; }
        public int 꽸꽱 { get; set; }
        public List<꾈꽖> 꽸꾎 { get; set; }
        public 꾈꾔 꽸꾌 { get; set; }
    }
}
