// Written from its reader (EnvioCertificadoDigital, the certificate sender): only the members it reads, typed as it
// reads them; their wire names are not in the checkout.
namespace 꽒
{
    /// <summary>
    /// The status answer of a certificate submission (꽻꽗 is its status) read from a body; null when
    /// the body is empty or not this JSON.
    /// </summary>
    public class RespostaSituacaoCertificado
    {
        public string 꽻꽗 { get; set; }

        public static RespostaSituacaoCertificado 꽀(string corpo)
        {
            try
            {
                return string.IsNullOrWhiteSpace(corpo) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<RespostaSituacaoCertificado>(corpo);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }
    }
}
