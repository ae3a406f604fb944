namespace Comum
{
    /// <summary>
    /// A document DocumentoDAO saves by its natural key (company, key, date, type). Written from its
    /// caller; the detail is optional.
    /// </summary>
    public class Documento
    {
        public string Chave { get; set; }

        public int Tipo { get; set; }

        public decimal Valor { get; set; }

        public string Descricao { get; set; }

        public string Origem { get; set; }

        public string Observacao { get; set; }

        public DetalheDocumento Detalhe { get; set; }
    }
}
