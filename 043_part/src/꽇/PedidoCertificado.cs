// Written from its reader (EnvioCertificadoDigital, the certificate sender): only the members it reads, typed as it
// reads them; their wire names are not in the checkout.
namespace 꽇
{
    /// <summary>
    /// A certificate order: the complementary data of its document plus the certificate id.
    /// </summary>
    public class PedidoCertificado : 꽒.DadosComplementaresCertificado
    {
        public string 꾍꾆 { get; set; }
    }
}
