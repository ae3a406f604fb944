using Newtonsoft.Json;

namespace 꽒
{
    /// <summary>
    /// Conteúdo da mensagem de assinatura.
    /// </summary>
    public class ConteudoAssinatura
    {
        /// <summary>
        /// Repositório
        /// </summary>
        private string tipoMensagem;

        /// <summary>
        /// Repositório
        /// </summary>
        private string dataUltimoEvento;

        /// <summary>
        /// Tipo de mensagem assinada.
        /// </summary>
        [JsonProperty("messageType")]
        public string TipoMensagem
        {
            // A null value is written as "messageType": null, unlike the date below.
            get
            {
                return this.tipoMensagem;
            }
            set
            {
                this.tipoMensagem = value;
            }
        }

        /// <summary>
        /// Data do último evento recebido.
        /// </summary>
        [JsonProperty("lastEventDate", NullValueHandling = NullValueHandling.Ignore)]
        public string DataUltimoEvento
        {
            // A null value leaves "lastEventDate" out of the JSON entirely, while an empty string
            // is still written.
            get
            {
                return this.dataUltimoEvento;
            }
            set
            {
                this.dataUltimoEvento = value;
            }
        }
    }
}
