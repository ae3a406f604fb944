/*
 * Shapes an outgoing cloud event for Newtonsoft.Json. The id and the company, contact and user
 * attributes are typed as Guid, and the data is a free-form dictionary of named values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace 꼨
{
    public class CloudEvent
    {

        [JsonProperty("id")]
        public Guid 꾗꾖 { get; set; }

        [JsonProperty("source")]
        public String 꾗꾎 { get; set; }

        [JsonProperty("type")]
        public String 꾗꾌 { get; set; }

        /// <summary>
        /// Filled from RegistroUltimaExecucao.MontarParametros by the company handler; each value
        /// serializes by its runtime type.
        /// </summary>
        [JsonProperty("data")]
        public Dictionary<string, object> 꾗꼤 { get; set; }

        [JsonProperty("specversion")]
        public String 꾗꽙 { get; set; }

        [JsonProperty("comtrbluemooncompanyid")]
        public Guid 꾗꾀 { get; set; }

        [JsonProperty("comtrbluemooncontactid")]
        public Guid 꾗꽺 { get; set; }

        [JsonProperty("comtrbluemoonuserid")]
        public Guid 꾗꼞 { get; set; }
    }
}
