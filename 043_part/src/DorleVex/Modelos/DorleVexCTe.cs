namespace DorleVex
{
    /// <summary>
    /// The company an event's XML names (ProcessamentoLote.ObterEmpresa, documents 3000 and 3500):
    /// its establishment row, CNPJ, software and document code. Written from its caller.
    /// </summary>
    public class DorleVexCTe
    {
        public int ID { get; set; }
        public int SequenciaNota { get; set; }
        public int Documento { get; set; }
        public string Identificador { get; set; }
        public string Chave { get; set; }
        public int Software { get; set; }
        public string Cnpj { get; set; }
        public int CodigoDocumento { get; set; }
    }
}
