namespace IngestaoS1200
{
    /// <summary>The worker of an event: code, document type and document (CPF), name and registration.</summary>
    internal class Trabalhador
    {
        public string Codigo { get; set; }

        public string TipoDocumento { get; set; }

        public string Documento { get; set; }

        public string Nome { get; set; }

        public string Matricula { get; set; }
    }
}
