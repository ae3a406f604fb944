/*
 * Carries the same address strings as Address, minus HasNumber and Type, plus IbgeCode. Each
 * string serializes under its JsonProperty key and is treated as a default, and so skippable, when
 * it equals "".
 */
using Newtonsoft.Json;

namespace Models
{
    public class AddressInfo
    {
        private string zipCode;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("zipCode")]
        public string ZipCode { get => zipCode; set => zipCode = value; }

        private string street;

        /// <summary>
        /// As in Address, Street uses the JSON key "address". JSON produced from either class
        /// therefore puts the street text under the same name.
        /// </summary>
        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("address")]
        public string Street { get => street; set => street = value; }

        private string number;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("number")]
        public string Number { get => number; set => number = value; }

        private string additional;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("additional")]
        public string Additional { get => additional; set => additional = value; }

        private string neighborhood;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("neighborhood")]
        public string Neighborhood { get => neighborhood; set => neighborhood = value; }

        private string uf;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("uf")]
        public string Uf { get => uf; set => uf = value; }

        private string city;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("city")]
        public string City { get => city; set => city = value; }

        private string country;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("country")]
        public string Country { get => country; set => country = value; }

        /// <summary>
        /// IbgeCode is the one field here that Address does not have. Copying values over from an
        /// Address leaves it unset, and it is then omitted from JSON that ignores nulls.
        /// </summary>
        private string ibgeCode;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("ibgeCode")]
        public string IbgeCode { get => ibgeCode; set => ibgeCode = value; }
    }
}
