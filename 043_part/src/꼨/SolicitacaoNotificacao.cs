/*
 * JSON models for notification requests, serialized with Newtonsoft.Json. A request holds
 * notification data, a client, a user list and an optional release flag, and each part has its own
 * nested type. Attributes map the properties to JSON keys. Null reference values are left out of
 * the output, while int, bool and DateTime members are always written, since they can never be
 * null. A wrapper type holds a list of requests, which it exposes through a get/set method pair.
 */
namespace 꼨
{
    /// <summary>
    /// Objeto JSON de envio de solicitação de Notificação.
    /// </summary>
    public class SolicitacaoNotificacao
    {
        #region Atributos

        /// <summary>
        /// Starts null, so the "cliente" key is omitted unless a client is assigned.
        /// </summary>
        private ClienteNotificacao cliente;

        private System.Collections.Generic.List<UsuarioNotificacao> usuarios;
        /// <summary>
        /// Nullable so that three states exist: null omits the key, while false and true are
        /// written explicitly.
        /// </summary>
        private System.Nullable<bool> solicitarSenhaLiberacao;
        #endregion // Atributos

        #region "Parâmetros"

        /// <summary>
        /// Backed by a field that is initialized at construction, so the key is written as an
        /// object with default values even when the caller never sets it.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("notificacao", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public DadosNotificacao 꼮꼾
        {
            get { return notificacao; }
            set { notificacao = value; }
        }

        /// <summary>
        /// Json.NET sorts properties without an Order ahead of those with one, so "cliente" comes
        /// last, after notificacao, usuarios and solicitarSenhaLiberacao.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("cliente", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, Order = 11)]
        public ClienteNotificacao 꼮꼩
        {
            get { return cliente; }
            set { cliente = value; }
        }

        /// <summary>
        /// A null list omits the key, while an empty list is written as [].
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("usuarios", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.List<UsuarioNotificacao> 꼮꼘
        {
            get { return usuarios; }
            set { usuarios = value; }
        }

        /// <summary>
        /// Define se o atendimento está tentando liberar o acesso ao sistema do cliente.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("solicitarSenhaLiberacao", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Nullable<bool> 꼮꼣
        {
            get { return solicitarSenhaLiberacao; }
            set { solicitarSenhaLiberacao = value; }
        }

        #endregion // Parâmetros
        /// <summary>
        /// Eager initialization keeps 꼮꼾 non-null after construction, until a caller assigns null.
        /// </summary>
        private DadosNotificacao notificacao = new DadosNotificacao();
    }

    /// <summary>
    /// Notification payload. All of its int, bool and DateTime members are value types, so
    /// NullValueHandling.Ignore has no effect on them and they are always serialized.
    /// </summary>
    public class DadosNotificacao
    {
        #region Atributos

        private int id;

        private int classificacao;

        private int cliente;

        private string descricao;

        private string descricaoContabil;

        private string linkContabil;

        private System.DateTime entrada;
        private string htmlModal;
        private int mensagem;
        private int role;
        private string status;
        private string noSerie;
        private bool onvio;
        private System.DateTime criadoEm;
        #endregion // Atributos

        #region "Parâmetros"

        /// <summary>
        /// An unset id is written as 0, not omitted.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int 꼮꼮
        {
            get { return id; }
            set { id = value; }
        }
        [Newtonsoft.Json.JsonPropertyAttribute("classificacao", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int 꼮꾗
        {
            get { return classificacao; }
            set { classificacao = value; }
        }

        /// <summary>
        /// Order = 3 while every other property here has none, so "cliente" is written after all
        /// the other keys of this object.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("cliente", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore, Order = 3)]
        public int 꼮꽯
        {
            get { return cliente; }
            set { cliente = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("descricao", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꽻
        {
            get { return descricao; }
            set { descricao = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("descricaoContabil", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꽥
        {
            get { return descricaoContabil; }
            set { descricaoContabil = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("linkContabil", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꽸
        {
            get { return linkContabil; }
            set { linkContabil = value; }
        }

        /// <summary>
        /// If never set, this serializes as DateTime.MinValue rather than being left out.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("entrada", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime 꼮꼚
        {
            get { return entrada; }
            set { entrada = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("htmlModal", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꽹
        {
            get { return htmlModal; }
            set { htmlModal = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("mensagem", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int 꼮꽜
        {
            get { return mensagem; }
            set { mensagem = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("role", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int 꼮꽾
        {
            get { return role; }
            set { role = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꾍
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// The JSON key is lowercase "noserie", unlike the field name.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("noserie", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꼳
        {
            get { return noSerie; }
            set { noSerie = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("onvio", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool 꼮꼙
        {
            get { return onvio; }
            set { onvio = value; }
        }

        /// <summary>
        /// Uses the English key "createdAt", whereas the other keys here are Portuguese.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("createdAt", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime 꼮꽡
        {
            get { return criadoEm; }
            set { criadoEm = value; }
        }

        #endregion // Parâmetros
    }

    /// <summary>
    /// Client identity sent inside a request. Only noserie can be omitted, and only when it is
    /// null.
    /// </summary>
    public class ClienteNotificacao
    {
        private string noSerie;
        private bool onvio;
        private int id;
        private System.DateTime criadoEm;

        [Newtonsoft.Json.JsonPropertyAttribute("noserie", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꽽
        {
            get { return noSerie; }
            set { noSerie = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("onvio", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool 꼮꽘
        {
            get { return onvio; }
            set { onvio = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int 꼮꼝
        {
            get { return id; }
            set { id = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("createdAt", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.DateTime 꼮꽶
        {
            get { return criadoEm; }
            set { criadoEm = value; }
        }
    }

    /// <summary>
    /// One recipient user. The string fields are omitted when null, and id and status are always
    /// written.
    /// </summary>
    public class UsuarioNotificacao
    {
        private int id;
        private string nomeUsuario;
        private string email;
        private string onvioContactId;
        private int status;

        [Newtonsoft.Json.JsonPropertyAttribute("id", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int 꼮꽊
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// The JSON key is "username", while the field is nomeUsuario.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("username", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꽲
        {
            get { return nomeUsuario; }
            set { nomeUsuario = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("email", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꾇
        {
            get { return email; }
            set { email = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("onvioContactId", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string 꼮꽴
        {
            get { return onvioContactId; }
            set { onvioContactId = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("status", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int 꼮꾕
        {
            get { return status; }
            set { status = value; }
        }
    }

    /// <summary>
    /// Marked as a JSON object; its only member is a private object.
    /// </summary>
    [Newtonsoft.Json.JsonObjectAttribute()]
    public class 꼨꼵
    {
        /// <summary>
        /// Starts null; since the property below ignores nulls, the "body" key is absent until it
        /// is set.
        /// </summary>
        private 꼨꾐 corpo;

        /// <summary>
        /// The property is private, but Json.NET still includes non-public members that carry
        /// JsonProperty, so it is read and written under "body".
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("body", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        private 꼨꾐 Corpo
        {
            get { return corpo; }
            set { corpo = value; }
        }
    }

    public class 꼨꾐
    {
        /// <summary>
        /// Carries no JSON attribute and is reached only through the two methods below, not through
        /// a property.
        /// </summary>
        private System.Collections.Generic.List<SolicitacaoNotificacao> notificacoes;

        [System.Runtime.CompilerServices.SpecialName]
        public System.Collections.Generic.List<SolicitacaoNotificacao> 꽀()
        {
            return notificacoes;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void 꽀(System.Collections.Generic.List<SolicitacaoNotificacao> lista)
        {
            notificacoes = lista;
        }
    }
}
