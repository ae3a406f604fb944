/*
 * Keeps the same JSON shape and keys as CountrySpecificData, but its payment fields also carry a
 * fine, so either class can read the same payload.
 */
using Newtonsoft.Json;
using 꽫;

namespace IntegracaoVendas
{
  public class CountrySpecificDataWithFine
  {
    [JsonProperty("BRSambaPaymentFields")]
    public PaymentFieldsWithFine PaymentFields
    {
      get { return paymentFields; }
      set { paymentFields = value; }
    }
    private PaymentFieldsWithFine paymentFields;

    [JsonProperty("BRSambaPaymentExportFields")]
    public PaymentExportData PaymentExportFields
    {
      get { return paymentExportFields; }
      set { paymentExportFields = value; }
    }
    private PaymentExportData paymentExportFields;
  }
}
