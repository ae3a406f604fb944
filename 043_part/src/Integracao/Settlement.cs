using Newtonsoft.Json;
using System;

namespace Integracao
{
    public class Settlement
    {
        [JsonProperty("reference_id")]
        public Guid ReferenceId { get; set; }

        [JsonProperty("date")]
        public string Date
        {
            get => date;
            set
            {
                if (value != null)
                {
                    // Parses the value, converts to UTC, then formats. A null value leaves the
                    // previous date in place.
                    date = DateTime.Parse(value).ToUniversalTime().ToString(Recursos.Textos.DateFormatOne());
                }
            }
        }

        private string date;
    }
}
