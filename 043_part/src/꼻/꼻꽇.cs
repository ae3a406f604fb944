using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꼻
{
    /// <summary>
    /// Written from its callers (IntegrationKey.cs, IntegrationKeyPI.cs): the integration key the
    /// API answers with, kept whole (every member round-trips when it is serialized again); 꼘꽂 is
    /// its key. The key's JSON name is not known: it is not in the project,
    /// so reading 꼘꽂 fails there.
    /// </summary>
    public class 꼻꽇
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Campos { get; set; } = new Dictionary<string, JToken>();

        [JsonIgnore]
        public string 꼘꽂
        {
            get
            {
                JToken valor;
                return this.Campos.TryGetValue(Texto(0), out valor) ? valor.ToString() : null;
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.꼻꽇: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
