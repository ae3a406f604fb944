using System;

namespace 꽀
{
    /// <summary>
    /// A file of the local update service (WUS) to register: its name, company, origin and code,
    /// its texts and the period it covers.
    /// </summary>
    public class ArquivoWus
    {
        public string 꽐꾁;
        public int 꽐꼼;
        public int? 꽐꽑;
        public int? 꽐꽧;
        public string 꽐꽳;
        public string 꽐꽛;
        public DateTime? 꽐꼸;
        public DateTime? 꽐꽁;
        public string 꽐꼛;
        public string 꽐꽚;
        public string 꽐꽂;
        public string 꽐꽨;
        public string 꽐꾆;
        public string 꽐꽅;
        public string 꽐꼭;
    }
}
