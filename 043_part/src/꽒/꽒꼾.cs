// Written from its reader (꽒꾂, the certificate sender): only the members it reads, typed as it
// reads them; their wire names are not in the checkout.
namespace 꽒
{
    /// <summary>
    /// The status answer of a certificate submission (꽻꽗 is its status) read from a body; null when
    /// the body is empty or not this JSON.
    /// </summary>
    public class 꽒꼾
    {
        public string 꽻꽗 { get; set; }

        public static 꽒꼾 꽀(string corpo)
        {
            try
            {
                return string.IsNullOrWhiteSpace(corpo) ? null : Newtonsoft.Json.JsonConvert.DeserializeObject<꽒꼾>(corpo);
            }
            catch (Newtonsoft.Json.JsonException)
            {
                return null;
            }
        }
    }
}
