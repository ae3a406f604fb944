/*
 * JSON shape of a payment method: a type enum and details under the keys "type" and "details",
 * each omitted when null or equal to its default.
 */
namespace atendimento.Integracoes
{
    public interface IPaymentMethod
    {
        /// <summary>
        /// With DefaultValueHandling.Ignore, a Type of None (0) is left out of the JSON entirely.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        atendimento.Transmissao.Enums.PaymentMethodType Type { get; set; }

        [Newtonsoft.Json.JsonProperty("details", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        PaymentMethodDetails Details { get; set; }
    }
}
