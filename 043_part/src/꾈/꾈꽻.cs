using System.Collections.Generic;

namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꽻
    {
        public List<꾈꾗> 꼚꽦 { get; set; }
        public List<꾈꽯> 꼚꽎 { get; set; }
    }
}
