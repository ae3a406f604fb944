using Newtonsoft.Json;

namespace 꽒
{
    /// <summary>
    /// Define uma mensagem
    /// </summary>
    public class MensagemConfirmacao
    {
        /// <summary>
        /// Repositório
        /// </summary>
        private ConteudoConfirmacao conteudo =  new ConteudoConfirmacao();

        /// <summary>
        /// Tipo de mensagem
        /// </summary>
        [JsonProperty("type")]
        public string Tipo
        {
            // Read-only, with no setter. The type comes from a.gv.꽤꽧() when the object is built
            // and cannot be changed afterwards.
            get
            {
                return this.tipo;
            }
        }

        /// <summary>
        /// Tipo de mensagem
        /// </summary>
        private readonly string tipo = a.gv.꽤꽧();

        /// <summary>
        /// Conteúdo da mensagem
        /// </summary>
        [JsonProperty("content")]
        public ConteudoConfirmacao Conteudo
        {
            get
            {
                return this.conteudo;
            }
            set
            {
                this.conteudo = value;
            }
        }

        /// <summary>
        /// Constrói a mensagem.
        /// </summary>
        /// <param name="idMensagem">Conteúdo</param>
        public MensagemConfirmacao(string idMensagem)
        {
            // The content object already exists from the field initializer, so the id can be
            // assigned here directly. A null id is stored as is and written as "messageId": null.
            this.Conteudo.IdMensagem = idMensagem;
        }
    }
}
