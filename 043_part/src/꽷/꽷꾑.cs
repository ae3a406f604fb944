/*
 * Provides a JSON-mapped data class, 꽷꾑, with eight properties serialized under the names in their
 * JsonProperty attributes. It also provides a static lookup, 꽷꼾, that maps a key to one of seven
 * fixed strings after upper-casing it.
 */
using System.ComponentModel;
using Newtonsoft.Json;

namespace 꽷
{
    /// <summary>
    /// The JsonProperty names, not the Hangul property names, are what appear in serialized or
    /// parsed JSON. Each property is a plain wrapper over its backing field.
    /// </summary>
    public class 꽷꾑
    {
        // Campos principales
        [DefaultValue("")]
        [JsonProperty("apiVersion")] public string 꽾꾗
        {
            get { return apiVersion; }
            set { apiVersion = value; }
        }

        private string apiVersion;

        [DefaultValue("")]
        [JsonProperty("changed")]
        public string 꽾꽯
        {
            get { return changed; }
            set { changed = value; }
        }

        private string changed;

        [DefaultValue("")]
        [JsonProperty("clientId")]
        public string 꽾꽻
        {
            get { return clientId; }
            set { clientId = value; }
        }

        private string clientId;

        [DefaultValue("")]
        [JsonProperty("created")]
        public string 꽾꽥
        {
            get { return created; }
            set { created = value; }
        }

        private string created;

        [DefaultValue("false")]
        [JsonProperty("enabled")]
        public bool 꽾꽸
        {
            get { return enabled; }
            set { enabled = value; }
        }

        private bool enabled;

        [DefaultValue("")]
        [JsonProperty("id")]
        public string 꽾꼚
        {
            get { return id; }
            set { id = value; }
        }

        private string id;

        [DefaultValue("")]
        [JsonProperty("integrationKey")]
        public string 꽾꽹
        {
            get { return integrationKey; }
            set { integrationKey = value; }
        }

        private string integrationKey;

        [DefaultValue("")]
        [JsonProperty("type")]
        public string 꽾꽜
        {
            get { return type; }
            set { type = value; }
        }

        private string type;
    }

    public static class 꽷꼾
    {
        /// <summary>
        /// Upper-cases the key with the current culture and checks the seven pairs in order,
        /// returning the first match. An unmatched key returns an empty string, and a null key
        /// throws.
        /// </summary>
        public static string 꽀(string chave)
        {
            string chaveMaiuscula = chave.ToUpper();
            if (chaveMaiuscula == a.gv.꼘꽑())
                return a.gv.꼘꾎();
            if (chaveMaiuscula == a.gv.꼘꽂())
                return a.gv.꼘꾌();
            if (chaveMaiuscula == a.gv.꼘꾄())
                return a.gv.꼘꼤();
            if (chaveMaiuscula == a.gv.꼘꼬())
                return a.gv.꼘꽙();
            if (chaveMaiuscula == a.gv.꼘꽭())
                return a.gv.꼘꾀();
            if (chaveMaiuscula == a.gv.꼘꾖())
                return a.gv.꼘꽺();
            if (chaveMaiuscula == a.gv.꼘꽱())
                return a.gv.꼘꼞();
            return string.Empty;
        }
    }
}
