namespace IngestaoS1200
{
    using Atendimento;

    /// <summary>
    /// One event as sent to the ingestion API (S1200PayloadBuilder.MontarEvento): order number,
    /// type, send date, the message (company code and system version), the TSVE group, the worker,
    /// and, except for deletions, the header and the activation.
    /// </summary>
    internal class Evento
    {
        public string Numero_Ordem { get; set; }

        public string TipoEvento { get; set; }

        public string Data_Envio { get; set; }

        public Mensagem Mensagem { get; set; }

        public Identificador_TSVE Grupo_Funcionario_TSVE { get; set; }

        public Trabalhador Trabalhador { get; set; }

        public Cabecalho Cabecalho { get; set; }

        public EventoAtivado EventoAtivado { get; set; }
    }
}
