/*
 * Connects to a notification service over websocket. FabricaContextoNotificaContabil fills a
 * ContextoNotificaContabil from static proxy and session data. FabricaClienteNotificaContabil
 * turns those settings into a ClientWebSocket with an optional proxy and an authorization header.
 * VerificacaoConexaoNotificaContabil uses the settings' auto-register flag to activate or
 * deactivate a destination over a Sybase connection, refusing the connection where needed.
 * ContextoNotificaContabil also resolves the service address, preferring a value stored in the
 * local machine registry, while MensagemNotificaContabil and RequisicaoRegistro are the JSON
 * shapes of messages and of the registration request.
 */
using ConexoesDBODBC.Sybase;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets.Managed;
using System.Security;

namespace 꽇
{
    public class VerificacaoConexaoNotificaContabil : 꽒.IValidadorConexaoWebSocket
    {
        /// <summary>
        /// Returns normally on one path only: auto-register is on and Ativar reports false. With
        /// auto-register off, the method always throws, either after a true Desativar result or
        /// through the final check, each with a different message from a.gv.
        /// </summary>
        public void 꽀(꽒.IConfiguracaoWebSocket configuration, ConexoesDBODBC.Sybase.MultiConexaoSybase connection)
        {
            Atendimento.Notificacoes.IndicadoresDestino destinationRegistry = new Atendimento.Notificacoes.IndicadoresDestino();
            bool registered;
            // Auto-register picks which registry call runs; both take the same destination type,
            // so only the flag decides between activating and deactivating.
            if (configuration.꾈())
            {
                registered = destinationRegistry.Ativar(connection, atendimento.Enums.DestinationType.SGDNotificacoes);
            }
            else
            {
                registered = destinationRegistry.Desativar(connection, atendimento.Enums.DestinationType.SGDNotificacoes);
            }
            // A true result ends in 꽒.ExcecaoConexaoRecusada after calling DefinirSituacao(connection) on the registry, so this
            // method throws whenever registration reports true.
            if (registered)
            {
                destinationRegistry.DefinirSituacao(connection);
                throw new 꽒.ExcecaoConexaoRecusada(a.gv.꽡꾏());
            }
            // Reached only when registration reported false, so an off flag still refuses the
            // connection even after a successful Desativar.
            if (!configuration.꾈())
            {
                throw new 꽒.ExcecaoConexaoRecusada(a.gv.꽡꽈());
            }
        }
    }
    /// <summary>
    /// With NullValueHandling.Ignore, a null property is left out of the serialized JSON. content
    /// and root start as non-null instances, so they are written as an object and an array unless a
    /// caller sets them to null.
    /// </summary>
    public class MensagemNotificaContabil : 꽒.MensagemWebSocketBase
    {
        private 꽒.ConteudoMensagemWebSocket content = new 꽒.ConteudoMensagemWebSocket();
        private List<꼨.꼨꽇> root = new List<꼨.꼨꽇>();
        private string type;
        private string messageType;
        private string messageId;
        /// <summary>
        /// This JSON name is capitalized, unlike the other camel-case names, and must match the
        /// peer's spelling exactly.
        /// </summary>
        [JsonProperty("Type", NullValueHandling = NullValueHandling.Ignore)]
        public string 꾍꽴
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }
        [JsonProperty("messageType", NullValueHandling = NullValueHandling.Ignore)]
        public string 꾍꾕
        {
            get
            {
                return messageType;
            }
            set
            {
                messageType = value;
            }
        }
        [JsonProperty("messageId", NullValueHandling = NullValueHandling.Ignore)]
        public string 꾍꽬
        {
            get
            {
                return messageId;
            }
            set
            {
                messageId = value;
            }
        }
        [JsonProperty("content", NullValueHandling = NullValueHandling.Ignore)]
        public 꽒.ConteudoMensagemWebSocket 꾍꽕
        {
            get
            {
                return content;
            }
            set
            {
                content = value;
            }
        }
        [JsonProperty("root", NullValueHandling = NullValueHandling.Ignore)]
        public List<꼨.꼨꽇> 꾍꼶
        {
            get
            {
                return root;
            }
            set
            {
                root = value;
            }
        }
    }
    internal class FabricaClienteNotificaContabil : 꽒.IFabricaClienteWebSocket
    {
        /// <summary>
        /// Creates a new client on every call and reads the settings without changing them.
        /// </summary>
        public ClientWebSocket 꽀(꽒.IConfiguracaoWebSocket configuration)
        {
            ClientWebSocket webSocket = new ClientWebSocket();
            // The proxy is set only when the use-proxy flag is on; host and port come from the
            // settings object.
            if (configuration.꼲())
            {
                WebProxy proxy = new WebProxy(configuration.꼨(), configuration.꽋());
                // Proxy credentials are attached only for a non-empty proxy user, which pairs the
                // user with the proxy password SecureString.
                if (!string.IsNullOrEmpty(configuration.꽿()))
                {
                    proxy.Credentials = new NetworkCredential(configuration.꽿(), configuration.꽇());
                }
                webSocket.Options.Proxy = proxy;
            }
            // The header is added on every connection whatever the proxy choice; its value is the
            // settings' authorization token.
            webSocket.Options.SetRequestHeader(a.gv.꽡꾓(), configuration.꽷());
            return webSocket;
        }
    }
    public class FabricaContextoNotificaContabil : 꽒.IFabricaConfiguracaoWebSocket
    {
        private const string DemoUrl = "https://notificacontabil-demo.example/";
        private const string ClientName = "SGD";
        /// <summary>
        /// Builds a fresh settings object per call from the static values in 꽀.DadosProxyServico and a.gv; nothing
        /// is cached.
        /// </summary>
        public 꽒.IConfiguracaoWebSocket 꽀(MultiConexaoSybase connection)
        {
            // The setters share names and are told apart by parameter type, so the argument's type
            // decides which field a call fills. For example, 꼻(bool) sets the use-proxy flag while
            // 꼻(string) sets the proxy host.
            ContextoNotificaContabil settings = new ContextoNotificaContabil();
            settings.꼻(global::꽀.DadosProxyServico.UtilizaProxy);
            settings.꼻(global::꽀.DadosProxyServico.EnderecoProxy);
            settings.꽀(global::꽀.DadosProxyServico.Porta);
            settings.꾈(global::꽀.DadosProxyServico.Usuario);
            settings.꽀(this.GetProxyPassword());
            settings.꽀(global::꽀.EventLogServico.DataCenter);
            settings.꽒(a.gv.꽽꽀());
            settings.꽀(a.gv.꽵());
            settings.꽫(a.gv.꽵());
            // Sets the autoRegister flag that VerificacaoConexaoNotificaContabil.꽀 reads through 꾈().
            settings.꽫(true);
            return settings;
        }
        public string 꽀()
        {
            return a.gv.꾃꾃();
        }
        /// <summary>
        /// Always returns a SecureString, empty when the stored password is null or empty, so the
        /// client factory never receives null here.
        /// </summary>
        private SecureString GetProxyPassword()
        {
            SecureString password = new SecureString();
            if (!string.IsNullOrEmpty(global::꽀.DadosProxyServico.Senha))
            {
                char[] characters = global::꽀.DadosProxyServico.Senha.ToCharArray();
                for (int i = 0; (i < characters.Length); i = (i + 1))
                {
                    char @char = characters[i];
                    password.AppendChar(@char);
                }
            }
            return password;
        }
    }
    /// <summary>
    /// A plain holder of connection settings with a getter and setter per field. Only 꾅, 꼵 and the
    /// private registry reader compute anything.
    /// </summary>
    public class ContextoNotificaContabil : 꽒.IConfiguracaoWebSocket
    {
        private string login;
        private string clientId;
        private bool secureConnection = false;
        private string proxyHost;
        private string address;
        private bool autoRegister = false;
        private string authorizationToken;
        private SecureString proxyPassword;
        private int proxyPort;
        private SecureString password;
        private bool useProxy = false;
        private string proxyUser;
        private bool debugMode = false;
        private string sessionId;
        public string 꽀()
        {
            return this.login;
        }
        public void 꽀(string value)
        {
            this.login = value;
        }
        public string 꽫()
        {
            return this.clientId;
        }
        public void 꽫(string value)
        {
            this.clientId = value;
        }
        public bool 꼻()
        {
            return this.secureConnection;
        }
        public void 꽀(bool value)
        {
            this.secureConnection = value;
        }
        public string 꼨()
        {
            return this.proxyHost;
        }
        public void 꼻(string value)
        {
            this.proxyHost = value;
        }
        public string 꽒()
        {
            return this.address;
        }
        public void 꼨(string value)
        {
            this.address = value;
        }
        public bool 꾈()
        {
            return this.autoRegister;
        }
        public void 꽫(bool value)
        {
            this.autoRegister = value;
        }
        public string 꽷()
        {
            return this.authorizationToken;
        }
        public void 꽒(string value)
        {
            this.authorizationToken = value;
        }
        public SecureString 꽇()
        {
            return this.proxyPassword;
        }
        public void 꽀(SecureString value)
        {
            this.proxyPassword = value;
        }
        public int 꽋()
        {
            return this.proxyPort;
        }
        public void 꽀(int value)
        {
            this.proxyPort = value;
        }
        public SecureString 꽰()
        {
            return this.password;
        }
        public void 꽫(SecureString value)
        {
            this.password = value;
        }
        public bool 꼲()
        {
            return this.useProxy;
        }
        public void 꼻(bool value)
        {
            this.useProxy = value;
        }
        public string 꽿()
        {
            return this.proxyUser;
        }
        public void 꾈(string value)
        {
            this.proxyUser = value;
        }
        public bool 꾉()
        {
            return this.debugMode;
        }
        public void 꼨(bool value)
        {
            this.debugMode = value;
        }
        public string 꽄()
        {
            return this.sessionId;
        }
        public void 꽷(string value)
        {
            this.sessionId = value;
        }
        /// <summary>
        /// ReadRegistryUrl runs twice, so the registry is read twice per call. Any result other
        /// than a.gv.꽵() wins, including string.Empty when the value name is absent; otherwise the
        /// built-in address from a.gv is used.
        /// </summary>
        public string 꾅()
        {
            if (ReadRegistryUrl() != a.gv.꽵())
            {
                return ReadRegistryUrl();
            }
            return a.gv.꽽꽫();
        }
        /// <summary>
        /// new Uri throws UriFormatException when 꾅 yields a string that is not an absolute URI,
        /// such as string.Empty.
        /// </summary>
        public Uri 꼵()
        {
            Uri uri = new Uri(this.꾅());
            return uri;
        }
        /// <summary>
        /// Any exception is caught and turned into a.gv.꽵(), so 꾅 falls back to its built-in
        /// address. This includes the null returned by OpenSubKey for a missing key, which then
        /// fails on GetValueNames.
        /// </summary>
        private string ReadRegistryUrl()
        {
            try
            {
                string valueName = a.gv.꽽꼻();
                string keyPath = a.gv.꽽꼨();
                string str = string.Empty;
                Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath);
                string[] strArrays = registryKey.GetValueNames();
                // Names are compared case-sensitively with ==. A registry value whose name differs
                // only in case is not matched, and the method returns string.Empty.
                for (int i = 0; i < strArrays.Length; i = i + 1)
                {
                    string str1 = strArrays[i];
                    if (str1 == valueName)
                    {
                        // GetValue returns an object, and ToString turns a non-string value, such
                        // as a DWORD, into its text form.
                        str = registryKey.GetValue(valueName).ToString();
                    }
                }
                return str;
            }
            catch (Exception)
            {
                return a.gv.꽵();
            }
        }
    }
    /// <summary>
    /// Only sinceid holds state. The action, user, password and chave values are computed on every
    /// read, so serialization always sends the current a.gv values and session id.
    /// </summary>
    public class RequisicaoRegistro : 꼨.꼨꽒
    {
        private int sinceId;
        [JsonProperty("action")]
        public string 꾍꼟
        {
            get
            {
                return a.gv.꽽꽒();
            }
            // The empty setter drops any assigned value, so deserializing JSON cannot change the
            // action that is sent.
            set
            {
            }
        }
        [JsonProperty("user")]
        public string 꾍꾒
        {
            get
            {
                return a.gv.꽽꾈();
            }
        }
        [JsonProperty("password")]
        public string 꾍꽞
        {
            get
            {
                return a.gv.꽽꽷();
            }
        }
        [JsonProperty("chave")]
        public string 꾍꼧
        {
            get
            {
                // Reads the static session value on each serialization, so a request built before
                // the session value changes sends the newer value.
                return 꽀.DadosSessaoServico.SessionIdMigracao;
            }
            set
            {
            }
        }
        [JsonProperty("sinceid")]
        public int 꾍꽝
        {
            get
            {
                return sinceId;
            }
            set
            {
                sinceId = value;
            }
        }
    }
}
