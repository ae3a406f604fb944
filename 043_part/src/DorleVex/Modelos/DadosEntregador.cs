namespace DorleVex
{
    /// <summary>
    /// A deliverer of an event (ProcessamentoLote.ObterEntregadores). Written from its caller.
    /// </summary>
    public class DadosEntregador
    {
        public int ID { get; set; }
        public int Sequencia { get; set; }
        public int IdNota { get; set; }
        public string Identificador { get; set; }
        public string Chave { get; set; }
    }
}
