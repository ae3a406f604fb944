/*
 * Groups a sale's payment fields with its export data as one nested JSON object. Each property is
 * bound to the prefixed key in its attribute, not to its C# name.
 */
using Newtonsoft.Json;
using 꽫;

namespace IntegracaoVendas
{
  public class CountrySpecificData
  {
    [JsonProperty("BRSambaPaymentFields")]
    public PaymentFields PaymentFields
    {
      get { return paymentFields; }
      set { paymentFields = value; }
    }
    private PaymentFields paymentFields;

    [JsonProperty("BRSambaPaymentExportFields")]
    public PaymentExportData PaymentExportFields
    {
      get { return paymentExportFields; }
      set { paymentExportFields = value; }
    }
    private PaymentExportData paymentExportFields;
  }
}
