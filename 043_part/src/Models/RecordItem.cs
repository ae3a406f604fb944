namespace Models
{
    /// <summary>
    /// One item of a Record (a row of its query): who it identifies, its texts, codes and the two
    /// flags. Written from its caller (RecordQueryService.BuildItem).
    /// </summary>
    public class RecordItem
    {
        public Identification Identification { get; set; }

        public string Description { get; set; }

        public string Details { get; set; }

        public string Notes { get; set; }

        public string Reference { get; set; }

        public string Code { get; set; }

        public string Status { get; set; }

        public string Category { get; set; }

        public string Origin { get; set; }

        public string Destination { get; set; }

        public bool FirstFlag { get; set; }

        public bool SecondFlag { get; set; }
    }
}
