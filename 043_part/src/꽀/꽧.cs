using System.Collections.Generic;

namespace 꽀
{
    /// <summary>A record sent as JSON: the list of its columns and values (read back by the senders).</summary>
    public class 꽧
    {
        public List<꼼> 꼾꼜;
    }
}
