namespace IngestaoS1200
{
    using System.Collections.Generic;

    /// <summary>
    /// A batch of events sent to the ingestion API (S1200PayloadBuilder.MontarLote): the client
    /// (the TSVE group of the first event) once, and the events.
    /// </summary>
    internal class Adesao
    {
        public Identificador_TSVE Cliente { get; set; }

        public List<Evento> Eventos { get; set; }
    }
}
