/*
 * Has the PaymentFields shape plus a fine, using the same Discount and Interest keys, so JSON
 * written for PaymentFields deserializes here with Fine left at 0.
 */
using Newtonsoft.Json;

namespace IntegracaoVendas
{
  public class PaymentFieldsWithFine
  {
    [JsonProperty("Discount")]
    public double Discount
    {
      get { return discount; }
      set { discount = value; }
    }
    private double discount;

    [JsonProperty("Interest")]
    public double Interest
    {
      get { return interest; }
      set { interest = value; }
    }
    private double interest;

    [JsonProperty("Fine")]
    public double Fine
    {
      get { return fine; }
      set { fine = value; }
    }
    private double fine;
  }
}
