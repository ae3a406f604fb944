using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace 꾈
{
    /// <summary>
    /// One sales event of the events API page, kept as it came (every field of its JSON), so the
    /// repository (RepositorioEventosVendas) can store it and read its identifier to confirm it.
    /// </summary>
    public class EventoVenda
    {
        [JsonExtensionData]
        public IDictionary<string, JToken> Dados { get; set; } = new Dictionary<string, JToken>();
    }
}
