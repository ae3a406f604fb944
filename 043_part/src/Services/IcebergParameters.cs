using System;

namespace Services
{
    /// <summary>
    /// The parameters of an Iceberg financial-account notification (its JSON): the client key and
    /// branch, the reference date, the timeline it came from, the contact and note (parameter01)
    /// and the trace context it is processed under.
    /// </summary>
    public class IcebergParameters
    {
        public string chaveCliente { get; set; }

        public string cliFilialcnpj { get; set; }

        public DateTime dataReferencia { get; set; }

        public string timelineOrigem { get; set; }

        public Parameter01 parameter01 { get; set; }

        public Trace trace { get; set; }

        public class Parameter01
        {
            public string cliFilialmatriz { get; set; }

            public string observacao { get; set; }

            public Contato contato { get; set; }
        }

        public class Contato
        {
            public string identificador { get; set; }

            public string responsavel { get; set; }

            public string telefone { get; set; }

            public string telefoneContato { get; set; }
        }

        /// <summary>
        /// The W3C trace context the notification came with, and the span and start time the
        /// receipt recorded for it.
        /// </summary>
        public class Trace
        {
            public string traceparent { get; set; }

            public string newTraceparent { get; set; }

            public DateTime? startTime { get; set; }
        }
    }
}
