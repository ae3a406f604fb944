namespace Models
{
    /// <summary>
    /// The identification of a record item: the same fields as a Person's (type and number of the
    /// identification, name, version) plus its kind. Written from its caller (RecordQueryService).
    /// </summary>
    public class Identification
    {
        public string IdentificationType { get; set; }

        public string IdentificationNumber { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public string Type { get; set; }
    }
}
