/*
 * Holds the fields of an action error report as plain strings, serialized with Json.NET under the
 * camelCase names set by each JsonProperty attribute. Every value is kept as text, including the
 * date and time, so formatting and parsing happen outside this class.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace 꼻
{
    public class ErroAcaoModel
    {
        /// <summary>
        /// The backing fields start as null; the explicit default(string) initializers leave that
        /// unchanged.
        /// </summary>
        private string groupCode = default(string);

        private string tableCode = default(string);

        private string actionCode = default(string);

        private string companyCode = default(string);

        private string identifierRegistry = default(string);

        private string error = default(string);

        private string message = default(string);

        private string agentVersion = default(string);

        private string dateTimeError = default(string);

        private string resubmission = default(string);

        /// <summary>
        /// DefaultValue("") only affects Json.NET when DefaultValueHandling is set to something
        /// other than its default, Include. Under Ignore, for example, properties equal to the
        /// empty string are left out, while null values still differ from that default.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("groupCode")]
        public string GroupCode
        {
            get
            {
                return groupCode;
            }
            set
            {
                groupCode = value;
            }
        }

        [DefaultValue("")]
        [JsonProperty("tableCode")]
        public string TableCode
        {
            get
            {
                return tableCode;
            }
            set
            {
                tableCode = value;
            }
        }

        [DefaultValue("")]
        [JsonProperty("actionCode")]
        public string ActionCode
        {
            get
            {
                return actionCode;
            }
            set
            {
                actionCode = value;
            }
        }

        [DefaultValue("")]
        [JsonProperty("companyCode")]
        public string CompanyCode
        {
            get
            {
                return companyCode;
            }
            set
            {
                companyCode = value;
            }
        }

        [DefaultValue("")]
        [JsonProperty("identifierRegistry")]
        public string IdentifierRegistry
        {
            get
            {
                return identifierRegistry;
            }
            set
            {
                identifierRegistry = value;
            }
        }

        [DefaultValue("")]
        [JsonProperty("error")]
        public string Error
        {
            get
            {
                return error;
            }
            set
            {
                error = value;
            }
        }

        [DefaultValue("")]
        [JsonProperty("message")]
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        [DefaultValue("")]
        [JsonProperty("agentVersion")]
        public string AgentVersion
        {
            get
            {
                return agentVersion;
            }
            set
            {
                agentVersion = value;
            }
        }

        /// <summary>
        /// The date and time travel as a string, so no format is enforced here.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("dateTimeError")]
        public string DateTimeError
        {
            get
            {
                return dateTimeError;
            }
            set
            {
                dateTimeError = value;
            }
        }

        /// <summary>
        /// As with every other property, the setter does no validation; any string, including null,
        /// is stored as given.
        /// </summary>
        [DefaultValue("")]
        [JsonProperty("resubmission")]
        public string Resubmission
        {
            get
            {
                return resubmission;
            }
            set
            {
                resubmission = value;
            }
        }
    }
}
