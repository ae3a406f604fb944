/*
 * Maps the JSON fields of an assessment payload onto eight string properties. Ids, the reference
 * date and the message id all stay unparsed text.
 */
using System;
using Newtonsoft.Json;

namespace 꼨
{
    public class AssessmentPayload
    {
        [JsonProperty("companyId")]
        public String 꽯꽒 { get; set; }

        [JsonProperty("pendingAssessmentId")]
        public String 꽯꾈 { get; set; }

        [JsonProperty("identificationNumber")]
        public String 꽯꽷 { get; set; }

        [JsonProperty("assessmentType")]
        public String 꽯꽇 { get; set; }

        /// <summary>
        /// Kept as a string, so no date format is checked when the payload is read.
        /// </summary>
        [JsonProperty("referenceDate")]
        public String 꽯꽋 { get; set; }

        [JsonProperty("origin")]
        public String 꽯꽰 { get; set; }

        [JsonProperty("requestTicket")]
        public String 꽯꾅 { get; set; }

        [JsonProperty("messageId")]
        public String 꽯꼲 { get; set; }
    }
}
