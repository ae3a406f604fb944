namespace Mensageria
{
    /// <summary>
    /// One INVOICE_PRCS row as QueueMsgHelper reads it. Written from its caller: numbers as long,
    /// the rest (creation date included) as text.
    /// </summary>
    public class InvoicePrcsModel
    {
        public long Id { get; set; }

        public string Descricao { get; set; }

        public string Status { get; set; }

        public long IdProcessamento { get; set; }

        public string CaminhoArquivo { get; set; }

        public long Sequencial { get; set; }

        public string NomeArquivo { get; set; }

        public long IdUsuario { get; set; }

        public long Quantidade { get; set; }

        public string DataCriacao { get; set; }

        public string Observacao { get; set; }
    }
}
