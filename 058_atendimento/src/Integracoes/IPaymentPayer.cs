/*
 * JSON shape of a payment payer: a type and details, each omitted when null or default.
 */
namespace atendimento.Integracoes
{
    public interface IPaymentPayer
    {
        /// <summary>
        /// A Type of 0, the enum default that no PaymentPayerType member names, is left out of the
        /// JSON.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        atendimento.Transmissao.Enums.PaymentPayerType Type { get; set; }

        [Newtonsoft.Json.JsonProperty("details", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        atendimento.Pagamentos.PaymentPayerDetails Details { get; set; }
    }
}
