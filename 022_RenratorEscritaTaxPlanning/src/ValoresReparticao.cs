namespace Renrator.Escrita.Tax.Planning
{
    /// <summary>
    /// Individual tax amounts, each defaulting to 0; nothing here keeps their sum equal to the
    /// total to be paid.
    /// </summary>
    public class ValoresReparticao
    {
        public decimal IRPJ { get; set; }         // Valor do IRPJ
        public decimal CSLL { get; set; }         // Valor da CSLL
        public decimal PIS { get; set; }          // Valor do PIS
        public decimal COFINS { get; set; }       // Valor do COFINS
        public decimal INSS { get; set; }         // Valor do INSS
        public decimal IPI { get; set; }          // Valor do IPI
        public decimal ICMS { get; set; }         // Valor do ICMS
        public decimal ISS { get; set; }          // Valor do ISS
        public decimal IBS { get; set; }          // Valor do IBS
        public decimal CBS { get; set; }          // Valor do CBS
    }
}
