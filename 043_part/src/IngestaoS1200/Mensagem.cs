namespace IngestaoS1200
{
    /// <summary>The message of an event: the company code and the system version (or null).</summary>
    internal class Mensagem
    {
        public string codigo { get; set; }

        public string texto { get; set; }
    }
}
