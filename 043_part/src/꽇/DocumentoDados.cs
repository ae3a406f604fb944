using 꼨;
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;
using Data = 꼨.AccountEventEnvelope;

namespace 꽇
{
    /// <summary>
    /// Envelope whose "content" JSON property carries an AccountEventEnvelope payload.
    /// </summary>
    public class DocumentoDados : DocumentoBase
    {
        [JsonProperty("content")]
        public Data Conteudo { get => conteudo; set => conteudo = value; }

        private Data conteudo;
    }
}
