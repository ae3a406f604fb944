/*
 * Models an error response read with Json.NET: a top-level id plus an error object that carries an
 * HTTP status code, a message and a list of detailed entries. Each entry has domain, reason,
 * message and location data. The JsonProperty attributes bind the lowercase JSON keys to the
 * properties, so the keys must match the payload exactly while the property names do not matter.
 * The Reason constants are reason strings kept beside the model so callers can compare against
 * them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;

namespace 꼻
{
    public class DadosErroOnvio
    {

        private string id;

        [JsonProperty("id")]
        public string 꼘꾀
        {
            get { return id; }
            set { id = value; }
        }

        private DadosErroOnvio.Error error;

        [JsonProperty("error")]
        public DadosErroOnvio.Error 꼘꽺
        {
            get { return error; }
            set { error = value; }
        }

        /// <summary>
        /// Holds reason strings as compile-time constants. The class is static, so it only groups
        /// these values and is never instantiated.
        /// </summary>
        public static class Reason
        {
            public const string 꼱꾔 = "ClientNotFound";
            public const string 꼱꽢 = "EmployeeNotFound";
            public const string 꼱꾋 = "DuplicateRecordFoundByCustomKey";
        }
        /// <summary>
        /// The nested object under the response's error key. A payload without that key leaves the
        /// outer property null.
        /// </summary>
        public class Error
        {
            private string id;
            private string integrationId;
            private string deletePath;
            /// <summary>
            /// An int, so a payload with no httpStatusCode key leaves it at 0 rather than null.
            /// </summary>
            private int httpStatusCode;
            private string message;
            /// <summary>
            /// Stays null when the payload has no errors key, so code that iterates it must check
            /// for null first.
            /// </summary>
            private List<DadosErroOnvio.Errors> errors;

            [JsonProperty("id")]
            public string 꾍꾂
            {
                get { return id; }
                set { id = value; }
            }

            [JsonProperty("integrationId")]
            public string 꾍꽖
            {
                get { return integrationId; }
                set { integrationId = value; }
            }

            [JsonProperty("deletePath")]
            public string 꾍꾔
            {
                get { return deletePath; }
                set { deletePath = value; }
            }

            [JsonProperty("httpStatusCode")]
            public int 꾍꽢
            {
                get { return httpStatusCode; }
                set { httpStatusCode = value; }
            }

            [JsonProperty("message")]
            public string 꾍꾋
            {
                get { return message; }
                set { message = value; }
            }

            [JsonProperty("errors")]
            public List<DadosErroOnvio.Errors> 꾍꽐
            {
                get { return errors; }
                set { errors = value; }
            }
        }

        /// <summary>
        /// One detailed entry, deserialized once for each element of the errors array.
        /// </summary>
        public class Errors
        {
            private string domain;
            private string reason;
            private string message;
            private string locationType;
            private string location;

            [JsonProperty("domain")]
            public string 꾍꼾
            {
                get { return domain; }
                set { domain = value; }
            }

            [JsonProperty("reason")]
            public string 꾍꼩
            {
                get { return reason; }
                set { reason = value; }
            }

            [JsonProperty("message")]
            public string 꾍꼘
            {
                get { return message; }
                set { message = value; }
            }

            [JsonProperty("locationType")]
            public string 꾍꼣
            {
                get { return locationType; }
                set { locationType = value; }
            }

            [JsonProperty("location")]
            public string 꾍꼮
            {
                get { return location; }
                set { location = value; }
            }
        }
    }
}
