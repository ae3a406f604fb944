namespace DorleVex
{
    /// <summary>
    /// The receiver a note's XML is sent to (UtilConversao.DadosEnvio): its code and UF. Written from
    /// its callers.
    /// </summary>
    public class DadosParaEnvio
    {
        public int Codigo { get; set; }
        public string Uf { get; set; }
    }
}
