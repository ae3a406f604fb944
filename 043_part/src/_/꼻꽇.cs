using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꼻
{
    /// <summary>
    /// Written from its callers (IntegrationKey.cs, IntegrationKeyPI.cs): the integration key the
    /// API answers with, kept whole (every member round-trips when it is serialized again); 꼘꽂 is
    /// its key. The key's JSON name is not known: it is hidden like the project's other strings,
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

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꼻꽇).Assembly.GetManifestResourceStream("꼻.꼻꽇") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꽇: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꽇: a codificação do recurso não é conhecida.");
        }
    }
}
