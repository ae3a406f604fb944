using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (IntegrationKeyPI.cs): one item of the PI integration key list that
    /// is sent on, the record's code (꼘꽑) and its key (꼘꽛). Their JSON names are not known: they
    /// are not in the project, so setting one fails there.
    /// </summary>
    public class 꼻꽷
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Campos { get; set; } = new Dictionary<string, JToken>();

        [JsonIgnore]
        public string 꼘꽑
        {
            get { JToken v; return this.Campos.TryGetValue(Texto(0), out v) ? v.ToString() : null; }
            set { this.Campos[Texto(0)] = value; }
        }

        [JsonIgnore]
        public string 꼘꽛
        {
            get { JToken v; return this.Campos.TryGetValue(Texto(1), out v) ? v.ToString() : null; }
            set { this.Campos[Texto(1)] = value; }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.꼻꽷: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
