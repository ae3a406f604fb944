using System.Collections.Generic;

namespace DorleVex
{
    /// <summary>
    /// The settings of a batch (Lote.Configuracoes): the documents whose receiver is the company of
    /// the event rather than the batch's emitter (UtilConversao.DocumentosAutorizados). Written from
    /// its callers.
    /// </summary>
    public class ConfiguracoesLote
    {
        public List<int> DocumentosAutorizados { get; set; } = new List<int>();
    }
}
