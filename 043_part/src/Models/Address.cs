/*
 * Holds one address as plain string properties. JsonProperty maps each property to a JSON key, and
 * each is marked with a default of "". A serializer told to ignore defaults, as PersonJsonService
 * is, therefore drops any property that is empty.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Models
{
    public class Address
    {
        private string zipCode;

        /// <summary>
        /// When serialized with both DefaultValueHandling.Ignore and NullValueHandling.Ignore, a
        /// value of either null or "" leaves this key out. Under other settings the key is written.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("zipCode")]
        public string ZipCode { get => zipCode; set => zipCode = value; }

        private string street;

        /// <summary>
        /// Street is read and written under the JSON key "address", not "street", so any code that
        /// parses this JSON must use that key.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("address")]
        public string Street { get => street; set => street = value; }

        private string number;

        [DefaultValue("")]
        [JsonProperty("number")]
        public string Number { get => number; set => number = value; }

        /// <summary>
        /// HasNumber is typed as a string like every other field here, so it takes any text and is
        /// omitted when empty like the rest.
        /// </summary>
        private string hasNumber;

        [DefaultValue("")]
        [JsonProperty("hasNumber")]
        public string HasNumber { get => hasNumber; set => hasNumber = value; }

        private string additional;

        [DefaultValue("")]
        [JsonProperty("additional")]
        public string Additional { get => additional; set => additional = value; }

        private string neighborhood;

        [DefaultValue("")]
        [JsonProperty("neighborhood")]
        public string Neighborhood { get => neighborhood; set => neighborhood = value; }

        private string uf;

        [DefaultValue("")]
        [JsonProperty("uf")]
        public string Uf { get => uf; set => uf = value; }

        private string city;

        [DefaultValue("")]
        [JsonProperty("city")]
        public string City { get => city; set => city = value; }

        private string country;

        [DefaultValue("")]
        [JsonProperty("country")]
        public string Country { get => country; set => country = value; }

        private string type;

        [DefaultValue("")]
        [JsonProperty("type")]
        public string Type { get => type; set => type = value; }
    }
}
