using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (RotinaIntegracaoCte): one item of a CTe event, seven texts set from
    /// a row (꽀..꽷, in that order) and sent in the event's JSON. Their JSON names are not known:
    /// they are hidden like the project's other strings, so setting one fails there.
    /// </summary>
    public class 꽷꽷
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Campos { get; set; } = new Dictionary<string, JToken>();

        public void 꽀(string valor) => this.Campos[Texto(0)] = valor;

        public void 꽫(string valor) => this.Campos[Texto(1)] = valor;

        public void 꼻(string valor) => this.Campos[Texto(2)] = valor;

        public void 꼨(string valor) => this.Campos[Texto(3)] = valor;

        public void 꽒(string valor) => this.Campos[Texto(4)] = valor;

        public void 꾈(string valor) => this.Campos[Texto(5)] = valor;

        public void 꽷(string valor) => this.Campos[Texto(6)] = valor;

        private static readonly string[] hc = new string[7];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꽷꽷).Assembly.GetManifestResourceStream("꽷.꽷꽷") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽷.꽷꽷: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽷.꽷꽷: a codificação do recurso não é conhecida.");
        }
    }
}
