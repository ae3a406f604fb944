/*
 * Pairs a type string with a CnaeCode string. Each is serialized under its JsonProperty key and
 * left out when empty under settings that ignore defaults.
 */
using Newtonsoft.Json;
using System;

namespace Models
{
    public class EconomicActivity
    {
        private string type;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("type")]
        public string Type { get => type; set => type = value; }

        private string cnaeCode;

        [System.ComponentModel.DefaultValue("")]
        [JsonProperty("cnaeCode")]
        public string CnaeCode { get => cnaeCode; set => cnaeCode = value; }
    }
}
