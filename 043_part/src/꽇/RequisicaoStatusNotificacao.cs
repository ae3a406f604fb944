/*
 * Outgoing WebSocket request that reports a notification's read status. Action, URI and method are
 * fixed configured strings. The body is the status object serialized to a JSON string when the
 * request is built.
 */
namespace 꽇
{
    public class RequisicaoStatusNotificacao : 꼨.꼨꽒
    {
        #region Atributos

        private string corpo;

        #endregion // Atributos

        #region Parâmetros

        /// <summary>
        /// Ação do Websocket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("action")]
        public string 꾍꼜
        {
            // The empty setter drops any value read from JSON, so the action is always the
            // configured one.
            get { return a.gv.꽽꽇(); }
            set { }
        }

        /// <summary>
        /// URI de destino da requisição.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("uri")]
        public string 꾍꽠
        {
            // Has no setter, but Json.NET still writes get-only properties when serializing.
            get { return  a.gv.꽽꽋() ; }
        }

        /// <summary>
        /// Método da requisição a ser enviada.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("method")]
        public string 꾍꼽
        {
            get { return a.gv.꾍꼡(); }
        }

        /// <summary>
        /// Body da requisição.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("body")]
        public string 꾍꼡
        {
            get { return corpo; }
            set { corpo = value; }
        }

        /// <summary>
        /// Excluded from the output; the status is sent only as the JSON string in the body.
        /// </summary>
        [Newtonsoft.Json.JsonIgnoreAttribute]
        public 꼨.StatusLeituraNotificacao 꽌꽗 = new 꼨.StatusLeituraNotificacao();

        #endregion // Parâmetros 

        public RequisicaoStatusNotificacao(꼨.StatusLeituraNotificacao statusNotificacao)
        {
            꽌꽗 = statusNotificacao;
            this.SerializarCorpo();
        }

        private void SerializarCorpo()
        {
            // corpo starts null and concatenation treats null as empty, so after one call the body
            // holds exactly the serialized status.
            꾍꼡 += Newtonsoft.Json.JsonConvert.SerializeObject(꽌꽗);
        }
    }
}
