using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (IntegrationKeyPI.cs): one item of the PI integration key list that
    /// is sent on, the record's code (꼘꽑) and its key (꼘꽛). Their JSON names are not known: they
    /// are hidden like the project's other strings, so setting one fails there.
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

        private static readonly string[] hc = new string[2];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꼻꽷).Assembly.GetManifestResourceStream("꼻.꼻꽷") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꽷: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꽷: a codificação do recurso não é conhecida.");
        }
    }
}
