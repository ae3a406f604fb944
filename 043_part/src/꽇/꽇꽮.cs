/*
 * Outgoing WebSocket message models built on a shared base type. One carries a fixed action and a
 * URI given by the caller. Another carries a fixed action, controller and method plus a free
 * string body. The ping carries only a fixed action. The fixed values come from configured strings
 * on every read, and their setters discard input, so deserializing never changes them.
 */
namespace 꽇
{
    public class 꽇꽮 : 꼨.꼨꽒
    {
        #region Atributos

        private string destino;

        #endregion // Atributos

        #region Parâmetros

        [Newtonsoft.Json.JsonPropertyAttribute("action")]
        public string 꾍꼯
        {
            get { return a.gv.꽽꽇() ; }
            // The empty setter discards any value read from JSON.
            set { }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("uri")]
        public string 꾍꼿
        {
            get { return destino; }
            set { destino = value; }
        }

        #endregion

        public 꽇꽮(string uri)
        {
            // Stored as given; a null URI is still written as "uri": null, since this property
            // sets no NullValueHandling.
            꾍꼿 = uri; 
        }

    }

    public class 꽇꽣 : 꼨.꼨꽒
    {
        #region Atributos

        private string corpo;

        #endregion // Atributos        

        #region Parâmetros

        /// <summary>
        /// Ação do Websocket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("action")]
        public string 꾍꽔
        {
            get { return a.gv.꽽꽇(); }
            set { }
        }

        /// <summary>
        /// Controller da URI de destino da requisição.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("controller")]
        public string 꾍꽉
        {
            // Fixed controller name taken from configuration, not chosen by the caller.
            get { return a.gv.꽽꽰(); }
            set { }
        }

        /// <summary>
        /// Método da requisição a ser enviada.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("method")]
        public string 꾍꼷
        {
            get { return a.gv.꾍꼡() ; }
            set { }
        }

        /// <summary>
        /// Body da requisição.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("body")]
        public string 꾍꼼
        {
            // A plain string, so a caller must serialize any object itself before assigning it
            // here.
            get { return corpo; }
            set { corpo = value; }
        }

        #endregion        
    }

    /// <summary>
    /// Serializes with only an action key of its own, plus any members the base type adds.
    /// </summary>
    public class MensagemPing : 꼨.꼨꽒
    {
        #region Parâmetros

        /// <summary>
        /// Ação do Websocket.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("action")]
        public string 꾍꽚
        {
            get { return a.gv.꼻꽮() ; }
            set { }
        }


        #endregion        

    }
}
