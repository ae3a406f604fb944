/*
 * Plain holder for one value per tax. PercentuaisReparticao uses it both for the final per-tax
 * rates and for the redistributed ISS excess.
 */
namespace Renrator.Escrita.Tax.Planning
{
    class PercentuaisReparticaoValores
    {
        public decimal IRPJ { get; set; }
        public decimal CSLL { get; set; }
        public decimal PIS { get; set; }
        public decimal COFINS { get; set; }
        public decimal INSS { get; set; }
        public decimal IPI { get; set; }
        public decimal ICMS { get; set; }
        public decimal ISS { get; set; }
        public decimal IBS { get; set; }
        public decimal CBS { get; set; }
    }
}
