using System.Collections.Generic;

namespace DorleVex.Conversao
{
    /// <summary>
    /// The settings of a conversion run (ProcessamentoLote): the company, the execution mode (0: the
    /// service; otherwise a terminal's manual run, with its terminal and cancel flag), the services
    /// the notes are sent to and consulted at, and the notes selected by hand. Written from its caller.
    /// </summary>
    public class PropriedadesConversao
    {
        public int CodigoEmpresa { get; set; }
        public int ModoExecucao { get; set; }
        public int CodigoTerminal { get; set; }
        public bool Cancelado { get; set; }
        public string ServicoEnvio { get; set; }
        public string ServicoConsulta { get; set; }
        public List<string> NotasSelecionadas { get; set; } = new List<string>();
    }
}
