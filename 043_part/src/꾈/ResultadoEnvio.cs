/*
 * Holds the JSON reply for one submission. It carries an id, a result, a protocol and a fail
 * message, all kept as strings without DefaultValue attributes, so absent keys simply leave the
 * matching property null.
 */
using Newtonsoft.Json;

namespace 꾈
{
    public class ResultadoEnvio
    {
        public ResultadoEnvio()
        {
        }

        private string id;
        [JsonProperty("id")]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Kept as text exactly as received; nothing here interprets the result value or ties it to
        /// FailMessage.
        /// </summary>
        private string result;
        [JsonProperty("result")]
        public string Result
        {
            get
            {
                return result;
            }
            set
            {
                result = value;
            }
        }

        private string protocol;
        [JsonProperty("protocol")]
        public string Protocol
        {
            get
            {
                return protocol;
            }
            set
            {
                protocol = value;
            }
        }

        private string failMessage;
        [JsonProperty("failMessage")]
        public string FailMessage
        {
            get
            {
                return failMessage;
            }
            set
            {
                failMessage = value;
            }
        }
    }
}
