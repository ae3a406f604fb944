using 꼨;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;
using Data = 꼨.꼨꼢;

namespace 꽇
{
    /// <summary>
    /// Envelope whose "content" JSON property carries a 꼨꼢 payload.
    /// </summary>
    public class DocumentoDados : DocumentoBase
    {
        [JsonProperty("content")]
        public Data Conteudo { get => conteudo; set => conteudo = value; }

        private Data conteudo;
    }
}
