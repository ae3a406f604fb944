/*
 * Request filter pairing a set of client ids with a status, serialized by Json.NET under the names
 * clientIds and status.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OrchestratorApiData
{
    public class FiltroClientesStatus
    {
        private IEnumerable<string> _clientIds;
        private string _status;

        [JsonProperty("clientIds")]
        public IEnumerable<string> ClientIds
        {
            get { return _clientIds; }
            set { _clientIds = value; }
        }

        [JsonProperty("status")]
        public string Status
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
