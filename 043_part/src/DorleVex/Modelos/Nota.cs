using System.Collections.Generic;

namespace DorleVex
{
    /// <summary>
    /// A note of a batch being converted (ProcessamentoLote): its lot and sequence, document and
    /// document type, the action it is at, its events, data and linked documents, the return code
    /// it already has (201 and 101 are handled without the remote service), whether its events are
    /// to be transferred, its contingency and conversion modes, and whether its lot's conversion is
    /// predefined. Written from its caller.
    /// </summary>
    public class Nota
    {
        public int ID { get; set; }
        public int SequenciaNota { get; set; }
        public int Documento { get; set; }
        public int IdDocumento { get; set; }
        public int Acao { get; set; }
        public List<DadosEvento> Eventos { get; set; } = new List<DadosEvento>();
        public DadosNota DadosNota { get; set; }
        public List<int> NotasVinculadas { get; set; } = new List<int>();
        public Lote Lote { get; set; }
        public int TipoDocumento { get; set; }
        public int CodigoRetornoPrevio { get; set; }
        public bool EventosATransferir { get; set; }
        public int ModoConversaoContigencia { get; set; }
        public int TipoConversao { get; set; }
        public bool ConversaoPredefinida { get; set; }
    }
}
