using Newtonsoft.Json;

namespace 꽒
{
    /// <summary>
    /// Corpo da mensagem do conteúdo.
    /// </summary>
    public class ConteudoConfirmacao
    {
        /// <summary>
        /// Identificador da mensagem.
        /// </summary>
        private string idMensagem;

        /// <summary>
        /// Identificador da mensagem.
        /// </summary>
        [JsonProperty("messageId")]
        public string IdMensagem
        {
            // No null handling is set on the attribute, so an unset id is written as "messageId":
            // null.
            get
            {
                return this.idMensagem;
            }
            set
            {
                this.idMensagem = value;
            }
        }
    }
}
