/*
 * JSON model of one employee: its Guid id and the products listed for it.
 */
using Newtonsoft.Json;
using System;

namespace TorreTro_cSharp
{
    public class EmployeePayload
    {
        [JsonProperty("employeeId")]
        public Guid EmployeeId { get; set; }
        [JsonProperty("products")]
        public ProductPayload[] Products { get; set; }
    }
}
