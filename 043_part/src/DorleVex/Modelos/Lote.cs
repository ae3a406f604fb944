using System.Collections.Generic;

namespace DorleVex
{
    /// <summary>
    /// A batch of notes to convert (ProcessamentoLote): its id and origin lot, how it is processed
    /// (1: paged), its company, whether its events go to history (1), its settings, the emitter's code
    /// and UF, and the lots linked to it. Written from its caller.
    /// </summary>
    public class Lote
    {
        public int Id { get; set; }
        public int IdLoteOrigem { get; set; }
        public int TipoProcessamento { get; set; }
        public Empresa Empresa { get; set; }
        public int Historico { get; set; }
        public ConfiguracoesLote Configuracoes { get; set; }
        public int Codigo { get; set; }
        public string Uf { get; set; }
        public List<int> LotesVinculados { get; set; } = new List<int>();
    }
}
