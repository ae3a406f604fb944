/*
 * Holds connection settings that Json.NET reads and writes under the camel-case names in its
 * attributes: a company GUID, socket host and token, proxy settings, and database credentials.
 * Token and the three password fields go through SecureStringConverter, so the JSON carries them
 * as plain strings while the object keeps them as SecureString values.
 */
using Newtonsoft.Json;
using OnvioMessengerCommons.Models.Converters;
using System;
using System.Security;

namespace OnvioMessengerCommons.Models
{
    public class OnvioMessengerConfiguration
    {
        [JsonProperty("companyId")]
        public Guid CompanyId { get; set; }
        [JsonProperty("hostSocket")]
        public string HostSocket { get; set; }
        [JsonProperty("token")]
        [JsonConverter(typeof(SecureStringConverter))]
        public SecureString Token { get; set; }
        [JsonProperty("useProxy")]
        public bool UseProxy { get; set; }
        [JsonProperty("hostProxy")]
        public string HostProxy { get; set; }
        /// <summary>
        /// An int, so a portProxy missing from the JSON leaves this at 0; DBPortDW behaves the same
        /// way.
        /// </summary>
        [JsonProperty("portProxy")]
        public int PortProxy { get; set; }
        [JsonProperty("userProxy")]
        public string UserProxy { get; set; }
        [JsonProperty("passwordProxy")]
        [JsonConverter(typeof(SecureStringConverter))]
        public SecureString PasswordProxy { get; set; }
        /// <summary>
        /// Binds to UrlWebSocket despite the blank line; the URL is derived from HostSocket, so it
        /// is kept out of the JSON.
        /// </summary>
        [JsonIgnore]

        public string UrlWebSocket
        {
            get
            {
                // A null HostSocket interpolates as empty, giving just the scheme prefix.
                return $"wss://{HostSocket}";
            }
        }

        [JsonProperty("datacenter")]
        public bool Datacenter { get; set; }
        [JsonProperty("dbServer")]
        public string DBServer { get; set; }
        [JsonProperty("dbUser")]
        public string DBUser { get; set; }
        [JsonProperty("dbPass")]
        [JsonConverter(typeof(SecureStringConverter))]
        public SecureString DBPass { get; set; }

        [JsonProperty("dbConnectionIdentifier")]
        public string DBConnectionIdentifier { get; set; }

        [JsonProperty("dbNameDW")]
        public string DBNameDW { get; set; }
        [JsonProperty("dbHostDW")]
        public string DBHostDW { get; set; }
        [JsonProperty("dbPortDW")]
        public int DBPortDW { get; set; }
        [JsonProperty("dbUserDW")]
        public string DBUserDW { get; set; }
        [JsonProperty("dbPassDW")]
        [JsonConverter(typeof(SecureStringConverter))]
        public SecureString DBPassDW { get; set; }
    }
}
