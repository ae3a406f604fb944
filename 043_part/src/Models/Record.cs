using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// A record and its items as RecordQueryService loads them: the header's title, description
    /// and code, and one item per row of its query. Written from its caller.
    /// </summary>
    public class Record
    {
        public string Title { get; set; }

        public string Description { get; set; }

        public string Code { get; set; }

        public List<RecordItem> Items { get; set; }
    }
}
