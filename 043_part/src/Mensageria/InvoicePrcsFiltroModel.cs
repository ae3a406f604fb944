namespace Mensageria
{
    /// <summary>
    /// The filter QueueMsgHelper builds its INVOICE_PRCS queries and deletions from. Written from
    /// its caller: the table, the suffix of its column names and aliases, the deletion's condition
    /// and processing condition, an optional filter (appended after AND) and an optional ordering.
    /// </summary>
    public class InvoicePrcsFiltroModel
    {
        public string Tabela { get; set; }

        public string Sufixo { get; set; }

        public string Condicao { get; set; }

        public string CondicaoProcessamento { get; set; }

        public string Filtro { get; set; }

        public string Ordenacao { get; set; }
    }
}
