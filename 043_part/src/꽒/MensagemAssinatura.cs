using Newtonsoft.Json;

namespace 꽒
{
    /// <summary>
    /// Define uma mensagem
    /// </summary>
    public class MensagemAssinatura
    {
        /// <summary>
        /// Repositório
        /// </summary>
        private ConteudoAssinatura conteudo = new ConteudoAssinatura();

        /// <summary>
        /// Tipo de mensagem
        /// </summary>
        [JsonProperty("type")]
        public string Tipo
        {
            // Read-only, with no setter. The value is fixed when the field initializer runs, so
            // every subscription message serializes the same "type" and callers can change only
            // the content.
            get
            {
                return this.tipo;
            }
        }

        /// <summary>
        /// tipo de mensagem 
        /// </summary>
        private readonly string tipo = a.gv.꽤꾁();

        /// <summary>
        /// Conteúdo da mensagem
        /// </summary>
        [JsonProperty("content")]
        public ConteudoAssinatura Conteudo
        {
            get
            {
                return this.conteudo;
            }
            // Replacing the content with null serializes "content" as null, because no null
            // handling is set on the attribute.
            set
            {
                this.conteudo = value;
            }
        }
    }
}
