using System.Collections.Generic;

namespace 꾈
{
    /// <summary>
    /// One record of the SMS campaign data (a user) that CampanhaSms reads from the
    /// database and hands to 꼻.ClienteCampanhaSms to send; its members are the ones CampanhaSms fills.
    /// </summary>
    public class UsuarioCampanhaSms
    {
        public 꾈꽜 꼚꾑 { get; set; }
        public string 꼚꼥 { get; set; }
        public int 꼚꼦 { get; set; }
        public int 꼚꽆 { get; set; }
        public int 꼚꽏 { get; set; }
        public List<꾈꽾> 꼚꼱 { get; set; }
        public 꾈꾍 꼚꾊 { get; set; }
        public 꾈꼳 꼚꽟 { get; set; }
        public List<꾈꼙> 꼚꽌 { get; set; }
        public 꾈꽡 꼚꼫 { get; set; }
        public 꾈꽽 꼚꽤 { get; set; }
        public 꾈꽘 꼚꾂 { get; set; }
    }
}
