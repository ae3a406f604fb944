using System.Collections.Generic;

namespace 꾈
{
    /// <summary>
    /// One record of the SMS campaign data (a control group) that CampanhaSms reads from the
    /// database and hands to 꼻.ClienteCampanhaSms to send; its members are the ones CampanhaSms fills.
    /// </summary>
    public class ControleCampanhaSms
    {
        public 꾈꽶 꼚꽘 { get; set; }
        public 꾈꽊 꼚꼝 { get; set; }
        public 꾈꽲 꼚꽶 { get; set; }
        public 꾈꾇 꼚꽊 { get; set; }
        public 꾈꽴 꼚꽲 { get; set; }
        public string 꼚꼳 { get; set; }
        public int 꼚꼙 { get; set; }
        public int 꼚꽡 { get; set; }
        public int 꼚꽽 { get; set; }
        public List<꾈꾕> 꼚꾇 { get; set; }
        public List<꾈꽬> 꼚꽴 { get; set; }
    }
}
