using System.Collections.Generic;

namespace 꾈
{
    /// <summary>
    /// A part of the SMS campaign data that CampanhaSms fills and 꼻.ClienteCampanhaSms sends.
    /// </summary>
    public class 꾈꼚
    {
        public List<꾈꽥> 꼚꼹 { get; set; }
        public List<꾈꽸> 꼚꼺 { get; set; }
    }
}
