/*
 * Holds a payment's discount and interest as doubles mapped to JSON keys; both read as 0 when
 * their key is missing.
 */
using Newtonsoft.Json;

namespace IntegracaoVendas
{
  public class PaymentFields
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
  }
}
