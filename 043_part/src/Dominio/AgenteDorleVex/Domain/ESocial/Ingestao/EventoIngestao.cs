namespace Dominio.AgenteDorleVex.Domain.ESocial.Ingestao
{
    /// <summary>
    /// One pending event of the ingestion: its key in the events table and the JSON that is posted
    /// for it.
    /// </summary>
    internal class EventoIngestao
    {
        public long Identificador { get; set; }

        public string Conteudo { get; set; }
    }
}
