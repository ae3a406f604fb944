using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (RotinaIntegracaoCte): one item of a CTe event, seven texts set from
    /// a row (꽀..꽷, in that order) and sent in the event's JSON. Their JSON names are not known:
    /// they are not in the project, so setting one fails there.
    /// </summary>
    public class ItemEventoCte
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

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽷.ItemEventoCte: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
