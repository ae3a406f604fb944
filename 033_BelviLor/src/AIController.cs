using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Reflection;
using BelviLor.Core.Utils;
using BelviLor.Core.Models;
using BelviLor.Providers;
using BelviLor.UI;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BelviLor
{
    [ComVisible(true)]
    [Guid(ClassId)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces("BelviLor.__InteropUCControlChat")]
    [Microsoft.VisualBasic.ComClass(ClassId, InterfaceId, EventsId)]
    public class AIController : System.Windows.Forms.UserControl, _InteropUCControlChat, BelviLor.UI.IChatAttachmentContext
    {
        public const string ClassId = "6ade4720-8393-4c76-8225-6bd3b65977cb";
        public const string InterfaceId = "6d95867b-8be4-437a-9cb4-9788a84a613b";
        public const string EventsId = "6be96d9b-bc73-4906-a404-3fcf32bb97c3";

        private BelviLor.Providers.ChatProvider? _chatProvider = null;
        private BelviLor.Providers.WebSocketProvider? _webSocketProvider = null;
        private bool _webSocketConnecting = false;
        private bool _waitingWebSocketConnection = false;
        private bool _isSendingMessage = false;
        private bool _isAutoMessageSending = false;
        private int _webSocketConnectionFailures = 0;
        private const int MaxWebSocketRetries = 3;
        private readonly ChatStreamingState _streamingState = new ChatStreamingState();
        private AIChatConfig? _config = null;
        private string _lastTransferirDadosValue = string.Empty;
        private Timer? _resizeTimer = null;
        private Timer? _checkHiddenFieldsTimer = null;
        private bool _exportandoPdfBalao = false;
        private ChatUIHelper? _chatUIHelper = null;
        private AIChatConfig? _pendingConfig = null; // Configuração pendente para ser aplicada quando o chat UI helper for inicializado
        private bool _lastAssistantMessageHadFormulaWarning = false; // Última mensagem do assistente continha aviso de fórmula (para exibir Sim/Não)
        private bool _formulaSubstitutionSuccess = false; // Após Sim na substituição com sucesso, chat desabilitado
        private bool _validationResultReceived = false; // Resultado da validação foi recebido; habilitar envio só após isso (modo Fórmulas)
        private string? _currentSessionId = null; // Sessão criada na inicialização do chat (usada pelo anexo e por mensagens posteriores)
        private string? _lastUserMessageSent = null; // Última mensagem digitada pelo usuário; usado para remover eco no início da resposta do agente
        private string? _lastUploadedFileUrl = null; // URL do arquivo anexado pelo usuário (enviada ao agente junto com a próxima mensagem)
        private List<string> _sessionFileUrls = new List<string>(); // URLs dos arquivos anexados na sessão (enviados a cada mensagem para o agente)
        private bool _nativeEventHandlersAttached = false; // Controla se os event handlers já foram anexados
        private string _connectionStatusState = "disconnected"; // Último status ("connected" | "connecting" | "disconnected") aplicado à pill no DOM (persiste entre loads do documento)
        private bool _autoInitializeConetionCalled = false; // Indica se a inicialização automática já foi chamada (evita múltiplas chamadas quando DocumentCompleted dispara várias vezes)
        private BelviLor.UI.ChatAttachmentHandler? _attachmentHandler = null;
        private BelviLor.AutoAttach.WebSocketProviderInstantiator? _webSocketProviderInstantiator = null;
        private BelviLor.AutoAttach.IAutoAttachSender? _autoAttachSender = null;
        private UI.AnalyticsPbHost? _analyticsPbHost = null;
        /// <summary>
        /// Auto-attach múltipla: total de arquivos e estado da fila (validateContent de todos os anexos antes do apply).
        /// </summary>
        private int _autoAttachMultiFileTotal = 0;
        private readonly object _autoAttachMultiFileLock = new object();
        private Queue<string>? _autoAttachMultiFileResultQueue = null;
        private int _autoAttachMultiFileSentCount = 0;
        private bool _autoAttachMultiFileWaitingForAck = false;

        // Contexto da fórmula (título + conteúdo) recebido de SetFormulaContext, replayado ao criar o helper de Fórmulas
        private string? _cachedFormulaTitulo = null;
        private string? _cachedFormulaConteudo = null;
        // Código do módulo do sistema (int) cacheado de SetSystemModule, replayado em InitializeChatUIHelper
        private int? _cachedSystemModule;
        // Cancelamentos feitos antes do primeiro chunk: o próximo requestId desconhecido é absorvido em _cancelledRequestIds.
        private int _pendingCancelCount = 0;
        private readonly HashSet<string> _cancelledRequestIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Requests ativos: registra requestIds cujos chunks já foram vistos pelo cliente.
        /// </summary>
        private readonly HashSet<string> _activeRequestIds = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // Eventos que serão expostos para Host
        public event OnTransferirDadosEventHandler OnTransferirDados;
        public event OnCopyMessageEventHandler OnCopyMessage;
        public event OnChatLoadErrorEventHandler OnChatLoadError;
        public event OnValidateContentEventHandler OnValidateContent;
        public event OnApplyEventHandler OnApply;
        public event OnEscapeEventHandler OnEscape;

        // Delegates para eventos
        public delegate void OnTransferirDadosEventHandler(string asConteudo);
        public delegate void OnCopyMessageEventHandler(string asConteudo);
        public delegate void OnChatLoadErrorEventHandler(string errorMessage);
        public delegate void OnValidateContentEventHandler(string content);
        public delegate void OnApplyEventHandler();
        public delegate void OnEscapeEventHandler();

        // Implementação dos métodos para Host
        [ComVisible(true)]
        public void TransferirDados(string asConteudo)
        {
            if (string.IsNullOrEmpty(asConteudo))
                return;

            ChatComEventInvoker.InvokeSafelyWithCatch(OnTransferirDados, asConteudo, nameof(OnTransferirDados), "a transferência de dados");
        }

        [ComVisible(true)]
        public void CopyMessage(string asConteudo)
        {
            if (string.IsNullOrEmpty(asConteudo))
                return;

            ChatComEventInvoker.InvokeSafelyWithCatch(OnCopyMessage, asConteudo, nameof(OnCopyMessage), "a cópia de mensagem");
        }

        [ComVisible(true)]
        public void ValidateContent(string content)
        {
            if (string.IsNullOrEmpty(content))
                return;

            // Reset variable ao receber novo conteúdo para validação (modo Fórmulas e dashboard)
            _validationResultReceived = false;
            _chatUIHelper?.SetValidationResultReceived(false);

            ChatComEventInvoker.InvokeSafelyWithCatch(OnValidateContent, content, nameof(OnValidateContent), "validação de conteúdo");
        }

        [ComVisible(true)]
        public void Apply()
        {
            ChatComEventInvoker.InvokeSafelyWithCatch(OnApply, nameof(OnApply), "aplicação do conteúdo");
        }

        /// <summary>Encaminha o ESC vindo do AnalyticsPbHost para o subscriber de OnEscape.</summary>
        private void AnalyticsPbHost_EscapePressed(object? sender, System.EventArgs e)
        {
            // Proteção contra disposed (caso reentrada após dispose) e ordena invocação na UI thread
            if (this.IsDisposed || !this.IsHandleCreated)
                return;

            if (this.InvokeRequired)
            {
                this.BeginInvoke(new System.Action(NotificarEscape));
                return;
            }
            NotificarEscape();
        }

        private void NotificarEscape()
        {
            ChatComEventInvoker.InvokeSafelyWithCatch(OnEscape, nameof(OnEscape), "o fechamento pelo Esc");
        }

        [ComVisible(true)]
        public void SetSystemModule(int moduleCode)
        {
            try
            {
                // Cacheia: _chatUIHelper pode nem ter sido criado ainda e é recriado em InitializeChatUIHelper dependendo do estilo.
                _cachedSystemModule = moduleCode;
                _chatUIHelper?.SetSystemModule(moduleCode);
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros
            }
        }

        [ComVisible(true)]
        public void NotifyOperationResult(bool sucesso)
        {
            try
            {
                // Garantir que a chamada seja feita na thread principal da UI
                InvokeOnUI(() =>
                {
                    // Disabling is delayed until after the result message has been injected. The
                    // timer in finally does it, so the user sees the message before the input is
                    // locked.
                    bool desabilitarChatAposInjetar = false; // Após substituição com sucesso, desabilitar só depois de mostrar a mensagem
                    try
                    {
                        if (_chatUIHelper == null)
                        {
                            InitializeChatUIHelper();
                        }

                        _chatUIHelper.HideTypingIndicator(webBrowser1);
                        _chatUIHelper?.InjectOperationResult(webBrowser1, "assistant", sucesso);

                        // Fórmulas e Rubricas: aplicação com sucesso reabilita o chat
                        if (sucesso && (_config?.ChatUIStyle == ChatUIStyle.Formulas || _config?.ChatUIStyle == ChatUIStyle.Rubricas))
                        {
                            _validationResultReceived = false;
                            _chatUIHelper?.SetValidationResultReceived(false);
                            _chatUIHelper?.SetRubricaCadastroPendente(false);
                            _lastAssistantMessageHadFormulaWarning = false;
                            RunEnableChatScriptAndTimer();
                            return;
                        }

                        // Demais modos: substituição com sucesso desabilita o chat
                        if (sucesso)
                        {
                            _formulaSubstitutionSuccess = true;
                            _chatUIHelper?.SetRubricaCadastroPendente(false);
                            _chatUIHelper?.SetValidationResultReceived(false);

                            DisableChat();
                            desabilitarChatAposInjetar = true;
                            return;
                        }

                        // Rubricas com falha: libera a pill e reabilita o chat
                        if (_config?.ChatUIStyle == ChatUIStyle.Rubricas)
                        {
                            _chatUIHelper?.SetRubricaCadastroPendente(false);
                            _chatUIHelper?.SetValidationResultReceived(false);
                            RunEnableChatScriptAndTimer();
                            return;
                        }

                        // Fórmulas com falha: mantém aviso de fórmula e reabilita o chat para o usuário refazer
                        if (_config?.ChatUIStyle == ChatUIStyle.Formulas)
                        {
                            _validationResultReceived = false;
                            _chatUIHelper?.SetValidationResultReceived(false);
                            _lastAssistantMessageHadFormulaWarning = true;
                            RunEnableChatScriptAndTimer();
                            return;
                        }

                        // This covers the rest: for other styles, a failure only clears a pending
                        // rubrica registration, if there is one.
                        if (_chatUIHelper?.GetRubricaCadastroPendente() ?? false)
                        {
                            _chatUIHelper.SetRubricaCadastroPendente(false);
                            _chatUIHelper.SetValidationResultReceived(false);
                            UpdateButtonState();
                        }
                    }
                    finally
                    {
                        _chatUIHelper?.HideTypingIndicator(webBrowser1);
                        // Se acabou de injetar mensagem (substituição OK), desabilitar chat para o aviso ser visto antes de bloquear
                        var timer = new Timer();
                        timer.Interval = 250;
                        bool foiDesabilitadoAposMensagem = desabilitarChatAposInjetar;
                        timer.Tick += (s, _) =>
                        {
                            timer.Stop();
                            timer.Dispose();
                            if (!this.IsDisposed && webBrowser1 != null && !webBrowser1.IsDisposed)
                            {
                                _chatUIHelper?.HideTypingIndicator(webBrowser1);
                                if (foiDesabilitadoAposMensagem)
                                    DisableChat();
                            }
                        };
                        timer.Start();
                    }
                });
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros
            }
        }

        [ComVisible(true)]
        public void NotifyValidationResult(string json)
        {
            try
            {
                // Copiar o parâmetro para uma variável local válida para uso em lambdas
                string jsonCopy = json;
                
                // Usar BeginInvoke (assíncrono) em vez de Invoke (síncrono) para evitar deadlock
                // O Host está aguardando o retorno, então não podemos usar Invoke síncrono
                this.BeginInvoke(new Action(() => ProcessNotifyValidationResult(jsonCopy)));
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros
            }
        }

        private void ProcessNotifyValidationResult(string json)
        {
            // Verificar se o controle foi descartado antes de processar
            if (this.IsDisposed || this.Disposing)
            {
                return;
            }

            try
            {
                // Garantir que _chatUIHelper está inicializado
                if (_chatUIHelper == null)
                {
                    InitializeChatUIHelper();
                }

                _chatUIHelper.HideTypingIndicator(webBrowser1);

                // An empty result counts as "not received", so sending stays blocked in the modes
                // that wait for validation.
                if (string.IsNullOrWhiteSpace(json))
                {
                    _chatUIHelper?.SetValidationResultReceived(false);
                    return;
                }

                string jsonTrim = json.Trim();

                // In Dashboard mode a raw, non-JSON payload can carry file paths. When the helper
                // accepts it, the paths go into the attach pipeline and no validation state is
                // touched.
                if (_config != null && _config.ChatUIStyle == ChatUIStyle.Dashboard &&
                    _chatUIHelper.TryDashboardNotifyValidationRawPaths(
                        webBrowser1,
                        jsonTrim,
                        paths => _attachmentHandler?.RunAttachContextPipeline(paths, true, false)))
                    return;

                bool isValid = false;
                
                try
                {
                    var jsonObj = JToken.Parse(jsonTrim) as JObject;
                    if (jsonObj != null)
                    {
                        if (_config != null && _config.ChatUIStyle == ChatUIStyle.Dashboard &&
                            _chatUIHelper.TryDashboardNotifyValidationFromJsonObject(
                                webBrowser1,
                                jsonObj,
                                paths => _attachmentHandler?.RunAttachContextPipeline(paths, true, false)))
                            return;

                        // Formato com etapa ({ "etapa": ..., "validated": ..., "notes": ... }): repassa ao host
                        if (jsonObj["etapa"] != null)
                        {
                            ChatComEventInvoker.InvokeSafelyWithCatch(OnValidateContent, json, nameof(OnValidateContent), "etapa");
                            return;
                        }

                        // A missing "validated" is read as false.
                        isValid = jsonObj["validated"] != null && jsonObj["validated"].Value<bool>();

                        // Multi-file chain: total vindo do Host via StartAutoAttachMultiFileFlow.
                        lock (_autoAttachMultiFileLock)
                        {
                            // An invalid result does not advance the chain. It is left waiting for
                            // an acknowledgement, and handling goes on to the normal rubrica or
                            // formula path below.
                            if (_autoAttachMultiFileTotal > 0 && isValid)
                            {
                                _autoAttachMultiFileWaitingForAck = false;
                                _autoAttachMultiFileSentCount++;

                                // Every multi-file field is reset before Apply, so a later single
                                // validation is not counted as part of this chain.
                                if (_autoAttachMultiFileSentCount >= _autoAttachMultiFileTotal)
                                {
                                    // Todos validados: dispara o apply 1x no fim
                                    _autoAttachMultiFileTotal = 0;
                                    _autoAttachMultiFileResultQueue = null;
                                    _autoAttachMultiFileSentCount = 0;
                                    _chatUIHelper?.SetValidationResultReceived(true);
                                    _chatUIHelper?.HideTypingIndicator(webBrowser1);
                                    Apply();
                                    return;
                                }

                                // Only one file is in validation at a time. The next one is sent
                                // only after the host acknowledges the previous one.
                                if (_autoAttachMultiFileResultQueue != null && _autoAttachMultiFileResultQueue.Count > 0)
                                {
                                    string proximaJson = _autoAttachMultiFileResultQueue.Dequeue();
                                    _autoAttachMultiFileWaitingForAck = true;
                                    ChatComEventInvoker.InvokeSafelyWithCatch(OnValidateContent, proximaJson, nameof(OnValidateContent), "auto-attach multi próximo");
                                    return;
                                }
                            }
                        }

                        // Verificar se é resultado de validação de rubricas (contém "rubricas" no raiz)
                        if (jsonObj["rubricas"] != null || jsonObj["quantidade"] != null)
                        {
                            var rubricaHandling = _chatUIHelper.TryHandleRubricaValidationResult(webBrowser1, jsonObj);
                            if (rubricaHandling.Handled)
                            {
                                _lastAssistantMessageHadFormulaWarning = rubricaHandling.SetFormulaWarning;
                                if (rubricaHandling.CallApply)
                                    Apply();
                                return;
                            }
                        }

                        // Modo Fórmulas: Aplicar só quando validated for true (validação aprovada).
                        if (_config != null && _config.ChatUIStyle == ChatUIStyle.Formulas)
                        {
                            if (isValid)
                            {
                                Apply();
                            }
                            else
                            {
                                _validationResultReceived = false;
                                _chatUIHelper?.SetValidationResultReceived(false);
                                _lastAssistantMessageHadFormulaWarning = true;
                                _chatUIHelper.HideTypingIndicator(webBrowser1);

                                _chatUIHelper?.InjectOperationResult(webBrowser1, "assistant", false);
                                RunEnableChatScriptAndTimer();
                                return;
                            }
                        }
                        else
                        {
                            // Outros modos: Sim/Não conforme resultado
                            _chatUIHelper?.InjectOperationResult(webBrowser1, "assistant", isValid);
                        }
                    }
                }
                catch
                {
                    _validationResultReceived = false;
                    _chatUIHelper?.SetValidationResultReceived(false);
                    return;
                }
                
                // This is reached only when no branch above returned early. It marks that the
                // validation round trip is complete.
                _validationResultReceived = true;
                _chatUIHelper?.SetValidationResultReceived(true);
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros
            }
        }

        // Reabilitar chat (estado padrão): executa o script agora e novamente após um pequeno delay
        private void RunEnableChatScriptAndTimer()
        {
            if (!IsControlAndDocumentAvailable())
                return;
            
            string enableChatScript = ChatInputScripts.GetEnableChatScript();
            
            try
            {
                webBrowser1.Document.InvokeScript("eval", new object[] { enableChatScript });
            }
            catch
            {
                // Silenciosamente ignorar erro ao executar script
            }
            
            // Timer para garantir habilitação após um delay (em caso de timing issues com WebBrowser)
            var enableChatTimer = new Timer();
            enableChatTimer.Interval = 350;
            enableChatTimer.Tick += (s, _) =>
            {
                enableChatTimer.Stop();
                enableChatTimer.Dispose();
                if (!this.IsDisposed && webBrowser1 != null && !webBrowser1.IsDisposed && webBrowser1.Document != null)
                {
                    try
                    {
                        webBrowser1.Document.InvokeScript("eval", new object[] { enableChatScript });
                    }
                    catch
                    {
                        // Silenciosamente ignorar erro ao executar script tardio
                    }
                }
            };
            enableChatTimer.Start();
        }

        // Desabilita a interface (input + botões)
        private void DisableChat()
        {
            if (!IsControlAndDocumentAvailable())
                return;
            try
            {
                webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetDisableChatScript() });
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erro ao executar script
            }
        }

        [ComVisible(true)]
        public void ChatLoadError(string errorMessage)
        {
            try
            {
                if (string.IsNullOrEmpty(errorMessage))
                    return;

                if (OnChatLoadError != null)
                {
                    OnChatLoadError?.Invoke(errorMessage);
                }
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros
            }
        }

        /// <summary>
        /// Método para ser chamado pelo JavaScript para fechar o chat
        /// </summary>
        [ComVisible(true)]
        public void CloseChat()
        {
            try
            {
                InvokeOnUI(() =>
                {
                    // Ocultar o chat ao invés de chamar Close() (que pode não funcionar em contextos COM)
                    Visible = false;

                    // Notificar o host pelo evento OnChatLoadError para que ele feche o formulário
                    if (OnChatLoadError != null)
                    {
                        OnChatLoadError?.Invoke("Chat fechado devido a erro no servidor da IA");
                    }
                });
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros
            }
        }

        /// <summary>
        /// Método para disparar o evento ChatLoadError de forma segura (thread-safe)
        /// </summary>
        private void TriggerChatLoadError(string errorMessage)
        {
            try
            {
                // Usar Timer para garantir que o evento seja disparado após o controle estar totalmente inicializado
                var errorTimer = new Timer();
                errorTimer.Interval = 500; // Aguardar 500ms
                errorTimer.Tick += (s, args) =>
                {
                    errorTimer.Stop();
                    errorTimer.Dispose();

                    if (!IsDisposed && !Disposing)
                    {
                        InvokeOnUI(() => ChatLoadError(errorMessage));
                    }
                };
                errorTimer.Start();
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        public override void Refresh()
        {
            base.Refresh();
        }

        #region Componentes do Designer
        internal System.Windows.Forms.WebBrowser webBrowser1;
        internal System.Windows.Forms.Panel analyticsHostPanel;

        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.analyticsHostPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(458, 683);
            this.webBrowser1.TabIndex = 1;
            // 
            // analyticsHostPanel
            // 
            this.analyticsHostPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.analyticsHostPanel.Location = new System.Drawing.Point(0, 0);
            this.analyticsHostPanel.Name = "analyticsHostPanel";
            this.analyticsHostPanel.Size = new System.Drawing.Size(458, 683);
            this.analyticsHostPanel.TabIndex = 2;
            this.analyticsHostPanel.Visible = false;
            // 
            // AIController
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.analyticsHostPanel);
            this.Controls.Add(this.webBrowser1);
            this.MinimumSize = new System.Drawing.Size(320, 400);
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(458, 683);
            this.ResumeLayout(false);
        }
        #endregion

        #region Register/Unregister

        [ComRegisterFunction()]
        [EditorBrowsable(EditorBrowsableState.Always)]
        private static void Register(Type t)
        {
            ComRegistration.RegisterControl(t);
        }

        [ComUnregisterFunction()]
        [EditorBrowsable(EditorBrowsableState.Always)]
        private static void Unregister(Type t)
        {
            ComRegistration.UnregisterControl(t);
        }

        #endregion

        // Registro de libraries para evitar erros no carregamento das referências durante execução pelo devenv (fase COM/designer)
        #region Frameworks suportados (.NET 4.x) e registro de dependências
        /// <summary>
        /// Frameworks suportados para resolução de dependências, em ordem de preferência.
        /// </summary>
        private static readonly string[] DependencyFrameworkPriority = new[]
        {
            "net472", // .NET Framework 4.7.2 (preferido quando disponível)
            "net48",  // .NET Framework 4.8 (compatível com projetos 4.x)
            "net471", // .NET Framework 4.7.1
            "net462", // .NET Framework 4.6.2 (fallback para repos antigos)
            "net461", // .NET Framework 4.6.1 (fallback para repos antigos)
            "netstandard2.0" // NetStandard como último recurso
        };
        private static readonly object AssemblyResolveLock = new object();
        private static bool _assemblyResolveRegistered = false;

        /// <summary>
        /// The resolver is registered before any instance exists, so Newtonsoft.Json and NReco load
        /// from the control's folder even when the host process cannot find them.
        /// </summary>
        static AIController()
        {
            EnsureAssemblyResolveRegistered();
        }

        private static void EnsureAssemblyResolveRegistered()
        {
            // The lock and flag register the handler only once per AppDomain.
            lock (AssemblyResolveLock)
            {
                if (_assemblyResolveRegistered)
                    return;

                AppDomain.CurrentDomain.AssemblyResolve += ResolveAssemblyFromControlDirectory;
                _assemblyResolveRegistered = true;
            }
        }

        private static readonly System.Collections.Generic.HashSet<string> RuntimeDependencyNames = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Newtonsoft.Json",
            "NReco.PdfGenerator"
        };

        private static Assembly? ResolveAssemblyFromControlDirectory(object? sender, ResolveEventArgs args)
        {
            try
            {
                if (args == null || string.IsNullOrWhiteSpace(args.Name))
                    return null;

                var requestedName = new AssemblyName(args.Name);
                var simpleName = requestedName.Name;
                if (string.IsNullOrWhiteSpace(simpleName))
                    return null;

                // Apenas dependências conhecidas são resolvidas a partir dos diretórios do controle / packages
                if (!RuntimeDependencyNames.Contains(simpleName))
                    return null;

                if (!TryResolveDependencyPath(simpleName, out var resolvedPath))
                    return null;

                return Assembly.LoadFrom(resolvedPath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool TryResolveDependencyPath(string simpleName, out string resolvedPath)
        {
            resolvedPath = null!;

            if (string.IsNullOrWhiteSpace(simpleName))
                return false;

            // Procurar em todos os locais possíveis (ordem de prioridade)
            var searchRoots = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);

            try
            {
                var controlDir = System.IO.Path.GetDirectoryName(typeof(AIController).Assembly.Location);
                if (!string.IsNullOrWhiteSpace(controlDir))
                    searchRoots.Add(controlDir);
            }
            catch { }

            try
            {
                var codeBase = typeof(AIController).Assembly.CodeBase;
                if (!string.IsNullOrWhiteSpace(codeBase))
                {
                    var codeBaseDir = System.IO.Path.GetDirectoryName(new System.Uri(codeBase).LocalPath);
                    if (!string.IsNullOrWhiteSpace(codeBaseDir))
                        searchRoots.Add(codeBaseDir);
                }
            }
            catch { }

            try
            {
                var baseDir = AppDomain.CurrentDomain.BaseDirectory;
                if (!string.IsNullOrWhiteSpace(baseDir))
                    searchRoots.Add(baseDir);
            }
            catch { }

            try
            {
                var processPath = System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName;
                if (!string.IsNullOrWhiteSpace(processPath))
                {
                    var processRoot = System.IO.Path.GetDirectoryName(processPath);
                    if (!string.IsNullOrWhiteSpace(processRoot))
                        searchRoots.Add(processRoot);
                }
            }
            catch { }

            // Procurar diretamente nos diretórios atuais
            foreach (var root in searchRoots)
            {
                var directPath = System.IO.Path.Combine(root, simpleName + ".dll");
                if (System.IO.File.Exists(directPath))
                {
                    resolvedPath = directPath;
                    return true;
                }
            }

            // Procurar em packages (NuGet), subindo na hierarquia de diretórios até encontrar "packages"
            foreach (var root in searchRoots)
            {
                var packagesDir = FindPackagesDirectory(root, maxLevels: 6);
                if (string.IsNullOrWhiteSpace(packagesDir) || !System.IO.Directory.Exists(packagesDir))
                    continue;

                var prefix = simpleName + ".";
                string[]? packageDirs;
                
                try
                {
                    packageDirs = System.IO.Directory.GetDirectories(packagesDir, prefix + "*", System.IO.SearchOption.TopDirectoryOnly);
                }
                catch
                {
                    continue;
                }

                foreach (var packageDir in packageDirs)
                {
                    // Verificar em todos os frameworks suportados
                    foreach (var framework in DependencyFrameworkPriority)
                    {
                        var candidatePath = System.IO.Path.Combine(packageDir, "lib", framework, simpleName + ".dll");
                        if (System.IO.File.Exists(candidatePath))
                        {
                            resolvedPath = candidatePath;
                            return true;
                        }
                    }

                    // Fallback: procurar em qualquer framework disponível
                    var libDir = System.IO.Path.Combine(packageDir, "lib");
                    if (System.IO.Directory.Exists(libDir))
                    {
                        string[]? frameworkDirs;
                        try
                        {
                            frameworkDirs = System.IO.Directory.GetDirectories(libDir);
                        }
                        catch
                        {
                            continue;
                        }

                        foreach (var frameworkDir in frameworkDirs)
                        {
                            var candidatePath = System.IO.Path.Combine(frameworkDir, simpleName + ".dll");
                            if (System.IO.File.Exists(candidatePath))
                            {
                                resolvedPath = candidatePath;
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Busca o diretório "packages" a partir de um diretório inicial.
        /// Sobe na hierarquia até encontrar "packages" como filho ou atingir o limite de níveis.
        /// </summary>
        private static string? FindPackagesDirectory(string startDirectory, int maxLevels = 6)
        {
            if (string.IsNullOrWhiteSpace(startDirectory))
                return null;

            var currentDir = startDirectory;
            // The search checks the start folder and up to maxLevels parents, so 7 folders with
            // the default of 6. It stops at the drive root.
            for (int level = 0; level <= maxLevels && !string.IsNullOrWhiteSpace(currentDir); level++)
            {
                var packagesPath = System.IO.Path.Combine(currentDir, "packages");
                if (System.IO.Directory.Exists(packagesPath))
                    return packagesPath;

                // Subir um nível na hierarquia
                var parentDir = System.IO.Directory.GetParent(currentDir)?.FullName;
                if (string.IsNullOrWhiteSpace(parentDir))
                    break;

                currentDir = parentDir;
            }

            return null;
        }
        #endregion

        // Exposição das propriedades Visible e Enabled

        public new bool Visible
        {
            get => base.Visible;
            set => base.Visible = value;
        }

        public new bool Enabled
        {
            get => base.Enabled;
            set => base.Enabled = value;
        }

        public AIController()
        {
            InitializeComponent();

            // Detectar modo Design (durante compilação)
            if (IsInDesignMode())
            {
                return;
            }

            // Inicializar configuração padrão (será atualizada via SetConfig)
            _config = new AIChatConfig();

            // Garantir que _pendingConfig sempre foi inicializado
            _pendingConfig = new AIChatConfig();

            // Inicializar helper UI baseado na configuração
            InitializeChatUIHelper();

            // Inicializar provedor de IA
            InitializeChatProvider();

            // Carregar página HTML no WebBrowser
            LoadChatPage();
        }

        /// <summary>
        /// Verifica se o controle está sendo usado em tempo de design (designer do Visual Studio)
        /// </summary>
        private bool IsInDesignMode()
        {
            // The designer can host the control outside DesignMode, so the devenv and XDesProc
            // process names are also checked.
            if (this.DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return true;
            }

            // Verificar se estamos no processo devenv.exe (designer do Visual Studio)
            try
            {
                var processName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;
                if (processName.Contains("devenv") || processName.Contains("XDesProc"))
                {
                    return true;
                }
            }
            catch
            {
                // Ignorar erros ao verificar processo
            }

            return false;
        }

        private void EnsurePendingConfig()
        {
            if (_pendingConfig == null)
            {
                _pendingConfig = new AIChatConfig();
            }
        }

        private bool IsWebBrowserDocumentAvailable()
        {
            return webBrowser1?.Document != null && webBrowser1.Document.Body != null;
        }

        /// <summary>
        /// Atualiza a personalização do config para o estilo informado (subtítulo/placeholder), para wrappers COM sobrescreverem depois.
        /// </summary>
        private void UpdateConfigPersonalization(ChatUIStyle style)
        {
            if (_config == null)
                return;
            if (_config.Personalization == null)
                _config.Personalization = new ChatPersonalization();
            _config.Personalization.Subtitle = ChatPersonalization.GetSubtitleForStyle(style);
            _config.Personalization.Placeholder = ChatPersonalization.GetPlaceholderForStyle(style);
            _config.Personalization.WelcomeLine2 = ChatPersonalization.GetWelcomeLine2ForStyle(style);
            _config.ChatUIStyle = style;
        }

        /// <summary>
        /// Invoca uma ação na thread da UI (síncrono quando chamado de outra thread).
        /// </summary>
        private void InvokeOnUIThread(System.Action action)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(action);
                return;
            }
            action();
        }

        /// <summary>
        /// Retorna o valor de personalização priorizando _config e caindo em _pendingConfig como fallback.
        /// </summary>
        private string GetPersonalizationValue(Func<ChatPersonalization, string?> getter, string defaultValue = "")
        {
            // Config values come first and pending values second. An empty string counts as
            // missing in both.
            var fromConfig = _config?.Personalization != null ? getter(_config.Personalization) : null;
            if (!string.IsNullOrEmpty(fromConfig)) return fromConfig!;
            var fromPending = _pendingConfig?.Personalization != null ? getter(_pendingConfig.Personalization) : null;
            if (!string.IsNullOrEmpty(fromPending)) return fromPending!;
            return defaultValue;
        }

        /// <summary>
        /// Verifica se o controle ainda está disponível (não foi descartado)
        /// </summary>
        private bool IsControlAvailable()
        {
            return !IsDisposed && !Disposing && webBrowser1 != null && !webBrowser1.IsDisposed;
        }

        private bool IsControlAndDocumentAvailable()
        {
            return IsControlAvailable() && IsWebBrowserDocumentAvailable();
        }

        /// <summary>
        /// Inicializa o helper de UI baseado no estilo de chat configurado
        /// </summary>
        private void InitializeChatUIHelper()
        {
            if (_config == null)
            {
                _chatUIHelper = new ChatUIHelper();
                ReplayCachedSystemModule();
                return;
            }

            EnsurePendingConfig();

            switch (_config.ChatUIStyle)
            {
                case ChatUIStyle.Rubricas:
                    _chatUIHelper = new ChatUIHelperRubricas();
                    break;
                case ChatUIStyle.Formulas:
                    var helperFormulas = new ChatUIHelperFormulas();
                    // Replay do cache (SetFormulaContext pode ter chegado antes do chat ser criado)
                    if (!string.IsNullOrEmpty(_cachedFormulaTitulo) && !string.IsNullOrEmpty(_cachedFormulaConteudo))
                    {
                        helperFormulas.SetEditContext(_cachedFormulaTitulo, _cachedFormulaConteudo);
                    }
                    _chatUIHelper = helperFormulas;
                    break;
                case ChatUIStyle.Consultorias:
                    _chatUIHelper = new ChatUIHelperConsultorias();
                    break;
                case ChatUIStyle.AnalisadorRelatorios:
                    _chatUIHelper = new ChatUIHelperAnalisadorRelatorios();
                    break;
                case ChatUIStyle.PlanejadorTributario:
                    _chatUIHelper = new ChatUIHelperPlanejadorTributario();
                    break;
                case ChatUIStyle.DemonstrativoINSSEsocial:
                    _chatUIHelper = new ChatUIHelperDemonstrativoINSSEsocial();
                    break;
                case ChatUIStyle.VinculoContas:
                    _chatUIHelper = new ChatUIHelperVinculoContas();
                    break;
                case ChatUIStyle.Orquestrador:
                    _chatUIHelper = new ChatUIHelperOrquestrador();
                    break;
                case ChatUIStyle.Dashboard:
                    _chatUIHelper = new ChatUIHelperDashboard();
                    break;
                default:
                    _chatUIHelper = new ChatUIHelper();
                    break;
            }

            ReplayCachedSystemModule();
            // Atualizar personalização com base no estilo (subtítulo e placeholder)
            ApplyPlaceholderForStyle(_pendingConfig.ChatUIStyle);
            // Inicializar ChatAttachmentHandler quando o chat UI helper estiver pronto
            if (_chatProvider != null && _attachmentHandler == null)
            {
                // _autoAttachSender deve ser criado ANTES de ChatAttachmentHandler
                if (_autoAttachSender == null)
                {
                    _autoAttachSender = new BelviLor.AutoAttach.AutoAttachSender(
                        _chatProvider,
                        () => _webSocketProvider,
                        () => _config,
                        () => _currentSessionId);
                }
                _attachmentHandler = new ChatAttachmentHandler(this, _chatProvider);
            }
        }

        /// <summary>
        /// Replica o último código recebido via <see cref="SetSystemModule"/> no helper recém-criado.
        /// </summary>
        private void ReplayCachedSystemModule()
        {
            if (_cachedSystemModule.HasValue)
                _chatUIHelper?.SetSystemModule(_cachedSystemModule.Value);
        }

        BelviLor.Core.Models.AIChatConfig? BelviLor.UI.IChatAttachmentContext.Config => _config;

        string? BelviLor.UI.IChatAttachmentContext.SessionId
        {
            get => _currentSessionId;
            set => _currentSessionId = value;
        }

        WebBrowser BelviLor.UI.IChatAttachmentContext.WebBrowser => webBrowser1;

        BelviLor.UI.ChatUIHelper? BelviLor.UI.IChatAttachmentContext.ChatUIHelper => _chatUIHelper;

        BelviLor.AutoAttach.IAutoAttachSender? BelviLor.UI.IChatAttachmentContext.AutoAttachSender => _autoAttachSender;

        bool BelviLor.UI.IChatAttachmentContext.IsDisposed => IsDisposed;

        BelviLor.UI.AnalyticsPbHost? BelviLor.UI.IChatAttachmentContext.AnalyticsPbHost => _analyticsPbHost;

        void BelviLor.UI.IChatAttachmentContext.InvokeOnUI(Action action) => InvokeOnUI(action);

        void BelviLor.UI.IChatAttachmentContext.UpdateButtonState() => UpdateButtonState();

        void BelviLor.UI.IChatAttachmentContext.SendInitialMessageSilently(string message, string fileUrl) => SendInitialMessageSilently(message, fileUrl);

        void BelviLor.UI.IChatAttachmentContext.SendInitialMessageSilently(string message, string[]? fileUrls) => SendInitialMessageSilently(message, fileUrls);

        void BelviLor.UI.IChatAttachmentContext.SetLastUploadedFileUrl(string url) => _lastUploadedFileUrl = url;

        void BelviLor.UI.IChatAttachmentContext.SetSessionFileUrls(string[]? urls)
        {
            // This replaces the session's list; it does not merge with it. Null or empty leaves no
            // attached files.
            _sessionFileUrls.Clear();
            if (urls != null && urls.Length > 0)
                _sessionFileUrls.AddRange(urls);
        }

        void BelviLor.UI.IChatAttachmentContext.SetAttachFilePath(string path)
        {
            EnsurePendingConfig();
            var pathTrimmed = path?.Trim() ?? string.Empty;
            _pendingConfig.AutoAttachFilePath = pathTrimmed;
            if (_config != null)
                _config.AutoAttachFilePath = pathTrimmed;
        }

        void BelviLor.UI.IChatAttachmentContext.ClearAutoAttachPath()
        {
            if (_config != null)
                _config.AutoAttachFilePath = null;
            if (_pendingConfig != null)
                _pendingConfig.AutoAttachFilePath = null;
        }

        void BelviLor.UI.IChatAttachmentContext.StartAutoAttachMultiFileFlow(int totalCount)
        {
            lock (_autoAttachMultiFileLock)
            {
                // The queue is recreated, so results from an earlier, unfinished flow are
                // discarded.
                _autoAttachMultiFileTotal = totalCount;
                _autoAttachMultiFileResultQueue = new Queue<string>();
                _autoAttachMultiFileSentCount = 0;
                _autoAttachMultiFileWaitingForAck = false;
            }
        }

        void BelviLor.UI.IChatAttachmentContext.NotifyValidationResult(string json) => NotifyValidationResult(json);

        void BelviLor.UI.IChatAttachmentContext.AddAutoAttachMultiFileResult(int index, string json)
        {
            string jsonCopia;
            lock (_autoAttachMultiFileLock)
            {
                // If StartAutoAttachMultiFileFlow was not called first, or the flow was cancelled,
                // the result is dropped.
                if (_autoAttachMultiFileResultQueue == null)
                    return;
                // A null result is queued as "{}", so the queue keeps one entry per file and the
                // count stays aligned with totalCount.
                _autoAttachMultiFileResultQueue.Enqueue(json ?? "{}");
                // Se ainda não há nenhum arquivo em validação, dispara o primeiro imediatamente.
                if (!_autoAttachMultiFileWaitingForAck && _autoAttachMultiFileResultQueue.Count > 0)
                {
                    jsonCopia = _autoAttachMultiFileResultQueue.Dequeue();
                    _autoAttachMultiFileWaitingForAck = true;
                    // The host event is raised through BeginInvoke, outside the lock and on the UI
                    // thread. If the flow was cancelled in the meantime (queue set to null),
                    // nothing is sent.
                    BeginInvoke(new Action(() =>
                    {
                        if (IsDisposed || Disposing || _autoAttachMultiFileResultQueue == null) return;
                        ChatComEventInvoker.InvokeSafelyWithCatch(
                            OnValidateContent,
                            jsonCopia,
                            nameof(OnValidateContent),
                            "auto-attach multi arquivo");
                    }));
                }
            }
        }

        async System.Threading.Tasks.Task BelviLor.UI.IChatAttachmentContext.EnsureWebSocketSubscribedToSessionAsync(string? sessionId)
        {
            // An empty session id leaves the current session unchanged.
            if (string.IsNullOrWhiteSpace(sessionId))
                return;
            _currentSessionId = sessionId;
            if (_webSocketProvider != null && _webSocketProvider.IsConnected)
                await _webSocketProvider.SubscribeSessionAsync(sessionId!);
        }

        System.Threading.Tasks.Task<FileScanResultEventArgs?> BelviLor.UI.IChatAttachmentContext.WaitForFileScanAsync(string fileId, int timeoutMs)
            => _autoAttachSender != null ? _autoAttachSender.WaitForFileScanAsync(fileId, timeoutMs) : System.Threading.Tasks.Task.FromResult<FileScanResultEventArgs?>(null);

        async System.Threading.Tasks.Task<System.Tuple<BelviLor.AutoAttach.IAutoAttachSender, IDisposable>?> BelviLor.UI.IChatAttachmentContext.CreateDedicatedWebSocketSenderForSessionAsync(string? sessionId)
            => _webSocketProviderInstantiator != null ? await _webSocketProviderInstantiator.CreateForSessionAsync(sessionId) : null;

        private void CancelAutoAttachMultiFileFlow()
        {
            lock (_autoAttachMultiFileLock)
            {
                _autoAttachMultiFileTotal = 0;
                _autoAttachMultiFileResultQueue = null;
                _autoAttachMultiFileSentCount = 0;
                _autoAttachMultiFileWaitingForAck = false;
            }
        }

        /// <summary>
        /// Aplica placeholder, subtítulo e segunda linha de boas-vindas conforme o estilo na configuração pendente.
        /// </summary>
        private void ApplyPlaceholderForStyle(ChatUIStyle style)
        {
            if (_pendingConfig.Personalization == null)
                _pendingConfig.Personalization = new ChatPersonalization();

            _pendingConfig.Personalization.Placeholder = ChatPersonalization.GetPlaceholderForStyle(style);
            _pendingConfig.Personalization.Subtitle = ChatPersonalization.GetSubtitleForStyle(style);
            _pendingConfig.Personalization.WelcomeLine2 = ChatPersonalization.GetWelcomeLine2ForStyle(style);
        }

        /// <summary>
        /// Configura o controle com as configurações fornecidas
        /// </summary>
        public void SetConfig(AIChatConfig config)
        {
            if (config == null)
                return;

            // Título/ícone/subtítulo do header vêm do _config; se houver personalização, o HTML é recarregado.
            bool incomingHasCustomMeta = config.Personalization != null
                && (!string.IsNullOrEmpty(config.Personalization.Title)
                    || !string.IsNullOrEmpty(config.Personalization.IconSvg)
                    || !string.IsNullOrEmpty(config.Personalization.Subtitle));
            bool currentHasCustomMeta = _config?.Personalization != null
                && (!string.IsNullOrEmpty(_config.Personalization.Title)
                    || !string.IsNullOrEmpty(_config.Personalization.IconSvg)
                    || !string.IsNullOrEmpty(_config.Personalization.Subtitle));

            // A clone is stored, so later host changes to the caller's object do not leak in. Only
            // the Set* methods update _config.
            _config = config.Clone();

            // Ativar espera por WebSocket quando OnvioToken está presente e o estilo usa WebSocket
            if (!string.IsNullOrWhiteSpace(_config.OnvioToken)
                && !ChatPersonalization.IsStyleWithAnexarQuestionarResponderAutomatico(_config.ChatUIStyle)
                && !ChatPersonalization.IsStyleWithAnalyticsPbHost(_config.ChatUIStyle)
                && !ChatPersonalization.IsStyleComVinculoHeadless(_config.ChatUIStyle))
            {
                _waitingWebSocketConnection = true;
            }
            // Inicializar helper UI com o novo estilo
            InitializeChatUIHelper();

            bool incomingStyleIsAnalytics = ChatPersonalization.IsStyleWithAnalyticsPbHost(_config.ChatUIStyle);

            // Recarregar a página para que header e subtítulo reflitam a personalização
            if (incomingHasCustomMeta || currentHasCustomMeta || incomingStyleIsAnalytics)
            {
                InvokeOnUIThread(() => { LoadChatPage(); });
            }

            // Reinicializar provedor com nova configuração
            InitializeChatProvider();
            UpdateButtonState();
        }

        /// <summary>
        /// Inicializa o provedor de IA
        /// </summary>
        private void InitializeChatProvider()
        {
            string apiBaseUrl = _config?.ApiBaseUrl ?? AIChatConfig.DefaultApiBaseUrl;

            _chatProvider = new ChatProvider(apiBaseUrl, _config);
            // Instanciador de WebSocket dedicado (sempre, inclusive para estilos que não usam o WebSocket principal)
            _webSocketProviderInstantiator = new BelviLor.AutoAttach.WebSocketProviderInstantiator(_chatProvider, _config);

            var style = _config?.ChatUIStyle ?? ChatUIStyle.Padrao;
            bool skipWsForThisStyle = ChatPersonalization.IsStyleWithAnexarQuestionarResponderAutomatico(style)
                                      || ChatPersonalization.IsStyleWithAnalyticsPbHost(style)
                                      || ChatPersonalization.IsStyleComVinculoHeadless(style);
            // Criar WebSocket apenas se ainda não existir, houver token e o estilo usar WebSocket
            if (_webSocketProvider == null && !string.IsNullOrWhiteSpace(_config?.OnvioToken) && !skipWsForThisStyle)
            {
                string wsUrl = WebSocketProvider.DeriveWebSocketUrl(apiBaseUrl);
                _webSocketProvider = new WebSocketProvider(wsUrl, _config);
                _webSocketProvider.AgentResponseReceived += HandleWebSocketAgentResponse;
                _webSocketProvider.ConnectionStateChanged += OnWebSocketConnectionStateChanged;
                _webSocketProvider.ErrorOccurred += OnWebSocketError;
                _webSocketProvider.FileScanResultReceived += (_, e) =>
                {
                    _autoAttachSender?.NotifyFileScanResult(e);
                };
            }

            // Inicializar ChatAttachmentHandler quando o chat UI helper estiver pronto
            if (_chatUIHelper != null)
            {
                _autoAttachSender = new BelviLor.AutoAttach.AutoAttachSender(
                    _chatProvider,
                    () => _webSocketProvider,
                    () => _config,
                    () => _currentSessionId);
                // This replaces the attachment handler with one bound to the new _chatProvider.
                _attachmentHandler = new ChatAttachmentHandler(this, _chatProvider);
            }
        }

        /// <summary>
        /// Carrega a página HTML do chat
        /// </summary>
        private void LoadChatPage()
        {
            if (ChatPersonalization.IsStyleWithAnalyticsPbHost(_config?.ChatUIStyle ?? ChatUIStyle.Padrao))
            {
                LoadAnalyticsPbHost();
                return;
            }

            try
            {
                if (analyticsHostPanel != null) analyticsHostPanel.Visible = false;
                if (webBrowser1 != null) webBrowser1.Visible = true;

                // Remover handler anterior antes de anexar para evitar múltiplas inscrições
                webBrowser1.DocumentCompleted -= WebBrowser1_DocumentCompleted;
                webBrowser1.DocumentCompleted += WebBrowser1_DocumentCompleted;
                webBrowser1.ScriptErrorsSuppressed = true;
                webBrowser1.IsWebBrowserContextMenuEnabled = true; // Habilitar menu de contexto para permitir DevTools
                webBrowser1.ObjectForScripting = this;
                
                // Desabilitar scrollbars do WebBrowser para evitar scrollbar visual
                // O scroll será feito apenas via JavaScript no container .messages
                webBrowser1.ScrollBarsEnabled = false;

                string html = ChatPageBuilder.Build(Assembly.GetExecutingAssembly(), _config);

                // Verificar se o HTML foi gerado corretamente
                if (!html.Contains("<style>") || !html.Contains(".tria-header"))
                {
                    throw new Exception("CSS não foi inserido corretamente no HTML");
                }
                if (!html.Contains("<script>"))
                {
                    throw new Exception("JavaScript não foi inserido corretamente no HTML");
                }

                // Adicionar meta tag de compatibilidade (deve ser feito antes de carregar o documento)
                if (!html.Contains("X-UA-Compatible"))
                {
                    html = html.Replace("<head>", "<head>\n<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\">");
                }

                // Resetar flag de event handlers antes de carregar nova página
                _nativeEventHandlersAttached = false;

                webBrowser1.DocumentText = html;
            }
            catch (Exception ex)
            {
                // Em caso de erro, mostrar página de erro simples
                var assembly = Assembly.GetExecutingAssembly();
                var resourceNames = assembly.GetManifestResourceNames();
                var resourceList = string.Join("<br>", resourceNames);

                var errorHtml = $@"<html><body style='font-family: Arial; padding: 20px;'>
                    <h1>Erro ao carregar chat</h1>
                    <p style='color: red;'><strong>{ex.Message}</strong></p>
                    <h2>Recursos disponíveis na assembly:</h2>
                    <div style='background: #f5f5f5; padding: 10px; overflow: auto; max-height: 300px;'>
                        {resourceList}
                    </div>
                    <h2>Stack Trace:</h2>
                    <pre style='background: #f5f5f5; padding: 10px; overflow: auto;'>{ex.StackTrace}</pre>
                    </body></html>";

                webBrowser1.DocumentText = errorHtml;
                // Disparar evento para avisar o cliente (thread-safe)
                TriggerChatLoadError($"Erro ao carregar chat: {ex.Message}");
            }
        }

        /// <summary>
        /// Token de parceiro para o painel Analytics embutido: JWT já em memória ou nova autenticação com o OnvioToken.
        /// </summary>
        private async System.Threading.Tasks.Task<string> ObterPartnerTokenAsync()
        {
            if (_chatProvider == null)
                return string.Empty;
            var jwt = _chatProvider.JwtToken;
            // A JWT already in memory is reused. Otherwise it authenticates with the OnvioToken.
            if (string.IsNullOrWhiteSpace(jwt))
                jwt = await _chatProvider.AuthenticateAsync(_config?.OnvioToken, "dominioai").ConfigureAwait(false);
            return jwt ?? string.Empty;
        }

        /// <summary>
        /// Carrega o painel Analytics embutido no painel hospedeiro, fornecendo a fábrica do token de parceiro.
        /// </summary>
        private void LoadAnalyticsPbHost()
        {
            try
            {
                // Esconder o WebBrowser e criar o host AnalyticsPbHost reutilizável.
                if (webBrowser1 != null)
                    webBrowser1.Visible = false;

                if (_analyticsPbHost == null)
                {
                    _analyticsPbHost = new BelviLor.UI.AnalyticsPbHost(analyticsHostPanel);
                    _analyticsPbHost.EscapePressed += AnalyticsPbHost_EscapePressed;
                }

                _analyticsPbHost.Start(null, null, _config, ObterPartnerTokenAsync);
            }
            catch (Exception ex)
            {
                var msgFriendly = BelviLor.UI.AnalyticsPbHost.MensagemAmigavelDoArranque(ex);
                TriggerChatLoadError(msgFriendly ?? $"Erro ao carregar o {ChatPersonalization.GetAnalyticsPbModeDisplayName(_config?.ChatUIStyle ?? ChatUIStyle.AnalisadorRelatorios)}: {ex.Message}");
            }
        }

        /// <summary>
        /// Evento chamado quando o documento HTML é carregado
        /// </summary>
        private void WebBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                if (webBrowser1.Document != null && webBrowser1.Document.Body != null)
                {
                    // IMPORTANTE: Garantir que ObjectForScripting está configurado
                    webBrowser1.ObjectForScripting = this;

                    // Aguardar um pouco para garantir que DOMContentLoaded foi processado
                    System.Threading.Thread.Sleep(300);

                    // Com token configurado, deixar o input desabilitado enquanto conecta
                    if (!string.IsNullOrWhiteSpace(_config?.OnvioToken))
                        DisableChatInput();

                    // Popular campos ocultos com textos padrão
                    PopulateDefaultTexts();
                    
                    // Se o WebSocket já estiver conectado quando o HTML termina de carregar, mantém o estado verde;
                    // caso contrário, aplica o último estado conhecido.
                    if (_webSocketProvider != null && _webSocketProvider.IsConnected)
                        _connectionStatusState = "connected";
                    SetConnectionStatusIndicator(_connectionStatusState);
                    ApplyConnectionStatusVisibility();
                    
                    // Anexar event handlers nativos ANTES de inicializar UI
                    AttachNativeEventHandlers();

                    // Agora inicializar UI
                    InitializeChatUI();
                    
                    // Ajustar subtítulo conforme modo
                    UpdateSubtitleInBrowser();

                    // Ajustar área de mensagens
                    AdjustMessagesAreaHeight();

                    // Adicionar timer periódico para reajustar tamanho se necessário
                    if (_resizeTimer != null)
                    {
                        _resizeTimer.Stop();
                        _resizeTimer.Dispose();
                    }
                    
                    // Usar timer com delay para evitar loop infinito durante manipulação de scroll
                    _resizeTimer = new Timer();
                    _resizeTimer.Interval = 500;
                    _resizeTimer.Tick += (s, args) =>
                    {
                        // Verificar se o controle ainda está válido antes de executar
                        if (!IsDisposed && !Disposing && webBrowser1 != null && !webBrowser1.IsDisposed && webBrowser1.Document != null)
                        {
                            AdjustMessagesAreaHeight();
                        }
                        else
                        {
                            // Controle foi descartado - parar timer silenciosamente
                            if (_resizeTimer != null)
                            {
                                _resizeTimer.Stop();
                            }
                        }
                    };
                    _resizeTimer.Start();

                    // This Resize subscription is added again on every DocumentCompleted and is
                    // never removed.
                    webBrowser1.Resize += (s, args) =>
                    {
                        if (!IsDisposed && !Disposing && webBrowser1 != null && !webBrowser1.IsDisposed)
                        {
                            // Usar delay para evitar chamadas excessivas durante resize
                            System.Threading.Thread.Sleep(100);
                            AdjustMessagesAreaHeight();
                        }
                    };

                    // Adicionar evento Resize no UserControl também
                    this.Resize += (s, args) =>
                    {
                        if (!IsDisposed && !Disposing && webBrowser1 != null && !webBrowser1.IsDisposed)
                        {
                            System.Threading.Thread.Sleep(50);
                            AdjustMessagesAreaHeight();
                        }
                    };

                    // Inicialização automática: executar apenas uma vez (DocumentCompleted pode disparar várias vezes),
                    // somente quando hospedado no formulário "Controle de Usuário"
                    if (!_autoInitializeConetionCalled)
                    {
                        var form = FindForm();
                        if (form != null && (form.Text ?? string.Empty)
                            .IndexOf("Controle de Usuário", StringComparison.OrdinalIgnoreCase) >= 0)
                        {
                            _autoInitializeConetionCalled = true;
                            InitializeConetion();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Em caso de erro, disparar evento para avisar o cliente (thread-safe)
                TriggerChatLoadError($"Erro ao completar carregamento do documento: {ex.Message}");
            }
        }

        /// <summary>
        /// Attachment is enabled according to the handler. With no handler, it is enabled in every
        /// style except Formulas.
        /// </summary>
        private string GetConfigureChatInputScript() =>
            ChatInputScripts.GetConfigureChatInputScript(
                _config?.ChatUIStyle == ChatUIStyle.Rubricas,
                !(_attachmentHandler?.IsAttachDisabledForCurrentMode() ?? _config?.ChatUIStyle != ChatUIStyle.Formulas),
                null,
                null);

        /// <summary>
        /// Atualiza o subtítulo no navegador para refletir
        /// o modo ou subtítulo customizado vindo do wrapper Host.
        /// </summary>
        private void UpdateSubtitleInBrowser()
        {
            if (!IsWebBrowserDocumentAvailable())
                return;

            var subtitle = GetPersonalizationValue(p => p.Subtitle);
            ChatUIHelper.UpdateSubtitleInBrowser(webBrowser1, subtitle);
        }

        /// <summary>
        /// Atualiza o placeholder do input no navegador para refletir
        /// personalização do host ou placeholder padrão.
        /// </summary>
        private void UpdatePlaceholderInBrowser()
        {
            if (!IsWebBrowserDocumentAvailable())
                return;

            var placeholder = GetPersonalizationValue(
                p => p.Placeholder,
                "Pergunte ao Assistente Domínio IA");

            ChatUIHelper.UpdatePlaceholderInBrowser(webBrowser1, placeholder);
        }

        /// <summary>
        /// Anexa event handlers nativos do WebBrowser aos elementos HTML
        /// </summary>
        private void AttachNativeEventHandlers()
        {
            if (_nativeEventHandlersAttached)
            {
                return; // Já foram anexados
            }

            try
            {
                // Anexar eventos ao botão de envio
                var sendButton = webBrowser1.Document.GetElementById("sendButton");
                var chatInput = webBrowser1.Document.GetElementById("chatInput");

                if (sendButton != null)
                {
                    sendButton.AttachEventHandler("onclick", SendButton_Click);
                }

                // Anexar evento ao botão Anexar
                var attachButton = webBrowser1.Document.GetElementById("attachButton");
                if (attachButton != null)
                {
                    attachButton.AttachEventHandler("onclick", AttachButton_Click);
                }

                if (chatInput != null)
                {
                    // Configurar campo de entrada (input ou textarea) conforme modo
                    string configureInputScript = GetConfigureChatInputScript();
                    webBrowser1.Document.InvokeScript("eval", new object[] { configureInputScript });
                }

                _nativeEventHandlersAttached = true;

                // Iniciar timer para verificar campos ocultos a cada 100ms
                StartHiddenFieldsTimer();
            }
            catch (Exception ex)
            {
                _chatUIHelper.ShowError(webBrowser1, $"Erro ao anexar eventos: {ex.Message}");
                TriggerChatLoadError($"Erro ao anexar eventos: {ex.Message}");
            }
        }

        /// <summary>
        /// Inicia Timer que verifica periodicamente os campos ocultos preenchidos pelo JavaScript
        /// </summary>
        private void StartHiddenFieldsTimer()
        {
            try
            {
                if (_checkHiddenFieldsTimer != null)
                {
                    _checkHiddenFieldsTimer.Stop();
                    _checkHiddenFieldsTimer.Dispose();
                }

                _checkHiddenFieldsTimer = new Timer();
                // This 100 ms polling is the only path for these page actions, so they run with up
                // to one tick of delay.
                _checkHiddenFieldsTimer.Interval = 100; // Verificar a cada 100ms
                _checkHiddenFieldsTimer.Tick += CheckHiddenFieldsTimer_Tick;
                _checkHiddenFieldsTimer.Start();
            }
            catch
            {
                // Em caso de erro, ignorar silenciosamente
            }
        }

        /// <summary>
        /// Verifica campos ocultos e chama métodos correspondentes
        /// </summary>
        private void CheckHiddenFieldsTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (webBrowser1 == null || webBrowser1.IsDisposed || webBrowser1.Document == null)
                {
                    // The timer stops when the browser or document is gone. StartHiddenFieldsTimer
                    // recreates it on the next attach.
                    if (_checkHiddenFieldsTimer != null)
                    {
                        _checkHiddenFieldsTimer.Stop();
                    }
                    return;
                }

                // Verificar campo de transferência de dados para o host
                var transferirDadosElement = webBrowser1.Document.GetElementById("hiddenTransferirDados");
                if (transferirDadosElement != null)
                {
                    string conteudoTransfer = transferirDadosElement.GetAttribute("value") ?? string.Empty;
                    // Processar apenas se houver conteúdo novo (diferente do último processado)
                    if (!string.IsNullOrEmpty(conteudoTransfer) && conteudoTransfer != _lastTransferirDadosValue)
                    {
                        _lastTransferirDadosValue = conteudoTransfer;
                        TransferirDados(conteudoTransfer);
                        // Limpar campo após processar
                        transferirDadosElement.SetAttribute("value", "");
                        _lastTransferirDadosValue = string.Empty;
                    }
                }

                // Verificar ação solicitada pelo JavaScript
                var actionElement = webBrowser1.Document.GetElementById("hiddenAction");
                if (actionElement != null)
                {
                    string action = actionElement.GetAttribute("value") ?? string.Empty;
                    if (action == "saveReportPdf")
                    {
                        actionElement.SetAttribute("value", "");
                        SaveReportPdf();
                    }
                    else if (action == "saveDiagnosticoPdf")
                    {
                        actionElement.SetAttribute("value", "");
                        SaveSingleMessagePdf();
                    }
                    else if (action == "retryConnection")
                    {
                        actionElement.SetAttribute("value", "");
                        RetryConnectionFromPill();
                    }
                    else if (action == "confirmFormulaSubstitution")
                    {
                        // Ler a fórmula a partir do campo oculto hiddenFormulaContext (conteúdo do bloco exibido na última mensagem)
                        var formulaContextElement = webBrowser1.Document.GetElementById("hiddenFormulaContext");
                        string formulaFromDom = formulaContextElement?.GetAttribute("value") ?? string.Empty;
                        if (formulaContextElement != null)
                            formulaContextElement.SetAttribute("value", "");
                        actionElement.SetAttribute("value", "");
                        ConfirmFormulaSubstitution(formulaFromDom);
                    }
                    else if (action == "confirmRubricaValidate")
                    {
                        var formulaContextElement = webBrowser1.Document.GetElementById("hiddenFormulaContext");
                        string jsonBase64 = formulaContextElement?.GetAttribute("value") ?? string.Empty;
                        if (formulaContextElement != null)
                            formulaContextElement.SetAttribute("value", "");
                        actionElement.SetAttribute("value", "");
                        ConfirmRubricaValidate(jsonBase64);
                    }
                    else if (action == "confirmRubricaApply")
                    {
                        actionElement.SetAttribute("value", "");
                        ConfirmRubricaApply();
                    }
                    else if (action == "confirmRubricaListSimilar")
                    {
                        actionElement.SetAttribute("value", "");
                        ConfirmRubricaListSimilar();
                    }
                }
            }
            catch
            {
                // Em caso de erro, ignorar silenciosamente (pode ocorrer durante descarte)
            }
        }

        /// <summary>
        /// Event handler para botão Anexar
        /// </summary>
        private void AttachButton_Click(object? sender, EventArgs e)
        {
            _attachmentHandler?.HandleAttachButtonClick();
        }

        /// <summary>
        /// Anexa arquivo a partir de um caminho conhecido (usado quando o anexo foi feito fora do HTML)
        /// </summary>
        public void AttachFromPath(string filePath)
        {
            _attachmentHandler?.AttachFromPath(filePath);
        }

        /// <summary>
        /// True quando o modo Analisador de Relatórios está em Relatório Geral (submode vazio ou "GERAL").
        /// </summary>
        private bool IsRelatorioGeral()
        {
            if (_config?.ChatUIStyle != ChatUIStyle.AnalisadorRelatorios)
                return false;
            var s = _config.Submode?.Trim();
            return string.IsNullOrEmpty(s)
                   || string.Equals(s, "GERAL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sobrecarga de conveniência para chamadores que passam um único fileUrl.
        /// Converte para array quando presente; null quando não há arquivo.
        /// </summary>
        private void SendInitialMessageSilently(string message, string? fileUrl = null)
        {
            string[]? fileUrls = !string.IsNullOrWhiteSpace(fileUrl) ? new[] { fileUrl! } : null;
            SendInitialMessageSilently(message, fileUrls);
        }

        /// <summary>
        /// Envia mensagem inicial ao agente sem exibir no chat
        /// </summary>
        private void SendInitialMessageSilently(string message, string[]? fileUrls = null)
        {
            if (string.IsNullOrWhiteSpace(message) || _chatUIHelper == null)
                return;

            if (!ValidateConfigurationForSending())
                return;

            _lastUserMessageSent = message.Trim();
            // Estilos com fluxo de mensagem inicial: sem indicador "Pensando" visível
            bool isPlanejadorFlow = ChatPersonalization.IsStyleWithInitialMessageFlow(_config?.ChatUIStyle ?? ChatUIStyle.Padrao);
            // Determinar indicador baseado no estado da conexão ANTES de enviar
            bool wsEstaConectado = _webSocketProvider != null && _webSocketProvider.IsConnected;
            bool wsGaveUp = HasExceededWebSocketRetries;
            // Styles with an initial-message flow show no "Pensando" indicator. The upload status
            // indicator is hidden instead on completion or error.
            if (!isPlanejadorFlow)
            {
                // The indicator shows "Pensando" when connected, or after reconnection has been
                // given up. It shows "Reestabelecendo comunicação" only while a reconnect will be
                // tried.
                string indicatorText = wsGaveUp ? "Pensando" : (wsEstaConectado ? "Pensando" : "Reestabelecendo comunicação");
                InvokeOnUI(() => _chatUIHelper.ShowTypingIndicator(webBrowser1, indicatorText));
            }

            // Normalizar lista: array vazio vira null (sem anexo)
            if (fileUrls != null && fileUrls.Length == 0) fileUrls = null;

            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    string agentId = _config?.EffectiveAgentId ?? ChatPersonalization.GetAgentIdForStyle(_config!.ChatUIStyle);
                    bool authFailed = false;

                    // After MaxWebSocketRetries failures, no reconnect is tried and the message
                    // goes straight over HTTP.
                    if (!wsGaveUp)
                    {
                        if (_webSocketProvider == null || !_webSocketProvider.IsConnected)
                        {
                            try
                            {
                                if (string.IsNullOrWhiteSpace(_chatProvider!.JwtToken))
                                    await _chatProvider.AuthenticateAsync(_config!.OnvioToken, "dominioai");

                                if (string.IsNullOrWhiteSpace(_currentSessionId))
                                {
                                    string customerId = _config!.CustomerId;
                                    var sessionId = await _chatProvider.CreateSessionAsync(customerId, agentId);
                                    if (!string.IsNullOrWhiteSpace(sessionId))
                                        _currentSessionId = sessionId;
                                }

                                if (!string.IsNullOrWhiteSpace(_currentSessionId))
                                    await ConnectWebSocketAsync(_currentSessionId!);
                            }
                            catch (System.Net.Http.HttpRequestException)
                            {
                                authFailed = true;
                            }
                            catch (Exception ex) when (IsWebSocketConnectionError(ex))
                            {
                                // Falha de WebSocket: segue para o envio via HTTP
                            }
                            catch (Exception)
                            {
                                authFailed = true;
                            }
                        }
                    }

                    if (authFailed)
                    {
                        InvokeOnUI(() =>
                        {
                            if (!isPlanejadorFlow)
                                _chatUIHelper.HideTypingIndicator(webBrowser1);
                            if (isPlanejadorFlow)
                                _chatUIHelper.HideUploadStatusIndicator(webBrowser1);
                            ShowSendErrorInChat(BuildErrorDetail("Falha na autenticação. Verifique suas credenciais e tente novamente."));
                            UpdateButtonState();
                        });
                        return;
                    }

                    if (_webSocketProvider != null && _webSocketProvider.IsConnected)
                    {
                        if (!isPlanejadorFlow)
                            InvokeOnUI(() => _chatUIHelper.SetTypingIndicatorText(webBrowser1, "Pensando"));
                        await _webSocketProvider.SendAgentRequestAsync(_currentSessionId!, message, fileUrls);
                        return;
                    }

                    if (!isPlanejadorFlow)
                        InvokeOnUI(() => _chatUIHelper.SetTypingIndicatorText(webBrowser1, "Enviando via canal alternativo"));

                    var response = await _chatProvider!.SendMessageAsync(message, agentId, null, _config?.CustomerId, _currentSessionId, fileUrls);
                    if (response.Success && !string.IsNullOrEmpty(response.SessionId))
                        _currentSessionId = response.SessionId;

                    // Without a message id from the response, a fresh GUID keeps the bubble unique
                    // in the DOM.
                    _streamingState.CurrentStreamingId = response?.IdMensagem ?? Guid.NewGuid().ToString();
                    InvokeOnUI(() =>
                    {
                        if (isPlanejadorFlow)
                            _chatUIHelper.HideUploadStatusIndicator(webBrowser1);

                        if (response != null && response.Success && !string.IsNullOrEmpty(response.Message))
                        {
                            string msg = DataTransformer.DecodeHtmlEntities(response.Message);
                            msg = DataTransformer.CleanUnicodeCharacters(msg);
                            // The end of the reply is trimmed when it repeats the user's own
                            // message.
                            msg = BelviLor.Core.Utils.StringUtils.StripTrailingSubstring(msg, _lastUserMessageSent);

                            if (_config?.ChatUIStyle == ChatUIStyle.Rubricas && _chatUIHelper.ContentHasRubrica(msg))
                            {
                                var rubricaJson = RubricaResponseParser.ExtractAndBuildNormalizedJson(msg);
                                if (!string.IsNullOrEmpty(rubricaJson))
                                    _chatUIHelper.SetPendingRubricaFromStreaming(msg, _streamingState.CurrentStreamingId, rubricaJson);
                            }

                            if (!isPlanejadorFlow)
                                _chatUIHelper.HideTypingIndicator(webBrowser1);
                            _chatUIHelper.UpdateStreamingMessage(webBrowser1, _streamingState.CurrentStreamingId, msg, isComplete: true);
                            SetApiMessageIdOnDom(_streamingState.CurrentStreamingId, response.AgentMessageId);

                            if (_config?.ChatUIStyle == ChatUIStyle.Formulas && ChatStyleFormulas.HasActualFormulaContent(msg))
                            {
                                _lastAssistantMessageHadFormulaWarning = true;
                            }

                            UpdateButtonState();
                            TryEnableChatInput();
                            return;
                        }

                        if (!isPlanejadorFlow)
                            _chatUIHelper.HideTypingIndicator(webBrowser1);
                        if (response != null && !response.Success)
                            _chatUIHelper.ShowServerErrorAndClose(webBrowser1, null, true);
                        UpdateButtonState();
                    });
                }
                catch (Exception ex)
                {
                    InvokeOnUI(() =>
                    {
                        if (!isPlanejadorFlow)
                            _chatUIHelper.HideTypingIndicator(webBrowser1);
                        if (isPlanejadorFlow)
                            _chatUIHelper.HideUploadStatusIndicator(webBrowser1);
                        ShowSendErrorInChat(BuildErrorDetail(ex.Message));
                        UpdateButtonState();
                    });
                }
            });
        }

        private void ReportSuggestionPdf_Click(object sender, EventArgs e)
        {
            if (_chatUIHelper == null)
                return;

            var (success, errorMessage) = ChatReportPdfExporter.TryExportLastReportToPdf(
                _chatUIHelper, webBrowser1, System.Reflection.Assembly.GetExecutingAssembly());
            if (!success && !string.IsNullOrEmpty(errorMessage))
            {
                _chatUIHelper.ShowError(webBrowser1, errorMessage!);
            }
        }

        /// <summary>
        /// Exporta somente o balão de mensagem que contém o botão de salvar.
        /// Controle de _exportandoPdfBalao evita exportações simultâneas.
        /// </summary>
        private void SaveSingleMessagePdf()
        {
            // The flag blocks re-entrant exports while one is running. The finally block always
            // releases it.
            if (_chatUIHelper == null || _exportandoPdfBalao)
                return;

            _exportandoPdfBalao = true;
            try
            {
                var (success, errorMessage) = ChatReportPdfExporter.TryExportSingleMessageToPdf(
                    _chatUIHelper, webBrowser1, System.Reflection.Assembly.GetExecutingAssembly());
                if (!success && !string.IsNullOrEmpty(errorMessage))
                {
                    _chatUIHelper.ShowError(webBrowser1, errorMessage!);
                }
            }
            finally
            {
                _exportandoPdfBalao = false;
            }
        }

        // "Salvar conversa" (com ou sem acento) deve exportar o último relatório para PDF em vez de ser
        // enviado como mensagem ao agente.
        private bool IsSaveReportPdfCommand(string? message)
        {
            if (string.IsNullOrWhiteSpace(message))
                return false;
            // The text is lower-cased, accents are removed (the FormD split drops combining marks)
            // and spaces are collapsed. "  Salvar   Conversa " and "salvar conversa" both match.
            var normalized = message!.Trim().ToLowerInvariant();
            try
            {
                // Remove acentos (NFD + remove combining marks)
                var sb = new System.Text.StringBuilder(normalized.Length);
                var fd = normalized.Normalize(System.Text.NormalizationForm.FormD);
                foreach (var ch in fd)
                {
                    if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(ch) != System.Globalization.UnicodeCategory.NonSpacingMark)
                        sb.Append(ch);
                }
                normalized = sb.ToString().Normalize(System.Text.NormalizationForm.FormC);
            }
            catch
            {
                /* se a normalização falhar, segue com a string original */
            }
            normalized = System.Text.RegularExpressions.Regex.Replace(normalized, @"\s+", " ").Trim();
            return string.Equals(normalized, "salvar conversa", StringComparison.Ordinal);
        }

        private bool TryHandleDashboardUserSend(string trimmedMessage, string clearInputScript)
        {
            if (_config?.ChatUIStyle != ChatUIStyle.Dashboard)
                return false;

            Action enableChat = () =>
            {
                try { webBrowser1.Document?.InvokeScript("eval", new object[] { ChatInputScripts.GetEnableChatScript() }); }
                catch { /* ignore */ }
            };

            return _chatUIHelper.TryHandleDashboardUserMessage(
                webBrowser1,
                trimmedMessage,
                clearInputScript,
                enableChat,
                ValidateContent,
                SendMessageFromScript);
        }

        /// <summary>
        /// Event handler para botão Enviar
        /// </summary>
        private void SendButton_Click(object? sender, EventArgs e)
        {
            if (_isSendingMessage || _webSocketConnecting)
                return;

            try
            {
                string message = null!;

                try
                {
                    var result = webBrowser1.Document?.InvokeScript("eval", new object[] { ChatInputScripts.GetGetChatInputValueScript() });
                    message = (result as string) ?? "";
                }
                catch
                {
                    message = "";
                }

                if (string.IsNullOrEmpty(message))
                {
                    var messageElement = webBrowser1.Document?.GetElementById("chatInput");
                    if (messageElement != null)
                    {
                        message = (messageElement.InnerText ?? messageElement.GetAttribute("value") ?? "").Trim();
                    }
                }

                var placeholder = GetPersonalizationValue(p => p.Placeholder, "Pergunte ao Assistente Domínio IA");
                // A value equal to the placeholder or to "Conectando..." is the field's
                // placeholder text, not typed input.
                if (string.IsNullOrWhiteSpace(message) 
                    || string.Equals(message, placeholder, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(message, "Conectando...", StringComparison.OrdinalIgnoreCase))
                    return;

                var messageElementCheck = webBrowser1.Document?.GetElementById("chatInput");
                if (messageElementCheck == null)
                    return;

                string trimmed = message.Trim();

                if (IsSaveReportPdfCommand(trimmed))
                {
                    // Limpar o input e exportar o último relatório para PDF em vez de enviar ao agente
                    try
                    {
                        var clearScript = ChatInputScripts.GetClearInputAndSetPlaceholderScript(placeholder);
                        webBrowser1.Document!.InvokeScript("eval", new object[] { clearScript });
                    }
                    catch
                    {
                        // Ignorar erros de DOM: a exportação ainda deve acontecer.
                    }
                    SaveReportPdf();
                    return;
                }

                string clearInputScript = ChatInputScripts.GetClearInputAndSetPlaceholderScript(placeholder);
                webBrowser1.Document!.InvokeScript("eval", new object[] { clearInputScript });

                try
                {
                    webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetSetChatInputEnabledOnlyScript(false) });
                }
                catch
                {
                    // Ignorar
                }

                // This returns 'true' when the last assistant bubble has both a formula block and
                // a confirmation prompt.
                const string lastAssistantRubricaActionsScript = "(function(){ var msgs = document.querySelectorAll('.chat-message.assistant'); if (!msgs.length) return 'false'; var mc = msgs[msgs.length-1].querySelector('.message-content'); if (!mc || !mc.innerHTML) return 'false'; var h = mc.innerHTML; var temRubrica = h.indexOf('formula-container') >= 0; var temQuest = h.indexOf('Podemos seguir') >= 0 || h.indexOf('alert-quest') >= 0; return (temRubrica && temQuest) ? 'true' : 'false'; })();";

                // This returns the HTML of the newest assistant bubble that has a rubrica block,
                // or an empty string.
                const string lastAssistantRubricaContentScript = "(function(){ var msgs = document.querySelectorAll('.chat-message.assistant'); if (!msgs.length) return ''; for (var i = msgs.length - 1; i >= 0; i--) { var mc = msgs[i].querySelector('.message-content'); if (mc && mc.innerHTML && mc.innerHTML.indexOf('RUBRICA_BLOCK') >= 0) return mc.innerHTML; } return ''; })();";

                // Modo Rubricas: comandos de validação/aplicação/buscar fórmula (tratados antes do envio normal)
                if (_config != null && _config.ChatUIStyle == ChatUIStyle.Rubricas
                    && _chatUIHelper!.TryHandleRubricaUserMessage(webBrowser1, trimmed, lastAssistantRubricaActionsScript, lastAssistantRubricaContentScript, placeholder, clearInputScript, Apply, ValidateContent, DisableChat, SendMessageFromScript))
                    return;

                // Fluxo dashboard
                if (TryHandleDashboardUserSend(trimmed, clearInputScript))
                    return;

                webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetClearInputDisableAndSetPlaceholderScript(placeholder) });
                _lastAssistantMessageHadFormulaWarning = false;
                SendMessageFromScript(message.Trim());
            }
            catch (Exception ex)
            {
                _chatUIHelper.ShowError(webBrowser1, $"Erro ao enviar mensagem: {ex.Message}");
            }
        }

        /// <summary>
        /// Inicializa a UI do chat
        /// </summary>
        private void InitializeChatUI()
        {
            // Garantir que o DOM foi totalmente carregado
            System.Threading.Thread.Sleep(100);

            // Atualizar estado do botão
            UpdateButtonState();

            // Reatualizar estado do botão após o carregamento
            var timer = new Timer();
            timer.Interval = 500;
            timer.Tick += (s, args) =>
            {
                UpdateButtonState();
                timer.Stop();
                timer.Dispose();
            };
            timer.Start();
        }

        /// <summary>
        /// Garante autenticação, sessão e conexão ao WebSocket antes de liberar o envio de mensagens.
        /// </summary>
        private async System.Threading.Tasks.Task EnsureSessionWithDefaultsAsync()
        {
            if (_config == null || _chatProvider == null)
                return;

            // Sem token: exibir erro no campo de mensagens
            if (string.IsNullOrWhiteSpace(_config.OnvioToken))
            {
                InvokeOnUI(() =>
                {
                    SetConnectionStatusIndicator("disconnected");
                    _chatUIHelper?.ShowServerErrorAndClose(webBrowser1, "Token de autenticação não configurado. Configure o OnvioToken para utilizar o chat.", true,
                        new ChatResponse { HttpStatusCode = 401 });
                });
                return;
            }

            string? customerId = _config.CustomerId;
            string? agentId = _config.EffectiveAgentId ?? ChatPersonalization.GetAgentIdForStyle(_config.ChatUIStyle);
            // A missing customer or agent id stops setup silently, and _waitingWebSocketConnection
            // is left as it was.
            if (string.IsNullOrWhiteSpace(customerId))
                return;
            if (string.IsNullOrWhiteSpace(agentId))
                return;

            // Aguardar conexão WebSocket (+ fallback) antes de permitir envio de mensagens
            _waitingWebSocketConnection = true;

            // Mostrar estado de conexão na pill de status e manter o input desabilitado até sessão + WS estarem prontos
            InvokeOnUI(() =>
            {
                DisableChatInput();
                SetConnectionStatusIndicator("connecting");
            });

            bool sessaoOk = false;
            try
            {
                await _chatProvider.AuthenticateAsync(_config.OnvioToken, "dominioai");
                var sessionId = await _chatProvider.CreateSessionAsync(customerId!, agentId!);
                if (!string.IsNullOrWhiteSpace(sessionId))
                    _currentSessionId = sessionId;
                sessaoOk = !string.IsNullOrWhiteSpace(_currentSessionId);

                // Tentativa inicial de WebSocket absorvendo falha (a sessão já foi criada com sucesso)
                if (!HasExceededWebSocketRetries)
                {
                    try { await ConnectWebSocketAsync(_currentSessionId!); }
                    catch (Exception) { /* será reprocessado pelo fluxo de retry posterior */ }
                }

                // The wait flag is cleared before enabling, otherwise TryEnableChatInput and
                // UpdateButtonState would do nothing.
                _waitingWebSocketConnection = false;
                InvokeOnUI(() =>
                {
                    if (_webSocketProvider == null || !_webSocketProvider.IsConnected)
                        SetConnectionStatusIndicator("disconnected");
                    // else: ConnectWebSocketAsync já marcou "connected" em caso de sucesso

                    TryEnableChatInput();
                    UpdateButtonState();

                    // Enviar mensagem automática assim que houver sessão válida
                    if (!string.IsNullOrWhiteSpace(_currentSessionId) && IsControlAndDocumentAvailable())
                    {
                        var styleForAutoMessage = _config?.ChatUIStyle ?? ChatUIStyle.Padrao;
                        string? autoMessage = _chatUIHelper?.GetAutoInitialMessage(_config?.Submode);
                        
                        // Mostrar mensagem de boas-vindas APENAS quando NÃO houver mensagem automática nem fluxo de anexo/mensagem inicial
                        if (string.IsNullOrEmpty(autoMessage) &&
                            !ChatPersonalization.IsStyleWithInitialMessageFlow(styleForAutoMessage) &&
                            !ChatPersonalization.IsStyleWithAutoAttach(styleForAutoMessage))
                        {
                        _chatUIHelper?.ShowWelcomeMessage(webBrowser1);
                        }
                        
                        // Enviar mensagem automática em paralelo
                        if (!string.IsNullOrEmpty(autoMessage))
                        {
                            _ = System.Threading.Tasks.Task.Run(async () =>
                            {
                                // The automatic message waits 1 s after the UI is enabled before
                                // it is sent.
                                await System.Threading.Tasks.Task.Delay(1000);
                                if (!IsDisposed)
                                {
                                    InvokeOnUI(() => _chatUIHelper?.ShowTypingIndicator(webBrowser1, "Pensando"));
                                    await SendMessageToAgentAsync(autoMessage);
                                }
                            });
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                _waitingWebSocketConnection = false;
                var errorDetail = ex.Message?.Trim();
                InvokeOnUI(() =>
                {
                    SetConnectionStatusIndicator("disconnected");
                    TryEnableChatInput();
                    // Atualizar UI para refletir erro durante inicialização
                    if (!sessaoOk && IsControlAndDocumentAvailable() && _chatUIHelper != null)
                    {
                        _chatUIHelper.ShowServerErrorAndClose(webBrowser1, errorDetail, true);
                    }
                });
            }
        }

        /// <summary>
        /// Preenche campos ocultos com textos padrão do JavaScript
        /// </summary>
        private void PopulateDefaultTexts()
        {
            if (!IsControlAndDocumentAvailable())
                return;

            try
            {
                webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetPopulateDefaultTextsScript() });
            }
            catch
            {
                // Silenciosamente ignorar erro ao popular textos padrão
            }
        }

        /// <summary>
        /// Desabilita o input do chat enquanto está conectando ao servidor
        /// </summary>
        private void DisableChatInput()
        {
            if (!IsControlAndDocumentAvailable())
                return;

            try
            {
                webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetDisableChatInputConnectingScript() });
            }
            catch
            {
                // Silenciosamente ignorar erro ao desabilitar input
            }
        }

        #region WebSocket Methods

        /// <summary>
        /// Verifica se o limite de tentativas foi atingido (3x)
        /// </summary>
        private bool HasExceededWebSocketRetries => _webSocketConnectionFailures >= MaxWebSocketRetries;

        /// <summary>
        /// Conecta ao WebSocket e configura autenticação.
        /// Se falhar, incrementa contador de falhas para controlar retries.
        /// </summary>
        private async System.Threading.Tasks.Task ConnectWebSocketAsync(string sessionId)
        {
            // Re-entrant calls return at once. _webSocketConnecting also blocks SendButton_Click
            // and SendMessageFromScript during the attempt.
            if (_webSocketConnecting || _webSocketProvider == null || string.IsNullOrWhiteSpace(sessionId))
                return;

            if (HasExceededWebSocketRetries)
                return;

            _webSocketConnecting = true;
            InvokeOnUI(() => SetConnectionStatusIndicator("connecting"));

            try
            {
                string? jwt = _chatProvider!.JwtToken;
                
                // Se não tiver token, tentar autenticar
                if (string.IsNullOrWhiteSpace(jwt))
                {
                    jwt = await _chatProvider.AuthenticateAsync(_config!.OnvioToken, "dominioai");
                }

                if (string.IsNullOrWhiteSpace(jwt))
                    throw new InvalidOperationException("Autenticação falhou: token não recebido.");

                await _webSocketProvider.ConnectAsync(jwt);
                await _webSocketProvider.SubscribeSessionAsync(sessionId);
                
                // A success resets the failure count, so a later drop gets the full three retries
                // again.
                _webSocketConnectionFailures = 0; // Sucesso: resetar contador
                InvokeOnUI(() => SetConnectionStatusIndicator("connected"));
            }
            catch (Exception)
            {
                // Each failure counts toward MaxWebSocketRetries. The exception is rethrown so
                // callers can fall back to HTTP.
                _webSocketConnectionFailures++;
                throw;
            }
            finally
            {
                _webSocketConnecting = false;
            }
        }

        /// <summary>
        /// Manipula resposta recebida via WebSocket
        /// </summary>
        private void HandleWebSocketAgentResponse(object? sender, AgentResponseEventArgs e)
        {
            InvokeOnUI(() =>
            {
                // Ignorar chunks de requests cancelados pelo usuario
                if (!string.IsNullOrEmpty(e.RequestId) && _cancelledRequestIds.Contains(e.RequestId!))
                    return;

                // Primeiro chunk de um requestId desconhecido com cancelamento pendente: absorve o cancelamento
                bool firstSeenId = !string.IsNullOrEmpty(e.RequestId) && !_activeRequestIds.Contains(e.RequestId!);
                if (firstSeenId && _pendingCancelCount > 0)
                {
                    _cancelledRequestIds.Add(e.RequestId!);
                    _pendingCancelCount--;
                    // This caps the cancelled set at 100 entries. When the cap is passed the set
                    // is cleared, but the id just added is kept so its remaining chunks stay
                    // suppressed.
                    if (_cancelledRequestIds.Count > 100) { _cancelledRequestIds.Clear(); _cancelledRequestIds.Add(e.RequestId!); }
                    return;
                }
                if (firstSeenId)
                    _activeRequestIds.Add(e.RequestId!);
                // Mensagem final remove o requestId da lista de requests ativos
                if (e.IsFinal && !string.IsNullOrEmpty(e.RequestId))
                    _activeRequestIds.Remove(e.RequestId!);

                if (!e.IsFinal && e.IsThinking)
                {
                    string indicatorText = BuildThinkingIndicatorText(e);
                    if (!string.IsNullOrEmpty(indicatorText))
                        _chatUIHelper.SetTypingIndicatorText(webBrowser1, indicatorText);
                    return;
                }

                if (!e.IsFinal)
                {
                    // Streaming: acumula e exibe imediatamente
                    if (e.Status == "success" && !string.IsNullOrEmpty(e.Content))
                    {
                        // Usar requestId como referência de mensagem
                        string messageId = e.RequestId ?? _streamingState.CurrentStreamingId ?? Guid.NewGuid().ToString();
                        // A new requestId starts a new bubble and resets the accumulated text.
                        // Chunks with the same id are appended.
                        if (_streamingState.CurrentStreamingId != messageId)
                        {
                            _streamingState.CurrentStreamingId = messageId;
                            _streamingState.AccumulatedContent = string.Empty;
                        }
                        
                        // Decodificar entidades HTML e limpar caracteres Unicode antes de acumular
                        var contentToAdd = DataTransformer.DecodeHtmlEntities(e.Content) ?? string.Empty;
                        contentToAdd = DataTransformer.CleanUnicodeCharacters(contentToAdd) ?? string.Empty;
                        
                        _streamingState.AccumulatedContent += contentToAdd;
                        
                        // Remover indicador imediatamente quando começa o streaming
                        try
                        {
                            webBrowser1.Document?.InvokeScript("eval", new object[] { "try { var ma = document.getElementById('messagesArea'); if (ma) { var inds = ma.querySelectorAll('.typing-indicator, .typing-indicator-new'); for (var i = 0; i < inds.length; i++) { if (inds[i] && inds[i].parentNode) inds[i].parentNode.removeChild(inds[i]); } } } catch(e) {}" });
                        }
                        catch
                        {
                            // Ignorar erros
                        }
                        
                        // Exibe mensagem acumulada até agora
                        _chatUIHelper.UpdateStreamingMessage(webBrowser1, messageId, _streamingState.AccumulatedContent, isComplete: false);
                    }
                    return;
                }

                // Mensagem final
                _streamingState.AccumulatedContent = string.Empty;

                // Final com content vazio e sem erro: nada a renderizar
                if (e.Status == "success" && string.IsNullOrEmpty(e.Content) && string.IsNullOrEmpty(e.ErrorMessage))
                {
                    return;
                }

                // AutoAttach: se houver resposta pendente aguardada, delega e não renderiza
                if (_autoAttachSender != null)
                {
                    bool success = e.Status == "success" && string.IsNullOrEmpty(e.ErrorMessage);
                    string content = e.Content ?? (success ? string.Empty : (e.ErrorMessage ?? "Erro"));
                    var response = new ChatResponse { Success = success, Message = content, Error = success ? null : (e.ErrorMessage ?? e.ErrorCode) };
                    if (_autoAttachSender.TryCompletePendingResponse(response))
                        return;
                }

                _chatUIHelper.HideTypingIndicator(webBrowser1);
                if (ChatPersonalization.HideUploadStatusWhenAgentResponseCompletes(_config?.ChatUIStyle ?? ChatUIStyle.Padrao))
                    _chatUIHelper.HideUploadStatusIndicator(webBrowser1);

                // Exibir mensagem final (atualiza a que já foi criada ou cria nova)
                if (e.Status == "success" && !string.IsNullOrEmpty(e.Content))
                {
                    // Decodificar entidades HTML e limpar caracteres Unicode antes de exibir
                    var decodedContent = DataTransformer.DecodeHtmlEntities(e.Content) ?? string.Empty;
                    decodedContent = DataTransformer.CleanUnicodeCharacters(decodedContent) ?? string.Empty;
                    decodedContent = BelviLor.Core.Utils.StringUtils.StripTrailingSubstring(decodedContent, _lastUserMessageSent);

                    string messageId = e.RequestId ?? Guid.NewGuid().ToString();
                    _streamingState.CurrentStreamingId = messageId;
                    if (_config?.ChatUIStyle == ChatUIStyle.Rubricas && _chatUIHelper!.ContentHasRubrica(decodedContent))
                    {
                        var rubricaJson = RubricaResponseParser.ExtractAndBuildNormalizedJson(decodedContent);
                        if (!string.IsNullOrEmpty(rubricaJson))
                            _chatUIHelper!.SetPendingRubricaFromStreaming(decodedContent, messageId, rubricaJson);
                    }
                    _chatUIHelper.UpdateStreamingMessage(webBrowser1, messageId, decodedContent, isComplete: true, inputTokens: e.InputTokens, outputTokens: e.OutputTokens);
                    // The API message id is attached to the bubble so feedback can refer to it.
                    // MessageId is used, falling back to RequestId.
                    SetApiMessageIdOnDom(messageId, e.MessageId ?? e.RequestId);

                    // Modo Fórmulas: só mantém aviso de fórmula quando há bloco/código de fórmula na mensagem
                    if (_config?.ChatUIStyle == ChatUIStyle.Formulas && ChatStyleFormulas.HasActualFormulaContent(decodedContent!))
                    {
                        _lastAssistantMessageHadFormulaWarning = true;
                    }
                }
                else
                {
                    // Resposta de erro: exibe mensagem de erro do servidor
                    var errMsg = !string.IsNullOrEmpty(e.ErrorMessage) ? e.ErrorMessage : null;
                    _chatUIHelper!.ShowServerErrorAndClose(webBrowser1,
                        BuildErrorDetail(errMsg), true);
                    _isSendingMessage = false;
                    _isAutoMessageSending = false;
                    UpdateButtonState();
                    return;
                }

                _isSendingMessage = false;
                _isAutoMessageSending = false;
                UpdateButtonState();
                TryEnableChatInput();
            });
        }

        private static string? BuildThinkingIndicatorText(AgentResponseEventArgs e)
        {
            string? label = e?.Label?.Trim();
            string? step = e?.Step?.Trim();
            string? actionGroupName = e?.ActionGroupName?.Trim();

            // Without an explicit label, the step name is mapped to a fixed Portuguese label. An
            // unknown step gives null, and the indicator text stays unchanged.
            if (string.IsNullOrEmpty(label) && !string.IsNullOrEmpty(step))
                label = MapThinkingStepToLabel(step);

            if (string.IsNullOrEmpty(label))
                return null;

            // During action-group steps the group name is appended unless the label already
            // contains it. For example, "Executando ação" becomes "Executando ação: X".
            if (!string.IsNullOrEmpty(actionGroupName) &&
                string.Equals(step, "action_group_invocation", StringComparison.OrdinalIgnoreCase) &&
                label!.IndexOf(actionGroupName, StringComparison.OrdinalIgnoreCase) < 0)
            {
                label = $"{label}: {actionGroupName}";
            }

            return label;
        }

        private static string? MapThinkingStepToLabel(string step)
        {
            switch (step)
            {
                case "pre_processing":
                    return "Validando solicitação";
                case "knowledge_base_query":
                    return "Consultando base de conhecimento";
                case "action_group_invocation":
                    return "Executando ação";
                case "agent_collaborator":
                    return "Coordenando com agente especialista";
                case "finish":
                    return "Finalizando resposta";
                case "knowledge_base_observation":
                    return "Base de conhecimento consultada";
                case "action_group_observation":
                    return "Ação concluída";
                case "reprompt":
                    return "Refinando análise";
                case "ask_user":
                    return "Aguardando informação do usuário";
                case "post_processing":
                    return "Formatando resposta";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Fallback: envia mensagem via HTTP quando WebSocket não está disponível.
        /// Retorna (success, errorDetail). Se success=false, errorDetail contém o motivo para exibir no frontend.
        /// </summary>
        private async System.Threading.Tasks.Task<(bool success, string? errorDetail)> SendViaHttpFallbackAsync(string message, string[]? fileUrls)
        {
            string customerId = _config!.CustomerId;
            string agentId = _config.EffectiveAgentId ?? ChatPersonalization.GetAgentIdForStyle(_config.ChatUIStyle);

            var response = await _chatProvider!.SendMessageAsync(message, agentId, null, customerId, _currentSessionId, fileUrls);
            if (!response.Success)
            {
                return (false, response.Message);
            }

            if (!string.IsNullOrEmpty(response.SessionId))
                _currentSessionId = response.SessionId;

            // Decodificar entidades HTML e limpar caracteres Unicode para exibição limpa
            string msg = DataTransformer.DecodeHtmlEntities(response.Message) ?? string.Empty;
            msg = DataTransformer.CleanUnicodeCharacters(msg) ?? string.Empty;
            msg = BelviLor.Core.Utils.StringUtils.StripTrailingSubstring(msg, _lastUserMessageSent);

            string streamingId = response.IdMensagem ?? Guid.NewGuid().ToString();
            InvokeOnUI(() =>
            {
                _chatUIHelper.HideTypingIndicator(webBrowser1);
                if (ChatPersonalization.HideUploadStatusWhenAgentResponseCompletes(_config?.ChatUIStyle ?? ChatUIStyle.Padrao))
                    _chatUIHelper.HideUploadStatusIndicator(webBrowser1);
                _streamingState.CurrentStreamingId = streamingId;

                // Rubricas: detectar bloco de rubrica e guardar como pendente
                if (_config?.ChatUIStyle == ChatUIStyle.Rubricas && _chatUIHelper.ContentHasRubrica(msg))
                {
                    var rubricaJson = RubricaResponseParser.ExtractAndBuildNormalizedJson(msg);
                    if (!string.IsNullOrEmpty(rubricaJson))
                        _chatUIHelper.SetPendingRubricaFromStreaming(msg, streamingId, rubricaJson);
                }

                _chatUIHelper.UpdateStreamingMessage(webBrowser1, streamingId, msg, isComplete: true);
                SetApiMessageIdOnDom(streamingId, response.AgentMessageId);

                // Só mantém aviso de fórmula quando há bloco/código de fórmula na mensagem
                if (_config?.ChatUIStyle == ChatUIStyle.Formulas && ChatStyleFormulas.HasActualFormulaContent(msg))
                {
                    _lastAssistantMessageHadFormulaWarning = true;
                }

                // The HTTP fallback succeeded, so the pill is marked disconnected because the main
                // socket is not in use.
                SetConnectionStatusIndicator("disconnected");
                UpdateButtonState();
                TryEnableChatInput();
            });
            return (true, null);
        }

        /// <summary>
        /// Manipula mudança de estado da conexão WebSocket
        /// </summary>
        private void OnWebSocketConnectionStateChanged(object? sender, WebSocketConnectionEventArgs e)
        {
            InvokeOnUI(() =>
            {
                // A disconnect reported during ConnectWebSocketAsync is ignored, so the pill keeps
                // showing "connecting" until the attempt finishes.
                if (e.IsConnected)
                    SetConnectionStatusIndicator("connected");
                else if (!_webSocketConnecting)
                    SetConnectionStatusIndicator("disconnected");
                // Se _webSocketConnecting, deixa no estado "connecting" até ConnectWebSocketAsync finalizar
            });
        }

        /// <summary>
        /// Manipula erros do WebSocket
        /// </summary>
        private void OnWebSocketError(object? sender, WebSocketErrorEventArgs e)
        {
            InvokeOnUI(() =>
            {
                SetConnectionStatusIndicator("disconnected");
            });
        }

        /// <summary>
        /// Atualiza o indicador visual de conexão.
        /// Persiste o estado em campo para reaplicar após reloads do documento.
        /// </summary>
        private void SetConnectionStatusIndicator(string status)
        {
            // Any value other than "connected" or "connecting" is stored as "disconnected". The
            // stored value is reapplied after a document reload.
            string normalized = string.Equals(status, "connected", StringComparison.OrdinalIgnoreCase) ? "connected"
                : string.Equals(status, "connecting", StringComparison.OrdinalIgnoreCase) ? "connecting"
                : "disconnected";
            _connectionStatusState = normalized;

            // The state is saved before the document check, so a call made while no document is
            // loaded still takes effect on the next DocumentCompleted.
            if (!IsControlAndDocumentAvailable())
                return;

            string labelText = normalized == "connected" ? "Conectado"
                : normalized == "connecting" ? "Conectando"
                : "Desconectado";

            try
            {
                webBrowser1.Document.InvokeScript("eval",
                    new object[] { ChatInputScripts.GetSetConnectionStatusScript(normalized, labelText) });
            }
            catch
            {
                // Silenciosamente ignorar (documento recarregando, etc.)
            }
        }

        /// <summary>
        /// Aplica a visibilidade da pill de status conforme o flag <see cref="AIChatConfig.ShowConnectionStatusPill"/>.
        /// </summary>
        private void ApplyConnectionStatusVisibility()
        {
            if (!IsControlAndDocumentAvailable())
                return;

            bool visible = _config?.ShowConnectionStatusPill ?? false;
            try
            {
                webBrowser1.Document.InvokeScript("eval",
                    new object[] { ChatInputScripts.GetSetConnectionStatusVisibilityScript(visible) });
            }
            catch
            {
                // Silenciosamente ignorar (documento recarregando, etc.)
            }
        }

        /// <summary>
        /// Verifica se a exceção é de conexão WebSocket/servidor e deve ser tratada no frontend
        /// </summary>
        private static bool IsWebSocketConnectionError(Exception ex)
        {
            // These exceptions mean the socket is unreachable, and callers fall back to HTTP. Any
            // other exception is treated as an authentication or HTTP failure.
            if (ex is System.Net.WebSockets.WebSocketException) return true;
            if (ex is OperationCanceledException) return true;
            if (ex is TimeoutException) return true;
            if (ex is InvalidOperationException ioe && ioe.InnerException != null &&
                (ioe.InnerException is System.Net.WebSockets.WebSocketException ||
                 ioe.InnerException is System.Net.Sockets.SocketException ||
                 ioe.InnerException is OperationCanceledException)) return true;
            return false;
        }

        /// <summary>
        /// Retorna a mensagem amigável padrão para falha de comunicação.
        /// </summary>
        private static string? BuildErrorDetail(string? detail) => MsgErroComunicacaoWebSocket;

        /// <summary>Mensagem exibida ao usuário em qualquer falha de comunicação.</summary>
        private const string MsgErroComunicacaoWebSocket = "Não foi possível enviar sua mensagem ao provedor de IA. Por favor, tente novamente em alguns segundos. Se o problema persistir, entre em contato com o suporte técnico.";

        /// <summary>
        /// Exibe a mensagem de erro de envio no chat (balão padrão), esconde typing e marca status desconectado.
        /// </summary>
        private void ShowSendErrorInChat(string? detail = null)
        {
            _chatUIHelper?.HideTypingIndicator(webBrowser1);
            SetConnectionStatusIndicator("disconnected");
            _chatUIHelper?.ShowSendError(webBrowser1, detail);
        }

        /// <summary>
        /// Restaura a mensagem no campo de entrada (usado quando o envio falha ou é cancelado).
        /// </summary>
        private void RestoreMessageToInput(string message)
        {
            if (string.IsNullOrWhiteSpace(message) || !IsControlAndDocumentAvailable())
                return;
            try
            {
                webBrowser1.Document.InvokeScript("eval",
                    new object[] { ChatInputScripts.GetRestoreMessageToInputScript(message) });
            }
            catch { /* silenciar */ }
        }

        /// <summary>
        /// Habilita o chat quando não há conexão pendente
        /// </summary>
        private void TryEnableChatInput()
        {
            // Input stays disabled during the initial connection. Enabling it here would let a
            // message be sent before a session exists.
            if (_waitingWebSocketConnection)
                return;
            if (!IsControlAndDocumentAvailable())
                return;

            try
            {
                var placeholder = GetPersonalizationValue(p => p.Placeholder, "Pergunte ao Assistente Domínio IA");
                webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetEnableInputWithPlaceholderScript(placeholder) });
            }
            catch
            {
                // Ignorar erros
            }
        }
        #endregion

        /// <summary>
        /// Atualiza o estado do botão de envio e do input
        /// </summary>
        public void UpdateButtonState()
        {
            try
            {
                // While the WebSocket connection is awaited, the button state is left alone.
                // EnsureSessionWithDefaultsAsync clears the flag and calls this again.
                if (_waitingWebSocketConnection)
                    return;

                if (webBrowser1.Document == null || webBrowser1.Document.Body == null)
                    return;

                // Substituição confirmada bloqueia o envio, exceto no modo Fórmulas com submode "1"
                bool bloquearPorSubstituicaoConfirmada = !(_config?.ChatUIStyle == ChatUIStyle.Formulas && _config?.Submode == "1") && _formulaSubstitutionSuccess;
                bool sendEnabled = (_config != null)
                    && !bloquearPorSubstituicaoConfirmada
                    && !(_chatUIHelper?.GetRubricaCadastroPendente() ?? false);
                var placeholder = GetPersonalizationValue(p => p.Placeholder, "Pergunte ao Assistente Domínio IA");

                if (sendEnabled)
                {
                    string setSendButtonStateScript = ChatInputScripts.GetSetSendButtonEnabledScript(true);
                    if (!string.IsNullOrEmpty(setSendButtonStateScript))
                        webBrowser1.Document.InvokeScript("eval", new object[] { setSendButtonStateScript });
                    webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetSetInputEnabledWithPlaceholderScript(placeholder) });
                }
                else
                {
                    webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetSetButtonStateDisabledScript(placeholder) });
                }

                _attachmentHandler?.ApplyAttachButtonState(sendEnabled);
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros
            }
        }

        /// <summary>
        /// Ajusta a área de mensagens scrollável via script.
        /// </summary>
        private void AdjustMessagesAreaHeight()
        {
            if (!IsDisposed && !Disposing && webBrowser1 != null && !webBrowser1.IsDisposed && webBrowser1.Document != null && webBrowser1.Height > 0)
            {
                try
                {
                    string adjustScript = ChatInputScripts.GetAdjustMessagesAreaHeightScript();
                    webBrowser1.Document.InvokeScript("eval", new object[] { adjustScript });
                }
                catch
                {
                    // Silenciosamente ignorar erros ao ajustar altura
                }
            }
        }

        /// <summary>
        /// Método para ser chamado pelo JavaScript quando uma mensagem é enviada
        /// </summary>
        public void SendMessageFromScript(string message)
        {
            if (string.IsNullOrWhiteSpace(message))
                return;

            // "Salvar conversa" exporta o último relatório em vez de ser enviado ao agente
            if (IsSaveReportPdfCommand(message))
            {
                InvokeOnUI(() => SaveReportPdf());
                return;
            }

            // Sending is rejected while another send or a connection is in progress. The "Salvar
            // conversa" check comes before this, so export still works during a send.
            if (_isSendingMessage || _webSocketConnecting)
                return;

            // Validar input
            if (!DataTransformer.ValidateInput(message))
            {
                InvokeOnUI(() => TryEnableChatInput());
                return;
            }

            // Validar configuração
            if (!ValidateConfigurationForSending())
            {
                InvokeOnUI(() => TryEnableChatInput());
                return;
            }

            _isSendingMessage = true;
            _lastUserMessageSent = message?.Trim();

            // Determinar indicador baseado no estado da conexão ANTES de enviar.
            bool wsEstaConectado = _webSocketProvider != null && _webSocketProvider.IsConnected;
            bool wsGaveUp = HasExceededWebSocketRetries;
            string indicatorText = wsGaveUp ? "Pensando" : (wsEstaConectado ? "Pensando" : "Reestabelecendo comunicação");

            // Exibir mensagem do usuário no chat e mostrar indicador
            InvokeOnUI(() =>
            {
                _chatUIHelper.InjectMessage(webBrowser1, "user", message, false, true);
                _chatUIHelper.ShowTypingIndicator(webBrowser1, indicatorText);
            });

            // Enviar mensagem ao agente de forma assíncrona
            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    // Every file attached in the session is sent with each message. The single
                    // last upload is used only when the session list is empty.
                    string[]? fileUrls = _sessionFileUrls != null && _sessionFileUrls.Count > 0 ? _sessionFileUrls.ToArray() :
                        (!string.IsNullOrWhiteSpace(_lastUploadedFileUrl) ? new[] { _lastUploadedFileUrl! } : null);

                    bool authFailed = false;

                    // Tentar (re)conectar WebSocket apenas se não desistiu (3x)
                    if (!wsGaveUp)
                    {
                        if (_webSocketProvider == null || !_webSocketProvider.IsConnected)
                        {
                            try
                            {
                                // Se não tiver token, tentar autenticar primeiro
                                if (string.IsNullOrWhiteSpace(_chatProvider!.JwtToken))
                                {
                                    await _chatProvider.AuthenticateAsync(_config!.OnvioToken, "dominioai");
                                }
                                
                                // Se não tiver sessão, criar uma
                                if (string.IsNullOrWhiteSpace(_currentSessionId))
                                {
                                    string customerId = _config!.CustomerId;
                                    string agentId = _config.EffectiveAgentId ?? ChatPersonalization.GetAgentIdForStyle(_config.ChatUIStyle);
                                    var sessionId = await _chatProvider.CreateSessionAsync(customerId, agentId);
                                    if (!string.IsNullOrWhiteSpace(sessionId))
                                        _currentSessionId = sessionId;
                                }

                                if (!string.IsNullOrWhiteSpace(_currentSessionId))
                                    await ConnectWebSocketAsync(_currentSessionId!);
                            }
                            catch (System.Net.Http.HttpRequestException)
                            {
                                // Erro de autenticação ou HTTP real
                                authFailed = true;
                            }
                            catch (Exception ex) when (IsWebSocketConnectionError(ex))
                            {
                                // Falha de conexão WebSocket: usa fallback HTTP (logo abaixo)
                            }
                            catch (Exception)
                            {
                                // Outros erros inesperados
                                authFailed = true;
                            }
                        }
                    }

                    if (authFailed)
                    {
                        // Erro de autenticação
                        InvokeOnUI(() =>
                        {
                            _chatUIHelper.HideTypingIndicator(webBrowser1);
                            ShowSendErrorInChat(BuildErrorDetail("Falha na autenticação. Verifique suas credenciais e tente novamente."));
                            RestoreMessageToInput(message);
                        });
                        return;
                    }

                    if (_webSocketProvider != null && _webSocketProvider.IsConnected)
                    {
                        InvokeOnUI(() => _chatUIHelper.SetTypingIndicatorText(webBrowser1, "Pensando"));
                        await _webSocketProvider.SendAgentRequestAsync(_currentSessionId!, message, fileUrls);
                        // Não chama HideTypingIndicator: o handler de resposta esconde ao receber a mensagem final
                    }
                    else
                    {
                        // WebSocket não disponível: enviar via HTTP
                        InvokeOnUI(() => _chatUIHelper.SetTypingIndicatorText(webBrowser1, "Enviando via canal alternativo"));
                        var (success, errorDetail) = await SendViaHttpFallbackAsync(message, fileUrls);
                        if (!success)
                        {
                            InvokeOnUI(() =>
                            {
                                ShowSendErrorInChat(BuildErrorDetail(errorDetail));
                                RestoreMessageToInput(message);
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    InvokeOnUI(() =>
                    {
                        ShowSendErrorInChat(BuildErrorDetail(ex.Message));
                        RestoreMessageToInput(message);
                    });
                }
                finally
                {
                    _isSendingMessage = false;
                }
            });
        }

        /// <summary>
        /// Envia mensagem automática ao agente via WebSocket (com fallback HTTP).
        /// </summary>
        private async System.Threading.Tasks.Task SendMessageToAgentAsync(string message)
        {
            // An automatic message is skipped while a user send is in progress. It is not queued.
            if (string.IsNullOrWhiteSpace(message) || _isSendingMessage)
                return;

            if (!ValidateConfigurationForSending())
                return;

            _isSendingMessage = true;
            _isAutoMessageSending = true;
            _lastUserMessageSent = message?.Trim();

            try
            {
                string[]? fileUrls = _sessionFileUrls != null && _sessionFileUrls.Count > 0 ? _sessionFileUrls.ToArray() : 
                    (!string.IsNullOrWhiteSpace(_lastUploadedFileUrl) ? new[] { _lastUploadedFileUrl! } : null);

                if (_webSocketProvider != null && _webSocketProvider.IsConnected)
                {
                    await _webSocketProvider.SendAgentRequestAsync(_currentSessionId!, message, fileUrls);
                    // Não chama HideTypingIndicator: final esconde (HandleWebSocketAgentResponse)
                }
                else
                {
                    string agentId = _config!.EffectiveAgentId ?? ChatPersonalization.GetAgentIdForStyle(_config!.ChatUIStyle);
                    var response = await _chatProvider!.SendMessageAsync(message, agentId, null, _config.CustomerId, _currentSessionId, fileUrls);

                    if (response != null && !string.IsNullOrEmpty(response.Message))
                    {
                        InvokeOnUI(() =>
                        {
                            _chatUIHelper.HideTypingIndicator(webBrowser1);
                            _chatUIHelper.InjectMessage(webBrowser1, "assistant", response.Message, false, true);
                        });
                    }

                    _isSendingMessage = false;
                    _isAutoMessageSending = false;
                    InvokeOnUI(() =>
                    {
                        UpdateButtonState();
                        TryEnableChatInput();
                    });
                }
            }
            catch (Exception)
            {
                InvokeOnUI(() =>
                {
                    _chatUIHelper.HideTypingIndicator(webBrowser1);
                    _chatUIHelper.InjectMessage(webBrowser1, "assistant", "Desculpe, ocorreu um erro ao processar sua mensagem.", false, true);
                });
                _isSendingMessage = false;
                _isAutoMessageSending = false;
                InvokeOnUI(() =>
                {
                    UpdateButtonState();
                    TryEnableChatInput();
                });
            }
        }

        /// <summary>
        /// Valida se a configuração está adequada para envio
        /// </summary>
        private bool ValidateConfigurationForSending()
        {
            // Sem token: tentamos enviar mesmo assim; o erro aparecerá no campo de mensagens
            if (_config == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copia a última fórmula/conteúdo para o clipboard (sem aplicar/inserir).
        /// </summary>
        private void CopyLastFormulaToClipboard()
        {
            if (IsControlAndDocumentAvailable())
            {
                _chatUIHelper?.CopyLastFormulaToClipboard(webBrowser1);
            }
        }

        /// <summary>
        /// Método público para cancelar requisições
        /// </summary>
        public void CancelCurrentRequest()
        {
            _chatUIHelper.HideTypingIndicator(webBrowser1);
        }

        /// <summary>
        /// Cancela o envio atual: chamado quando o usuário clica no botão stop no input.
        /// Restaura a mensagem ao campo de entrada para o usuário poder editar, reenviar ou desistir.
        /// </summary>
        [ComVisible(true)]
        public void CancelCurrentResponse()
        {
            try
            {
                // Registrar requestId do streaming atual (próximos chunks não aparecem na UI)
                var currentReqId = _streamingState?.CurrentStreamingId;
                if (!string.IsNullOrEmpty(currentReqId) && _activeRequestIds.Contains(currentReqId!))
                {
                    _cancelledRequestIds.Add(currentReqId!);
                    _activeRequestIds.Remove(currentReqId!);
                    if (_cancelledRequestIds.Count > 100) { _cancelledRequestIds.Clear(); _cancelledRequestIds.Add(currentReqId!); }
                }
                else if (_webSocketProvider != null && _webSocketProvider.IsConnected)
                {
                    // requestId ainda não conhecido (primeiro chunk ainda não chegou).
                    // Guardar para cancelar o próximo requestId desconhecido que chegar.
                    _pendingCancelCount++;
                }
                // The send flags are cleared at once, so the user can send again without waiting
                // for the cancelled stream's final chunk.
                _isSendingMessage = false;
                _isAutoMessageSending = false;
                if (_chatUIHelper != null && IsControlAndDocumentAvailable())
                    _chatUIHelper.HideTypingIndicator(webBrowser1);
                string? toRestore = _lastUserMessageSent;
                if (!string.IsNullOrWhiteSpace(toRestore))
                    RestoreMessageToInput(toRestore!);
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros ao cancelar
            }
        }

        /// <summary>
        /// Manipulador para quando o usuário confirma "Sim" na substituição da fórmula.
        /// Usa o texto da fórmula obtido do DOM (ou a última fórmula da conversa), copia para o clipboard
        /// e envia ao host para validação.
        /// </summary>
        private void ConfirmFormulaSubstitution(string? formulaFromDom = null)
        {
            try
            {
                if (_config?.ChatUIStyle != ChatUIStyle.Formulas)
                    return;
                if (_isSendingMessage || _webSocketConnecting)
                    return;
                if (_chatUIHelper == null || !IsControlAndDocumentAvailable())
                    return;

                var placeholder = GetPersonalizationValue(p => p.Placeholder, "Pergunte ao Assistente Domínio IA");
                try { webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetClearInputAndSetPlaceholderScript(placeholder) }); } catch { }
                try { webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetSetChatInputEnabledOnlyScript(false) }); } catch { }

                _lastAssistantMessageHadFormulaWarning = false;
                _validationResultReceived = false;
                _chatUIHelper?.SetValidationResultReceived(false);

                string formula;
                if (!string.IsNullOrWhiteSpace(formulaFromDom))
                {
                    // Formula text from the DOM is normalised for the host. Without it, the
                    // helper's last formula is used.
                    formula = ChatUIHelperFormulas.NormalizeFormulaTextForHost(formulaFromDom);
                    try { System.Windows.Forms.Clipboard.SetText(formula); } catch { }
                }
                else
                {
                    formula = _chatUIHelper.CopyLastFormulaToClipboard(webBrowser1);
                }

                // An empty formula shows no indicator and sends nothing to the host.
                if (!string.IsNullOrEmpty(formula))
                {
                    _chatUIHelper.ShowTypingIndicator(webBrowser1, "Pensando");
                    ValidateContent(formula);
                }
            }
            catch (Exception)
            {
                // Erros são ignorados
            }
        }

        /// <summary>
        /// Rubricas — confirmação da validação da rubrica.
        /// Decodifica o JSON em base64 e envia ao host via ValidateContent.
        /// </summary>
        private void ConfirmRubricaValidate(string rubricaJsonBase64)
        {
            try
            {
                if (_config?.ChatUIStyle != ChatUIStyle.Rubricas)
                    return;
                if (_isSendingMessage || _webSocketConnecting)
                    return;
                if (_chatUIHelper == null || !IsControlAndDocumentAvailable())
                    return;

                if (string.IsNullOrWhiteSpace(rubricaJsonBase64))
                    return;

                string json;
                try
                {
                    // A Base64 or UTF-8 decoding failure cancels validation silently.
                    byte[] raw = System.Convert.FromBase64String(rubricaJsonBase64);
                    json = System.Text.Encoding.UTF8.GetString(raw);
                }
                catch (System.Exception)
                {
                    // Falha de Base64 ou UTF-8: cancela silenciosamente
                    return;
                }

                if (string.IsNullOrWhiteSpace(json))
                    return;

                var placeholder = GetPersonalizationValue(p => p.Placeholder, "Pergunte ao Assistente Domínio IA");
                try { webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetClearInputAndSetPlaceholderScript(placeholder) }); } catch { }
                try { webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetSetChatInputEnabledOnlyScript(false) }); } catch { }

                _validationResultReceived = false;
                _chatUIHelper?.SetValidationResultReceived(false);
                _chatUIHelper.ShowTypingIndicator(webBrowser1, "Pensando");
                ValidateContent(json);
            }
            catch (Exception)
            {
                // Erros são ignorados
            }
        }

        /// <summary>
        /// Rubricas — confirmação de aplicação: solicita ao host a aplicação e marca o cadastro como pendente.
        /// </summary>
        private void ConfirmRubricaApply()
        {
            try
            {
                if (_config?.ChatUIStyle != ChatUIStyle.Rubricas)
                    return;
                if (_isSendingMessage || _webSocketConnecting)
                    return;
                if (_chatUIHelper == null || !IsControlAndDocumentAvailable())
                    return;

                var placeholder = GetPersonalizationValue(p => p.Placeholder, "Pergunte ao Assistente Domínio IA");
                try { webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetClearInputAndSetPlaceholderScript(placeholder) }); } catch { }
                try { webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetSetChatInputEnabledOnlyScript(false) }); } catch { }

                _chatUIHelper.ShowTypingIndicator(webBrowser1, "Pensando");
                // The registration is marked pending after Apply is raised. NotifyOperationResult
                // clears it.
                Apply();
                _chatUIHelper?.SetRubricaCadastroPendente(true);
            }
            catch (Exception)
            {
                // Erros são ignorados
            }
        }

        /// <summary>
        /// Rubricas — lista as rubricas similares guardadas e injeta a apresentação como mensagem do assistente.
        /// </summary>
        private void ConfirmRubricaListSimilar()
        {
            try
            {
                if (_config?.ChatUIStyle != ChatUIStyle.Rubricas)
                    return;
                if (_chatUIHelper == null || !IsControlAndDocumentAvailable())
                    return;

                string rubricaJsonEscaped = _chatUIHelper.GetLastRubricasSimilaresJson();
                if (string.IsNullOrWhiteSpace(rubricaJsonEscaped))
                    return;

                string rendered = ChatStyleRubricas.RenderRubricasList(rubricaJsonEscaped);
                string assistantContent = ChatUIHelperRubricas.BuildAssistantContentForListarRubricas(rendered);
                _chatUIHelper.InjectMessage(webBrowser1, "assistant", assistantContent, false, false);
            }
            catch (Exception)
            {
                // Erros são ignorados
            }
        }

        /// <summary>
        /// Processa mensagem recebida do JavaScript
        /// </summary>
        private void ProcessMessageReceived(string jsonData)
        {
            // Verificar se o controle foi descartado antes de processar
            if (this.IsDisposed || this.Disposing)
            {
                return;
            }

            // Verificar se o documento está disponível antes de processar
            if (webBrowser1 == null || webBrowser1.IsDisposed || webBrowser1.Document == null || webBrowser1.Document.Body == null)
            {
                // Documento não está pronto, tentar novamente após um curto delay
                _ = System.Threading.Tasks.Task.Run(async () =>
                {
                    await System.Threading.Tasks.Task.Delay(200);
                    if (!IsDisposed && !Disposing && webBrowser1 != null && !webBrowser1.IsDisposed)
                    {
                        InvokeOnUI(() =>
                        {
                            if (webBrowser1.Document != null && webBrowser1.Document.Body != null)
                            {
                                ProcessMessageReceived(jsonData);
                            }
                        });
                    }
                });
                return;
            }

            // Garantir que o helper UI esteja inicializado
            if (_chatUIHelper == null)
            {
                InitializeChatUIHelper();
            }

            try
            {
                var jsonObj = JsonConvert.DeserializeObject<JObject>(jsonData);
                string streamingId = DataTransformer.GetString(jsonObj, "StreamingId");
                // Content é o texto do agente, sem tempo de resposta ou label da IA
                string content = DataTransformer.GetString(jsonObj, "Content") ?? string.Empty;
                bool isComplete = jsonObj?["IsComplete"]?.Value<bool>() ?? false;

                // Decodificar entidades HTML e limpar caracteres Unicode inválidos
                string sanitizedContent = DataTransformer.DecodeHtmlEntities(content) ?? string.Empty;
                sanitizedContent = DataTransformer.CleanUnicodeCharacters(sanitizedContent) ?? string.Empty;
                content = sanitizedContent;

                // A message with no id gets "msg_" plus Unix milliseconds plus 9 hex characters
                // from a GUID.
                if (string.IsNullOrEmpty(streamingId))
                {
                    // Se não houver id, criar um usando timestamp + trecho de GUID
                    streamingId = "msg_" + DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString() + "_" + Guid.NewGuid().ToString("N").Substring(0, 9);
                }

                // Se houver nova mensagem (streaming_id diferente da atual), finalizar mensagem anterior e limpar conteúdo
                if (_streamingState.CurrentStreamingIdForUI != streamingId)
                {
                    // Finalizar mensagem anterior se houver
                    if (!string.IsNullOrEmpty(_streamingState.CurrentStreamingIdForUI) && !string.IsNullOrEmpty(_streamingState.AccumulatedContent))
                    {
                        _chatUIHelper.UpdateStreamingMessage(webBrowser1, _streamingState.CurrentStreamingIdForUI, _streamingState.AccumulatedContent, isComplete: true);
                        // Modo Fórmulas: só mantém aviso quando há bloco de fórmula (ignora só texto).
                        if (_config?.ChatUIStyle == ChatUIStyle.Formulas
                            && ChatStyleFormulas.HasActualFormulaContent(_streamingState.AccumulatedContent!))
                        {
                            _lastAssistantMessageHadFormulaWarning = true;
                        }
                    }

                    _streamingState.CurrentStreamingIdForUI = streamingId;
                    _streamingState.AccumulatedContent = string.Empty;
                }

                // is_complete = true: mensagem finalizada; false: ainda em streaming
                if (isComplete)
                {
                    // On completion the accumulated chunks are joined with the last piece. The
                    // result is then decoded and cleaned again.
                    string finalContent = string.IsNullOrEmpty(_streamingState.AccumulatedContent)
                        ? content
                        : _streamingState.AccumulatedContent + content;

                    // Decodificar entidades HTML e limpar caracteres Unicode no conteúdo final também
                    finalContent = DataTransformer.DecodeHtmlEntities(finalContent) ?? string.Empty;
                    finalContent = DataTransformer.CleanUnicodeCharacters(finalContent) ?? string.Empty;
                    finalContent = BelviLor.Core.Utils.StringUtils.StripTrailingSubstring(finalContent, _lastUserMessageSent);

                    if (_config?.ChatUIStyle == ChatUIStyle.Rubricas && _chatUIHelper!.ContentHasRubrica(finalContent))
                    {
                        var rubricaJson = RubricaResponseParser.ExtractAndBuildNormalizedJson(finalContent);
                        if (!string.IsNullOrEmpty(rubricaJson))
                            _chatUIHelper!.SetPendingRubricaFromStreaming(finalContent, streamingId, rubricaJson);
                    }

                    if (ChatPersonalization.HideUploadStatusWhenAgentResponseCompletes(_config?.ChatUIStyle ?? ChatUIStyle.Padrao))
                        _chatUIHelper.HideUploadStatusIndicator(webBrowser1);
                    _chatUIHelper.HideTypingIndicator(webBrowser1);
                    
                    // Extrair informações do JSON (se disponíveis)
                    double? cost = jsonObj?["Cost"] != null ? jsonObj["Cost"].Value<double>() : (double?)null;
                    int? inputTokens = jsonObj?["InputTokens"] != null ? jsonObj["InputTokens"].Value<int>() : (int?)null;
                    int? outputTokens = jsonObj?["OutputTokens"] != null ? jsonObj["OutputTokens"].Value<int>() : (int?)null;
                    
                    _chatUIHelper.UpdateStreamingMessage(webBrowser1, streamingId, finalContent, isComplete: true, cost: cost, inputTokens: inputTokens, outputTokens: outputTokens);
                    string? apiId = DataTransformer.GetString(jsonObj, "MessageId") ?? DataTransformer.GetString(jsonObj, "message_id");
                    SetApiMessageIdOnDom(streamingId, apiId);

                    // Modo Fórmulas: só mantém aviso quando há bloco de fórmula na mensagem (ignora só texto).
                    if (_config?.ChatUIStyle == ChatUIStyle.Formulas
                        && ChatStyleFormulas.HasActualFormulaContent(finalContent))
                    {
                        _lastAssistantMessageHadFormulaWarning = true;
                    }

                    _streamingState.AccumulatedContent = string.Empty;
                    _streamingState.CurrentStreamingIdForUI = null;
                    _isSendingMessage = false;
                    _isAutoMessageSending = false;
                    // A completed message also clears the wait for the WebSocket connection, so
                    // the input can be enabled again.
                    _waitingWebSocketConnection = false;
                    UpdateButtonState();
                    TryEnableChatInput();

                    // Modo Fórmulas com submode "1": reabilitar o chat após a resposta
                    if (_config?.ChatUIStyle == ChatUIStyle.Formulas && _config?.Submode == "1")
                    {
                        try { webBrowser1.Document.InvokeScript("eval", new object[] { ChatInputScripts.GetEnableChatScript() }); } catch { }
                    }
                }
                else
                {
                    // Mensagem em streaming - ocultar indicador de digitação e atualizar mensagem (sempre acumular)
                    if (_streamingState.CurrentStreamingIdForUI != streamingId)
                    {
                        _chatUIHelper.HideTypingIndicator(webBrowser1);
                        _streamingState.CurrentStreamingIdForUI = streamingId;
                        _streamingState.AccumulatedContent = string.Empty;
                    }

                    // Acumular chunk para exibição progressiva
                    _streamingState.AccumulatedContent += content;
                    _chatUIHelper.UpdateStreamingMessage(webBrowser1, streamingId, _streamingState.AccumulatedContent, isComplete: false);
                }
            }
            catch (Exception ex)
            {
                if (_chatUIHelper != null)
                    _chatUIHelper.ShowError(webBrowser1, $"Erro ao processar mensagem: {ex.Message}");
            }
        }

        /// <summary>
        /// Executa ação na thread da UI de forma segura
        /// </summary>
        private void InvokeOnUI(Action action)
        {
            // This does nothing after disposal, so late callbacks from background tasks do not
            // touch a destroyed control. Invoke is synchronous.
            if (IsDisposed || Disposing || webBrowser1 == null || webBrowser1.IsDisposed)
                return;

            if (webBrowser1.InvokeRequired)
                webBrowser1.Invoke(action);
            else
                action();
        }

        /// <summary>
        /// Tentativa de conectar ao WebSocket ao clicar na pill de status.
        /// Reativa o envio de mensagens quando há sucesso.
        /// </summary>
        private void RetryConnectionFromPill()
        {
            if (_webSocketConnecting)
                return;
            if (_webSocketProvider != null && _webSocketProvider.IsConnected)
                return;
            if (HasExceededWebSocketRetries)
                return;

            // Mostrar indicador "Conectando" na pill imediatamente ao clicar
            SetConnectionStatusIndicator("connecting");

            // Desabilitar input durante a tentativa de conexão
            DisableChatInput();

            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    if (string.IsNullOrWhiteSpace(_currentSessionId))
                    {
                        // Sem sessão: tentar fluxo completo (auth + session + connect)
                        await EnsureSessionWithDefaultsAsync();
                    }
                    else
                    {
                        await ConnectWebSocketAsync(_currentSessionId!);
                    }

                    bool connected = _webSocketProvider != null && _webSocketProvider.IsConnected;
                    InvokeOnUI(() =>
                    {
                        if (connected)
                        {
                            SetConnectionStatusIndicator("connected");
                            TryEnableChatInput();
                            UpdateButtonState();
                        }
                        else
                        {
                            SetConnectionStatusIndicator("disconnected");
                            TryEnableChatInput();
                        }
                    });
                }
                catch (Exception)
                {
                    InvokeOnUI(() =>
                    {
                        SetConnectionStatusIndicator("disconnected");
                        TryEnableChatInput();
                    });
                }
            });
        }

        /// <summary>
        /// Limpa recursos e desanexa eventos do controle
        /// </summary>
        private void CleanupResources()
        {
            // Resetar flag de envio
            _isSendingMessage = false;

            // Limpar sessão e URLs de arquivos anexados
            _currentSessionId = null;
            _sessionFileUrls?.Clear();
            CancelAutoAttachMultiFileFlow();

            // Limpar streaming state
            _streamingState.Clear();

            // Parar timer de resize
            if (_resizeTimer != null)
            {
                _resizeTimer.Stop();
                _resizeTimer.Dispose();
                _resizeTimer = null;
            }

            // Desanexar evento DocumentCompleted
            if (webBrowser1 != null)
            {
                webBrowser1.DocumentCompleted -= WebBrowser1_DocumentCompleted;
            }

            // Desanexar eventos do WebSocket provider
            if (_webSocketProvider != null)
            {
                _webSocketProvider.AgentResponseReceived -= HandleWebSocketAgentResponse;
                _webSocketProvider.ConnectionStateChanged -= OnWebSocketConnectionStateChanged;
                _webSocketProvider.ErrorOccurred -= OnWebSocketError;
                _webSocketProvider.Dispose();
                _webSocketProvider = null;
            }

            // Liberar o provider
            if (_chatProvider != null)
            {
                _chatProvider = null;
            }

            // Desanexar evento de escape do painel Analytics embutido e descartar
            if (_analyticsPbHost != null)
            {
                _analyticsPbHost.EscapePressed -= AnalyticsPbHost_EscapePressed;
                try { _analyticsPbHost.Dispose(); } catch { }
                _analyticsPbHost = null;
            }
        }

        /// <summary>Acesso interno ao AnalyticsPbHost.</summary>
        internal BelviLor.UI.AnalyticsPbHost? AnalyticsPbHost => _analyticsPbHost;

        /// <summary>
        /// Exporta o último relatório para PDF.
        /// Garante execução na thread da UI para acesso ao DOM (webBrowser1).
        /// </summary>
        [ComVisible(true)]
        public void SaveReportPdf()
        {
            if (this.InvokeRequired)
            {
                // The export is moved to the UI thread, because it reads the WebBrowser DOM.
                this.BeginInvoke(new Action(() => SaveReportPdf()));
                return;
            }
            ReportSuggestionPdf_Click(null!, EventArgs.Empty);
        }

        /// <summary>
        /// Método para ser chamado pelo JavaScript quando o chat é limpo
        /// </summary>
        [ComVisible(true)]
        public void ClearSession()
        {
            _currentSessionId = null;
            _sessionFileUrls?.Clear();
            CancelAutoAttachMultiFileFlow();
            // Painel Analytics embutido: encerra sessão ao iniciar nova conversa
            try { _analyticsPbHost?.EncerrarSessao(); } catch (Exception) { /* silencioso */ }
            try { _chatUIHelper?.ClearConversationHistory(); } catch { }
            if (_webSocketProvider != null)
            {
                _ = System.Threading.Tasks.Task.Run(async () =>
                {
                    // The socket is disconnected in the background. The session id was already
                    // cleared, so the next send creates a new session.
                    try { await _webSocketProvider.DisconnectAsync(); } catch { }
                });
            }
            if (IsWebBrowserDocumentAvailable())
            {
                try
                {
                    string userName = BelviLor.Core.Utils.StringUtils.ToDisplayName(_config?.User ?? "Usuário");
                    webBrowser1.Document?.InvokeScript("eval", new object[] { ChatInputScripts.GetResetChatAndShowWelcomeScript(userName) });
                }
                catch { }
            }
        }

        /// <summary>
        /// Callback do JS quando usuário clica em like/dislike. Envia feedback à API fire-and-forget.
        /// </summary>
        [ComVisible(true)]
        public void SendFeedback(string messageId, string feedbackType)
        {
            if (string.IsNullOrWhiteSpace(messageId) || string.IsNullOrWhiteSpace(feedbackType))
                return;
            _ = System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    var result = await _chatProvider!.SendFeedbackAsync(messageId, feedbackType);
                    if (result.Success)
                    {
                        InvokeOnUI(() =>
                        {
                            try
                            {
                                if (IsWebBrowserDocumentAvailable())
                                {
                                    var safeMid = EscapeJsString(messageId);
                                    var safeType = EscapeJsString(feedbackType);
                                    webBrowser1.Document.InvokeScript("eval", new object[] { "if(typeof window.updateFeedbackState==='function')window.updateFeedbackState('" + safeMid + "','" + safeType + "');" });
                                }
                            }
                            catch (Exception) { }
                        });
                    }
                }
                catch (Exception) { }
            });
        }

        /// <summary>
        /// Logging do JavaScript
        /// </summary>
        [ComVisible(true)]
        public void DebugLog(string message)
        {
        }

        /// <summary>Escapa string para uso seguro em literais JS (aspas simples).</summary>
        private static string? EscapeJsString(string? value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            // Backslashes are escaped first so the later escapes are not doubled. The result is
            // safe inside a single-quoted JS literal.
            return value!.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        /// <summary>
        /// Preenche no DOM o atributo data-api-message-id do bubble com a id da mensagem retornada pela API.
        /// Tenta via setMessageApiId (bubble + feedback) e fallback em data-api-message-id.
        /// </summary>
        private void SetApiMessageIdOnDom(string? streamingId, string? apiMessageId)
        {
            if (string.IsNullOrEmpty(apiMessageId) || string.IsNullOrEmpty(streamingId))
                return;
            try
            {
                if (IsWebBrowserDocumentAvailable())
                {
                    var escSid = EscapeJsString(streamingId)!;
                    var escAid = EscapeJsString(apiMessageId);
                    var script = @"
                        (function() {
                            var sid = '" + escSid + @"';
                            var aid = '" + escAid + @"';
                            var apply = function() {
                                try {
                                    if (typeof window.setMessageApiId === 'function') {
                                        window.setMessageApiId(sid, aid);
                                        return true;
                                    }
                                    var el = document.getElementById(sid);
                                    if (el) {
                                        el.setAttribute('data-api-message-id', aid);
                                        return true;
                                    }
                                } catch (e) { }
                                return false;
                            };
                            if (!apply()) {
                                setTimeout(apply, 50);
                                setTimeout(apply, 200);
                                setTimeout(apply, 600);
                            }
                        })();";
                    webBrowser1.Document.InvokeScript("eval", new object[] { script });
                }
            }
            catch (Exception) { }
        }

        [ComVisible(true)]
        public void InitializeConetion()
        {
            try
            {
                // Host Set* calls can come before any config exists. This makes sure there is one
                // to apply.
                EnsurePendingConfig();

                // Atualizar configurações
                Dock = System.Windows.Forms.DockStyle.Fill;
                // The settings collected through the Set* calls are applied now, and that also
                // rebuilds the helper and the provider.
                this.SetConfig(_pendingConfig);
                
                _ = System.Threading.Tasks.Task.Run(async () =>
                {
                    // Aguardar um delay para garantir que os DOM e JavaScript estejam prontos
                    await System.Threading.Tasks.Task.Delay(300);
                    
                    // Continuar com o resto da inicialização em background
                    _ = System.Threading.Tasks.Task.Run(async () =>
                    {
                        await System.Threading.Tasks.Task.Delay(200);

                        if (!this.IsDisposed && !this.Disposing)
                        {
                            // Atualizar estado do botão
                            InvokeOnUci();

                            void InvokeOnUci()
                            {
                                InvokeOnUI(() =>
                                {
                                    if (!this.IsDisposed && !this.Disposing)
                                    {
                                        UpdateButtonState();

                                        // Reaplicar subtítulo após HTML estar totalmente pronto
                                        _ = System.Threading.Tasks.Task.Run(async () =>
                                        {
                                            await System.Threading.Tasks.Task.Delay(500);
                                            InvokeOnUI(() =>
                                            {
                                                UpdateSubtitleInBrowser();
                                            });
                                        });
                                    }
                                });
                            }

                            var styleForAutoAttach = _config?.ChatUIStyle ?? ChatUIStyle.Padrao;
                            bool skipMainSession = ChatPersonalization.IsStyleWithAnexarQuestionarResponderAutomatico(styleForAutoAttach);
                            bool analyticsHost = ChatPersonalization.IsStyleWithAnalyticsPbHost(styleForAutoAttach);
                            bool demonstrativoInss = ChatPersonalization.IsStyleComVinculoHeadless(styleForAutoAttach);

                            // Estilo com painel Analytics: apenas dispara o auto-attach
                            if (analyticsHost)
                            {
                                TryAutoAttachAfterLoad();
                                return;
                            }

                            // Estilo com vínculo headless: apenas dispara o auto-attach
                            if (demonstrativoInss)
                            {
                                TryAutoAttachAfterLoad();
                                return;
                            }

                            // For attach/question/auto-answer styles, authentication is enough and
                            // no main session is created.
                            if (skipMainSession)
                            {
                                try
                                {
                                    await _chatProvider!.AuthenticateAsync(_config!.OnvioToken, "dominioai");
                                }
                                catch (Exception ex)
                                {
                                    InvokeOnUI(() => _chatUIHelper?.ShowServerErrorAndClose(webBrowser1, ex.Message, true));
                                    return;
                                }
                            }
                            else
                            {
                                // Garantir que temos sessão com customer e agent
                                await EnsureSessionWithDefaultsAsync();
                            }

                            if (ChatPersonalization.IsStyleWithAutoAttach(styleForAutoAttach) || skipMainSession)
                            {
                                // Sem sessão principal obrigatória para estilos de anexar/questionar; demais exigem sessão criada.
                                bool waitingMainSession = !skipMainSession;
                                if (!waitingMainSession || !string.IsNullOrWhiteSpace(_currentSessionId))
                                    TryAutoAttachAfterLoad();
                            }
                        }
                    });
                });
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Erro ao inicializar conexão: {ex.Message}", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Também disparar evento para avisar o cliente (thread-safe)
                TriggerChatLoadError($"Erro ao inicializar conexão: {ex.Message}");
            }
        }

        private void TryAutoAttachAfterLoad()
        {
            _attachmentHandler?.TryAutoAttachAfterLoad();
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir o estilo do chat UI
        /// </summary>
        [ComVisible(true)]
        public void SetChatUIStyle(int estilo)
        {
            EnsurePendingConfig();

            // An integer that is not a ChatUIStyle value falls back to Padrao.
            var newStyle = Enum.IsDefined(typeof(ChatUIStyle), estilo)
                ? (ChatUIStyle)estilo
                : ChatUIStyle.Padrao;

            _pendingConfig!.ChatUIStyle = newStyle;
            ApplyPlaceholderForStyle(newStyle);

            // Se _config já foi criado, atualizar também a personalização (título/subtítulo do estilo)
            if (_config != null)
            {
                UpdateConfigPersonalization(newStyle);

                if (IsWebBrowserDocumentAvailable())
                {
                    UpdateSubtitleInBrowser();
                }
            }
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir o tipo de provedor
        /// </summary>
        [ComVisible(true)]
        public void SetProviderType(string providerType)
        {
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir o caminho do arquivo de configuração LLM
        /// </summary>
        [ComVisible(true)]
        public void SetLLMConfigFilePath(string filePath)
        {
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir a URL base da API; vazio usa o padrão.
        /// </summary>
        [ComVisible(true)]
        public void SetApiBaseUrl(string baseUrl)
        {
            EnsurePendingConfig();
            // An empty URL, or null, selects AIChatConfig.DefaultApiBaseUrl.
            _pendingConfig.ApiBaseUrl = string.IsNullOrEmpty(baseUrl) ? AIChatConfig.DefaultApiBaseUrl : baseUrl;
        }

        /// <summary>
        /// Mapeamento do campo "modo" do host para o ChatUIStyle interno
        /// (1=Rubricas, 2=Fórmulas, 3=Consultorias, 4=AnalisadorRelatorios, 5=PlanejadorTributario,
        /// 6=Orquestrador, 7=DemonstrativoINSSEsocial, 8=VinculoContas, 9=Dashboard).
        /// Qualquer valor desconhecido cai em Padrao.
        /// </summary>
        [ComVisible(true)]
        public void SetMode(int modo)
        {
            EnsurePendingConfig();

            ChatUIStyle style = modo switch
            {
                1 => ChatUIStyle.Rubricas,
                2 => ChatUIStyle.Formulas,
                3 => ChatUIStyle.Consultorias,
                4 => ChatUIStyle.AnalisadorRelatorios,
                5 => ChatUIStyle.PlanejadorTributario,
                6 => ChatUIStyle.Orquestrador,
                7 => ChatUIStyle.DemonstrativoINSSEsocial,
                8 => ChatUIStyle.VinculoContas,
                9 => ChatUIStyle.Dashboard,
                _ => ChatUIStyle.Padrao
            };

            _pendingConfig!.ChatUIStyle = style;
            ApplyPlaceholderForStyle(style);

            if (_config != null)
            {
                UpdateConfigPersonalization(style);
                InitializeChatUIHelper();

                if (IsWebBrowserDocumentAvailable())
                {
                    InvokeOnUIThread(() =>
                    {
                        UpdateSubtitleInBrowser();
                        UpdatePlaceholderInBrowser();

                        // Reaplicar após DOM atualizar (modo pode vir antes do HTML estar pronto)
                        _ = System.Threading.Tasks.Task.Run(async () =>
                        {
                            await System.Threading.Tasks.Task.Delay(100);
                            InvokeOnUIThread(() =>
                            {
                                UpdateSubtitleInBrowser();
                                UpdatePlaceholderInBrowser();
                            });
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir o submodo e armazená-lo na config.
        /// </summary>
        [ComVisible(true)]
        public void SetSubmode(int submode)
        {
            EnsurePendingConfig();

            // In AnalisadorRelatorios the integer is mapped to a named submode. Every other style
            // stores it as text, and Formulas depends on "1".
            if (_pendingConfig!.ChatUIStyle == ChatUIStyle.Formulas)
                _pendingConfig.Submode = submode.ToString();
            else if (_pendingConfig!.ChatUIStyle == ChatUIStyle.AnalisadorRelatorios)
                _pendingConfig.Submode = ChatUIHelperAnalisadorRelatorios.SubmodeFromInt(submode);
            else
                _pendingConfig.Submode = submode.ToString();

            if (_config != null)
            {
                _config.Submode = _pendingConfig.Submode;
            }
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir o contexto da fórmula (título e conteúdo atual).
        /// Replayado se _chatUIHelper ainda não foi criado.
        /// </summary>
        [ComVisible(true)]
        public void SetFormulaContext(string titulo, string conteudo)
        {
            try
            {
                _cachedFormulaTitulo = titulo;
                _cachedFormulaConteudo = conteudo;

                if (_chatUIHelper is ChatUIHelperFormulas helperFormulas)
                    helperFormulas.SetEditContext(titulo, conteudo);
            }
            catch (Exception)
            {
                // Silenciosamente ignorar erros
            }
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir o customer atual.
        /// </summary>
        [ComVisible(true)]
        public void SetCustomerId(string customerId)
        {
            EnsurePendingConfig();
            var customerIdString = customerId ?? string.Empty;
            _pendingConfig!.CustomerId = customerIdString;

            if (_config != null)
            {
                _config.CustomerId = customerIdString;
            }
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir o token OnvioToken do usuário logado.
        /// </summary>
        [ComVisible(true)]
        public void SetOnvioToken(string token)
        {
            EnsurePendingConfig();
            // The token is stored only in the pending config. It takes effect on the next
            // SetConfig or InitializeConetion.
            _pendingConfig!.OnvioToken = token?.Trim();
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir o nome do usuário atual
        /// </summary>
        [ComVisible(true)]
        public void SetUser(string user)
        {
            EnsurePendingConfig();
            var userTrimmed = user?.Trim() ?? string.Empty;
            // An empty or whitespace name becomes "Usuário".
            _pendingConfig!.User = string.IsNullOrEmpty(userTrimmed) ? "Usuário" : userTrimmed;

            if (_config != null)
            {
                _config.User = _pendingConfig.User;
            }
        }

        /// <summary>
        /// Método para ser chamado pelo Host para definir configurações de proxy
        /// </summary>
        [ComVisible(true)]
        public void SetProxyUrl(bool useProxy, string host, string port, string user, string password)
        {
            EnsurePendingConfig();

            // Converter port de string para int
            int portInt = 0;
            if (!string.IsNullOrWhiteSpace(port))
            {
                // A port that is not numeric leaves the port at 0.
                int.TryParse(port.Trim(), out portInt);
            }

            _pendingConfig!.UseProxy = useProxy;
            _pendingConfig.ProxyHost = host?.Trim();
            _pendingConfig.ProxyPort = portInt;
            _pendingConfig.ProxyUser = user;
            _pendingConfig.ProxyPassword = password;

            if (_config != null)
            {
                _config.UseProxy = useProxy;
                _config.ProxyHost = _pendingConfig.ProxyHost;
                _config.ProxyPort = portInt;
                _config.ProxyUser = user;
                _config.ProxyPassword = password;
            }
        }

        /// <summary>
        /// Libera recursos
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CleanupResources();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }
}
