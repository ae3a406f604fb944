/*
 * Plain internal container with no logic of its own: two Faixa references, three decimal rates and
 * three flags, all set and read by other code.
 */
namespace Renrator.Escrita.Tax.Planning
{
    internal class ConfiguracaoCalculo
    {
        public Faixa Faixa { get; set; }
        public Faixa FaixaEstadual { get; set; }
        public decimal AliquotaEfetiva { get; set; }
        public decimal AliquotaEfetivaQuintaFaixaRBT12 { get; set; }
        public decimal AliquotaEfetivaEstadual { get; set; }
        public bool ExcedeuSublimiteEstadual { get; set; }
        public bool ExcedeuSublimiteFederal { get; set; }
        public bool ExcedeuSublimiteEstadual20porc { get; set; }
    }
}
