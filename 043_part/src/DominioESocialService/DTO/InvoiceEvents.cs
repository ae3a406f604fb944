/*
 * Wraps a paged result: the root Data object holds hasMore and package flags and a list of
 * ContasPagarBaixa items.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DominioESocialService.DTO
{
    public class InvoiceEvents
    {
        [JsonProperty("Data")]
        public Data Data { get; set; }
    }
    public class Data
    {
        [JsonProperty("hasMore")]
        public bool HasMore { get; set; }

        [JsonProperty("package")]
        public bool Package { get; set; }

        /// <summary>
        /// Null if the JSON omits items.
        /// </summary>
        [JsonProperty("items")]
        public List<ContasPagarBaixa> Items { get; set; }
    }
}
