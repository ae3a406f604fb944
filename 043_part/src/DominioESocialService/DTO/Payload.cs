/*
 * Maps a message payload: Payload names partner, origin and institution and nests Payload2, which
 * carries date, document, account and branch fields, status, and consent and party ids under
 * snake_case keys.
 */
using Newtonsoft.Json;

namespace DominioESocialService.DTO
{
    public class Payload
    {
        [JsonProperty("partner")]
        public string Partner { get; set; }

        [JsonProperty("origin")]
        public string Origin { get; set; }

        /// <summary>
        /// The C# name differs from the JSON key "payload"; only the attribute links them.
        /// </summary>
        [JsonProperty("payload")]
        public Payload2 Payload2 { get; set; }

        [JsonProperty("institution")]
        public string Institution { get; set; }

    }

    public class Payload2
    {
        /// <summary>
        /// Nullable, so a missing or null date stays null.
        /// </summary>
        [JsonProperty("date")]
        public System.DateTime? Date { get; set; }

        [JsonProperty("document")]
        public string Document { get; set; }

        [JsonProperty("account_id")]
        public string AccountId { get; set; }

        [JsonProperty("branch")]
        public string Branch { get; set; }

        [JsonProperty("account_number")]
        public string AccountNumber { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("consent_id")]
        public string ConsentId { get; set; }

        [JsonProperty("party_id")]
        public string PartyId { get; set; }
    }
}
