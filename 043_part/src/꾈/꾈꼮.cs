using System.Collections.Generic;

namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼮
    {
        public List<꾈꼾> 꼚꽍 { get; set; }
        public List<꾈꼩> 꼚꼴 { get; set; }
        public List<꾈꼘> 꼚꽗 { get; set; }
    }
}
