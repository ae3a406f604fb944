namespace TorreTro
{
    /// <summary>An Iceberg financial-account notification (its JSON): its timeline and parameters.</summary>
    public class ContaFinanceiraIcebergMessage
    {
        public string timelineId { get; set; }

        public Services.IcebergParameters parameters { get; set; }
    }
}
