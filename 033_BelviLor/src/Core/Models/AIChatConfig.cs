namespace BelviLor.Core.Models
{
    /// <summary>
    /// Settings for one chat instance. The API base URL and the connection pill flag take their
    /// defaults from the environment when the class is first used, so changing the environment
    /// later does not affect the default URL.
    /// </summary>
    public class AIChatConfig
    {
        /// <summary>
        /// Valor "fingido" do token Onvio quando o token de sessão da Partner API do Domínio está habilitado.
        /// Este placeholder evita que a biblioteca trate token vazio como ambiente "sem Onvio" (modo DEV legado).
        /// </summary>
        public const string PartnerHash = "dominioai";

        /// <summary>
        /// Bearer token Onvio fixo no binário do chat (enviado como X-Onvio-UserToken / OnvioToken na API).
        /// Preencher para enviar o token mesmo sem DominioErpOnvio carregar a DLL, quando o host (ERP) é PartnerAi/Domínio.
        /// O valor efetivo usado na requisição: este valor se não vazio, senão o vinculado na sessão pela DLL Onvio.
        /// </summary>
        public const string HardcodedOnvioToken = "";

        /// <summary>Início da URL da API resolvido pelo ambiente.</summary>
        public static readonly string DefaultApiBaseUrl = DominioAIEnvironment.ResolveApiBaseUrl();

        /// <summary>
        /// Estilo da interface do chat (e das tarefas: nomes, subtítulo, agentId derivado, etc.).
        /// É o único campo usado pelo host para escolher o recurso (COM/WinForms). O agentId da API sai de
        /// <see cref="ChatPersonalization.GetAgentIdForStyle(ChatUIStyle, string)"/> usando este valor e <see cref="Submode"/>.
        /// </summary>
        public ChatUIStyle ChatUIStyle { get; set; }

        /// <summary>Subfunção quando <see cref="ChatUIStyle"/> é <see cref="ChatUIStyle.AnalisadorRelatorios"/> (ver <see cref="RelatorioSubmode"/>). Default <see cref="RelatorioSubmode.GERAL"/>.</summary>
        public string Submode { get; set; }

        /// <summary>
        /// Identificador do agente enviado na API (derivado de <see cref="ChatUIStyle"/> e, para relatórios, de <see cref="Submode"/>).
        /// Não é parâmetro para o chat escolher o fluxo; quem integra passa o estilo único e o submode se for relatório.
        /// </summary>
        public string EffectiveAgentId => ChatPersonalization.GetAgentIdForStyle(ChatUIStyle, Submode);

        /// <summary>Id do customer para a API; não enviado no JSON das operações do domínio (só header). Cliente busca no App.Config.</summary>
        public string CustomerId { get; set; }

        /// <summary>Início da URL da API (ex: http://localhost:5000).</summary>
        public string ApiBaseUrl { get; set; } = DefaultApiBaseUrl;

        /// <summary>Caminho do arquivo a anexar automaticamente ao iniciar a navegação do chat (opcional). Não nulo = anexar ao carregar.</summary>
        public string AutoAttachFilePath { get; set; }

        /// <summary>
        /// Token de sessão do Onvio (vinculado pela DLL DominioErpOnvio somente em tempo de execução, via reflection).
        /// Quando preenchido, é enviado em todas as requisições ao assistente.
        /// </summary>
        public string OnvioToken { get; set; } = "";

        /// <summary>Indica se deve usar proxy HTTP para conectar à API.</summary>
        public bool UseProxy { get; set; }

        /// <summary>Endereço do proxy. Usado apenas se UseProxy for true.</summary>
        public string ProxyHost { get; set; }

        /// <summary>Porta do proxy (ex.: 8080). Usado apenas se UseProxy for true.</summary>
        public int ProxyPort { get; set; }

        /// <summary>Usuário para autenticação no proxy (se necessário).</summary>
        public string ProxyUser { get; set; }

        /// <summary>Senha para autenticação no proxy (se necessário).</summary>

        public string ProxyPassword { get; set; }

        /// <summary>Nome do usuário para exibição (ex.: saudação no chat). Vazio = exibir apenas Olá.</summary>
        public string User { get; set; } = "Usuário";

        /// <summary>
        /// Personalização opcional da interface do chat (título, ícone, placeholder).
        /// Se null, usa valores padrão (ex.: título "Domínio IA").
        /// </summary>
        public ChatPersonalization Personalization { get; set; }

        /// <summary>
        /// Exibe a pílula de aviso de conexão na tela inicial do chat.
        /// </summary>
        public bool ShowConnectionStatusPill { get; set; } = DominioAIEnvironment.ResolveShowConnectionStatusPill();

        /// <summary>
        /// Always returns true, whatever the fields hold. Callers cannot use it to detect missing
        /// URL, customer or token values.
        /// </summary>
        public bool IsConfigurationComplete()
        {
            // No host COM/ERP não há "configuração pela interface" (não há combo de estilo; o estilo vem
            // de SetChatUIStyle). Retornar true evita o fluxo de abertura desnecessário do passo "Configurar IA"
            // do menu e o NavigateToChat nesses casos.
            return true;
        }

        /// <summary>
        /// Cria uma cópia do config, incluindo a personalização.
        /// </summary>
        public AIChatConfig Clone()
        {
            // Copies Personalization field by field into a new object, so editing the clone's
            // personalization does not change the source. Subtitle is not copied and comes back
            // null in the clone. A property added to either class must also be added here or it is
            // lost on clone.
            var clone = new AIChatConfig
            {
                ChatUIStyle = ChatUIStyle,
                ApiBaseUrl = ApiBaseUrl,
                Submode = Submode,
                CustomerId = CustomerId,
                AutoAttachFilePath = AutoAttachFilePath,
                OnvioToken = OnvioToken,
                UseProxy = UseProxy,
                ProxyHost = ProxyHost,
                ProxyPort = ProxyPort,
                ProxyUser = ProxyUser,
                ProxyPassword = ProxyPassword,
                User = User,
                ShowConnectionStatusPill = ShowConnectionStatusPill,
                Personalization = Personalization == null ? null : new ChatPersonalization
                {
                    Title = Personalization.Title,
                    IconSvg = Personalization.IconSvg,
                    IconName = Personalization.IconName,
                    Placeholder = Personalization.Placeholder,
                    WelcomeLine2 = Personalization.WelcomeLine2
                }
            };
            // The clone gets its ApiBaseUrl from the source, not from DefaultApiBaseUrl.
            return clone;
        }
    }
}
