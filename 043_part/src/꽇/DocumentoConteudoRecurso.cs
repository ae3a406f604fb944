/*
 * Envelope that adds a content JSON property holding a 꼨.꼨꽍 value to DocumentoBase.
 */
using Newtonsoft.Json;
using Recurso = 꼨.꼨꽍;

namespace 꽇
{
    public class DocumentoConteudoRecurso : DocumentoBase
    {
        [JsonProperty("content")]
        public Recurso Conteudo { get => conteudo; set => conteudo = value; }

        private Recurso conteudo;
    }
}
