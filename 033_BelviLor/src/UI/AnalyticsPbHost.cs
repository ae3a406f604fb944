using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using BelviLor.Core.Models;
using BelviLor.Core.Utils;
using CefSharp;
using CefSharp.WinForms;

namespace BelviLor.UI
{
    /// <summary>
    /// Painel Analytics (Analisador de Relatórios e Dashboards): um navegador Chromium no painel do
    /// controle com a página de análise do agente, aberta com o token de parceiro. ESC no navegador
    /// vira o evento EscapePressed.
    /// </summary>
    public sealed class AnalyticsPbHost : IDisposable
    {
        private readonly Panel _painel;
        private ChromiumWebBrowser _browser;

        public event EventHandler EscapePressed;

        public AnalyticsPbHost(Panel painel)
        {
            _painel = painel ?? throw new ArgumentNullException(nameof(painel));
        }

        /// <summary>
        /// Abre a página do agente (agentId nulo = o do estilo; sessionId nulo = sessão nova). O token
        /// é pedido quando o navegador fica pronto; a página só carrega com ele.
        /// </summary>
        public void Start(string agentId, string sessionId, AIChatConfig config, Func<Task<string>> obterToken)
        {
            if (config == null || obterToken == null)
                throw new AssistenteNaoIniciadoException("O painel de análise foi aberto sem a configuração do assistente.");

            if (!Cef.IsInitialized)
            {
                var settings = new CefSettings
                {
                    CachePath = Path.Combine(Path.GetTempPath(), "BelviLor", "cef"),
                    AcceptLanguageList = "pt-BR"
                };
                Cef.Initialize(settings, true, null);
            }

            if (_browser == null)
            {
                _browser = new ChromiumWebBrowser("about:blank")
                {
                    Dock = DockStyle.Fill,
                    KeyboardHandler = new EscapeKeyboardHandler(() => EscapePressed?.Invoke(this, EventArgs.Empty))
                };
                _painel.Controls.Add(_browser);
            }
            _painel.Visible = true;

            string baseUrl = (config.ApiBaseUrl ?? AIChatConfig.DefaultApiBaseUrl).TrimEnd('/');
            string agente = agentId ?? config.EffectiveAgentId;
            // A página (e o token) só depois que o navegador existe e a chamada atual terminou.
            var browser = _browser;
            EventHandler carregar = null;
            carregar = (s, e) =>
            {
                browser.IsBrowserInitializedChanged -= carregar;
                _painel.BeginInvoke(new Action(() => _ = CarregarAsync(baseUrl, agente, sessionId, obterToken)));
            };
            if (browser.IsBrowserInitialized && _painel.IsHandleCreated) carregar(browser, EventArgs.Empty);
            else browser.IsBrowserInitializedChanged += carregar;
        }

        private async Task CarregarAsync(string baseUrl, string agente, string sessionId, Func<Task<string>> obterToken)
        {
            string token = await obterToken().ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(token) || _browser == null) return;
            string url = baseUrl + "/analytics?agent_id=" + Uri.EscapeDataString(agente ?? string.Empty)
                + (string.IsNullOrWhiteSpace(sessionId) ? string.Empty : "&session_id=" + Uri.EscapeDataString(sessionId))
                + "&token=" + Uri.EscapeDataString(token);
            _painel.BeginInvoke(new Action(() => _browser?.Load(url)));
        }

        /// <summary>Nova conversa: a página atual é descartada.</summary>
        public void EncerrarSessao()
        {
            _browser?.Load("about:blank");
        }

        /// <summary>Texto para o usuário quando a abertura falha por um motivo conhecido; null nos demais casos.</summary>
        public static string MensagemAmigavelDoArranque(Exception ex)
        {
            if (ex is AssistenteNaoIniciadoException) return ex.Message;
            if (ex is ImportacaoAbandonadaException) return "A importação foi cancelada antes de terminar.";
            if (ex is HttpRequestException) return ErroMensagens.FalhaAoCarregarDados;
            return null;
        }

        public void Dispose()
        {
            if (_browser == null) return;
            _painel.Controls.Remove(_browser);
            _browser.Dispose();
            _browser = null;
        }
    }
}
