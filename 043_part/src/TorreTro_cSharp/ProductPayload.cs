/*
 * JSON model of one product entry. Absent recharge or discount values deserialize as null rather
 * than zero.
 */
using Newtonsoft.Json;

namespace TorreTro_cSharp
{
    public class ProductPayload
    {
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("rechargeValue")]
        public decimal? RechargeValue { get; set; }
        [JsonProperty("discountValue")]
        public decimal? DiscountValue { get; set; }
    }
}
