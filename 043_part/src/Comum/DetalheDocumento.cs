using System;

namespace Comum
{
    /// <summary>
    /// The detail row DocumentoDAO.InserirDetalhe adds to a document. Written from its caller: the
    /// description, value, date and note may be missing (stored as NULL); type, state and source are
    /// always set.
    /// </summary>
    public class DetalheDocumento
    {
        public int Tipo { get; set; }

        public string Descricao { get; set; }

        public decimal? Valor { get; set; }

        public DateTime? Data { get; set; }

        public string Observacao { get; set; }

        public int Situacao { get; set; }

        public int Origem { get; set; }
    }
}
