/*
 * Message shape whose Newtonsoft.Json attributes declare the English JSON keys Type, MessageType,
 * MessageId and ContentMessage for its Portuguese-named properties.
 */
using Newtonsoft.Json;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IGenericRegistryMessage
    {
        [JsonProperty("Type")]
        string Tipo { get; set; }
        [JsonProperty("MessageType")]
        string TipoMensagem { get; set; }
        [JsonProperty("MessageId")]
        string IdMensagem { get; set; }
        [JsonProperty("ContentMessage")]
        ConteudoRegistro Conteudo { get; set; }
    }
}
