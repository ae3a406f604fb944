/*
 * JSON shape of a payment operation: a numeric type and details under lowercase keys.
 */
namespace atendimento.Integracoes
{
    public interface IPaymentOperation
    {
        /// <summary>
        /// A Type of 0 equals long's default, so DefaultValueHandling.Ignore leaves the type key
        /// out of the output.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        long Type { get; set; }

        [Newtonsoft.Json.JsonProperty("details", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        PaymentOperationDetails Details { get; set; }
    }
}
