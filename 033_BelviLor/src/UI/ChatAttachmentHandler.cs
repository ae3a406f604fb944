using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BelviLor.AutoAttach;
using BelviLor.Core;
using BelviLor.Core.Models;
using BelviLor.Core.Utils;
using BelviLor.Core.Vinculos;
using BelviLor.Providers;
using Newtonsoft.Json;

namespace BelviLor.UI
{
    /// <summary>
    /// Anexos do chat: o botão Anexar e o AttachFromPath do host sobem o arquivo para a sessão atual
    /// (POST /session-file + PUT na URL assinada), esperam a varredura de segurança quando o estilo
    /// exige e passam a enviar a URL junto com as mensagens. O anexo automático (caminhos vindos do
    /// host) roda o pipeline de vários arquivos, cujo resultado vai ao host para validação; no
    /// estilo de Vínculo de Contas os TOONs de contas e planos vão para o vinculador headless.
    /// </summary>
    public sealed class ChatAttachmentHandler : IAutoAttachMultiFileHost
    {
        private const int ScanTimeoutMs = 300_000;
        private static readonly char[] SeparadoresDeCaminho = { ';', '|', '\n' };

        private readonly IChatAttachmentContext _ctx;
        private readonly ChatProvider _provider;
        private readonly List<string> _sessionFileUrls = new List<string>();
        private bool _uploading;

        public ChatAttachmentHandler(IChatAttachmentContext ctx, ChatProvider provider)
        {
            _ctx = ctx ?? throw new ArgumentNullException(nameof(ctx));
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        public string CustomerId => _ctx.Config?.CustomerId;
        public string EffectiveAgentId => _ctx.Config?.EffectiveAgentId;
        public ChatUIStyle ChatUIStyle => _ctx.Config?.ChatUIStyle ?? ChatUIStyle.Padrao;
        private WebBrowser Browser => _ctx.WebBrowser;

        /// <summary>Estilos sem botão de anexar (nem auto-anexo nem PDF manual).</summary>
        public bool IsAttachDisabledForCurrentMode()
        {
            return !ChatPersonalization.IsStyleWithAutoAttach(ChatUIStyle) && !ChatPersonalization.IsStyleWithManualPdfAttach(ChatUIStyle);
        }

        public void ApplyAttachButtonState(bool sendEnabled)
        {
            if (Browser?.Document == null) return;
            bool enabled = sendEnabled && !_uploading && !IsAttachDisabledForCurrentMode();
            string tooltip = JsonConvert.SerializeObject(IsAttachDisabledForCurrentMode()
                ? ChatPersonalization.AttachTooltipUnavailable : ChatPersonalization.AttachTooltipAvailable);
            string js = enabled ? "true" : "false";
            RunScript("var ab = document.getElementById('attachButton'); if (ab) { ab.disabled = !" + js + "; ab.style.opacity = " + js
                + " ? '1' : '0.5'; ab.style.cursor = " + js + " ? 'pointer' : 'not-allowed'; }"
                + " var t = document.getElementById('attachButtonTooltip'); if (t) t.innerText = " + tooltip + ";");
        }

        public void HandleAttachButtonClick()
        {
            if (_uploading || IsAttachDisabledForCurrentMode()) return;
            using (var dialog = new OpenFileDialog())
            {
                dialog.Title = ChatPersonalization.AttachTooltipAvailable;
                dialog.Filter = ChatPersonalization.IsStyleWithManualPdfAttach(ChatUIStyle)
                    ? "PDF (*.pdf)|*.pdf" : "Todos os arquivos (*.*)|*.*";
                if (dialog.ShowDialog(Browser?.FindForm()) == DialogResult.OK)
                    AttachFromPath(dialog.FileName);
            }
        }

        /// <summary>
        /// Caminho completo, ou só o nome de um arquivo da pasta do controle ou da pasta temporária.
        /// Sem sessão aberta, o arquivo fica para o anexo automático depois da conexão.
        /// </summary>
        public void AttachFromPath(string filePath)
        {
            string caminho = ResolverCaminho(filePath);
            if (caminho == null)
            {
                _ctx.InvokeOnUI(() => _ctx.ChatUIHelper?.ShowSendError(Browser, ChatUIHelper.MsgErroArquivoNaoEncontradoCausa));
                return;
            }

            if (string.IsNullOrWhiteSpace(_ctx.SessionId))
            {
                string pendentes = _ctx.Config?.AutoAttachFilePath;
                _ctx.SetAttachFilePath(string.IsNullOrWhiteSpace(pendentes) ? caminho : pendentes + ";" + caminho);
                return;
            }

            RunAttachContextPipeline(new[] { caminho }, ChatPersonalization.IsStyleWithInitialMessageFlow(ChatUIStyle), true);
        }

        /// <summary>Anexo automático após a conexão: os caminhos guardados são usados uma vez só.</summary>
        public void TryAutoAttachAfterLoad()
        {
            string[] caminhos = (_ctx.Config?.AutoAttachFilePath ?? string.Empty)
                .Split(SeparadoresDeCaminho, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
            if (caminhos.Length == 0) return;
            _ctx.ClearAutoAttachPath();

            if (ChatPersonalization.IsStyleComVinculoHeadless(ChatUIStyle)
                && VinculadorContabilHeadless.TryIdentificarArquivos(caminhos, out string contas, out string planos))
            {
                _ = VincularHeadlessAsync(contas, planos);
                return;
            }

            bool mostrarNoChat = ChatPersonalization.IsStyleWithInitialMessageFlow(ChatUIStyle);
            RunAttachContextPipeline(caminhos, true, mostrarNoChat);
        }

        /// <summary>
        /// enviarAoAgente=false só anexa à sessão atual (as próximas mensagens levam o arquivo);
        /// com mostrarNoChat o anexo vai junto da mensagem inicial do estilo, na conversa; sem ele,
        /// cada arquivo passa pelo pipeline em sessão própria e o resultado segue ao host.
        /// </summary>
        public void RunAttachContextPipeline(string[] paths, bool enviarAoAgente, bool mostrarNoChat)
        {
            if (paths == null || paths.Length == 0 || _uploading) return;
            if (enviarAoAgente && !mostrarNoChat)
            {
                string mensagem = _ctx.ChatUIHelper?.GetInitialMessageToSend() ?? "Analise o arquivo anexado.";
                _ = new AutoAttachMultiFilePipeline(this).RunAsync(paths, mensagem, ChatUIStyle);
                return;
            }
            _ = AnexarNaSessaoAsync(paths, enviarAoAgente);
        }

        private async Task AnexarNaSessaoAsync(string[] paths, bool enviarMensagemInicial)
        {
            _uploading = true;
            _ctx.InvokeOnUI(() => ClearAttachedFileAndShowUploadIndicator(ChatPersonalization.GetUploadStatusPhase1(ChatUIStyle)));
            var urls = new List<string>();
            try
            {
                foreach (string path in paths)
                {
                    if (!TryReadFileFromPath(path, out byte[] bytes, out string nome))
                    {
                        Falhar(ErroMensagens.ArquivoNaoEncontradoOuNaoLegivel);
                        return;
                    }

                    var resposta = await _provider.UploadSessionFileAsync(bytes, nome, TipoDoArquivo(nome), CustomerId, _ctx.SessionId, EffectiveAgentId);
                    if (!resposta.Success || string.IsNullOrWhiteSpace(resposta.FileUrl))
                    {
                        Falhar(resposta.Message ?? ErroMensagens.ErroNoUpload);
                        return;
                    }
                    if (!string.Equals(resposta.SessionId, _ctx.SessionId, StringComparison.OrdinalIgnoreCase))
                        await _ctx.EnsureWebSocketSubscribedToSessionAsync(resposta.SessionId);

                    if (ChatPersonalization.IsStyleWithFileScanBeforeSend(ChatUIStyle) && !string.IsNullOrWhiteSpace(resposta.FileId))
                    {
                        _ctx.InvokeOnUI(() => _ctx.ChatUIHelper?.UpdateUploadStatusText(Browser, ChatPersonalization.GetUploadStatusPhase2()));
                        var scan = await _ctx.WaitForFileScanAsync(resposta.FileId, ScanTimeoutMs);
                        if (scan == null || scan.IsThreat || scan.IsError)
                        {
                            Falhar(scan == null ? ErroMensagens.TimeoutVerificacaoSeguranca : ErroMensagens.ArquivoFalhaSeguranca);
                            return;
                        }
                    }

                    urls.Add(resposta.FileUrl);
                    _sessionFileUrls.Add(resposta.FileUrl);
                    _ctx.SetLastUploadedFileUrl(resposta.FileUrl);
                    _ctx.SetSessionFileUrls(_sessionFileUrls.ToArray());
                    _ctx.InvokeOnUI(() => _ctx.ChatUIHelper?.SetAttachedFileName(Browser, nome));
                }

                _ctx.InvokeOnUI(() => _ctx.ChatUIHelper?.RemoveUploadStatusIndicatorOnly(Browser));
                if (enviarMensagemInicial)
                {
                    string mensagem = _ctx.ChatUIHelper?.GetInitialMessageToSend() ?? "Analise o arquivo anexado.";
                    _ctx.InvokeOnUI(() => _ctx.SendInitialMessageSilently(mensagem, urls.ToArray()));
                }
                else
                {
                    _ctx.InvokeOnUI(() => _ctx.ChatUIHelper?.HideUploadStatusIndicator(Browser));
                }
            }
            catch (Exception)
            {
                Falhar(ErroMensagens.FalhaAoCarregarDados);
            }
            finally
            {
                _uploading = false;
                _ctx.InvokeOnUI(_ctx.UpdateButtonState);
            }
        }

        private void Falhar(string mensagem)
        {
            _ctx.InvokeOnUI(() =>
            {
                _ctx.ChatUIHelper?.HideUploadStatusIndicator(Browser);
                _ctx.ChatUIHelper?.ClearAttachedFile(Browser);
                _ctx.ChatUIHelper?.ShowSendError(Browser, mensagem);
            });
        }

        /// <summary>
        /// Vínculo de conta referencial sem conversa: as regras e o modelo ligam as contas aos planos
        /// e o JSON dos vínculos vai ao host (OnValidateContent), com as etapas pelo caminho.
        /// </summary>
        private async Task VincularHeadlessAsync(string contasToon, string planosToon)
        {
            _ctx.StartAutoAttachMultiFileFlow(1);
            string resultado;
            try
            {
                if (string.IsNullOrWhiteSpace(_provider.JwtToken) && !string.IsNullOrWhiteSpace(_ctx.Config?.OnvioToken))
                    await _provider.AuthenticateAsync(_ctx.Config.OnvioToken, AIChatConfig.PartnerHash);
                using (var api = new ObronixModelApiClient(DominioAIEnvironment.ResolveModelApiUrl(), _provider.JwtToken))
                using (var vinculador = new VinculadorContabilHeadless(api))
                {
                    vinculador.EtapaAlterada += (s, etapa) => NotifyEtapa(etapa);
                    NotifyEtapa("Lendo contas e planos referenciais");
                    resultado = await vinculador.VincularAsync(contasToon, planosToon).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                resultado = GetParsedJsonFromAgentResponse(ex.Message, isError: true);
            }
            _ctx.InvokeOnUI(() => AddAutoAttachMultiFileResult(0, resultado));
        }

        #region IAutoAttachMultiFileHost

        public void StartAutoAttachMultiFileFlow(int totalCount) => _ctx.StartAutoAttachMultiFileFlow(totalCount);

        public void InvokeOnUI(Action action) => _ctx.InvokeOnUI(action);

        /// <summary>Textos das fases do upload (2 s e 5 s depois da primeira); não atrasa o envio.</summary>
        public Task RunUploadStatusPhasesAsync(ChatUIStyle style)
        {
            _ = Task.Run(async () =>
            {
                await Task.Delay(2000);
                if (!_ctx.IsDisposed) _ctx.InvokeOnUI(() => _ctx.ChatUIHelper?.UpdateUploadStatusText(Browser, ChatPersonalization.GetUploadStatusPhase2()));
                await Task.Delay(3000);
                if (!_ctx.IsDisposed) _ctx.InvokeOnUI(() => _ctx.ChatUIHelper?.UpdateUploadStatusText(Browser, ChatPersonalization.GetUploadStatusPhase3(style)));
            });
            return Task.CompletedTask;
        }

        public async Task<string> CreateSessionAsync(string customerId, string agentId)
        {
            if (string.IsNullOrWhiteSpace(_provider.JwtToken))
                await _provider.AuthenticateAsync(_ctx.Config?.OnvioToken, AIChatConfig.PartnerHash);
            return await _provider.CreateSessionAsync(customerId, agentId);
        }

        public bool TryReadFileFromPath(string path, out byte[] fileBytes, out string fileName)
        {
            fileBytes = null;
            fileName = null;
            try
            {
                string caminho = ResolverCaminho(path);
                if (caminho == null) return false;
                fileBytes = File.ReadAllBytes(caminho);
                fileName = Path.GetFileName(caminho);
                return fileBytes.Length > 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Task<SessionFileUploadResponse> UploadToSessionAsync(byte[] fileBytes, string fileName, string sessionId)
        {
            return _provider.UploadSessionFileAsync(fileBytes, fileName, TipoDoArquivo(fileName), CustomerId, sessionId, EffectiveAgentId);
        }

        public Task<Tuple<IAutoAttachSender, IDisposable>> CreateDedicatedWebSocketSenderForSessionAsync(string sessionId)
        {
            return _ctx.CreateDedicatedWebSocketSenderForSessionAsync(sessionId);
        }

        public string GetParsedJsonFromAgentResponse(string message, bool isError)
        {
            return (_ctx.ChatUIHelper ?? new ChatUIHelper()).GetParsedJsonFromAgentResponse(message, isError);
        }

        public void AddAutoAttachMultiFileResult(int index, string json) => _ctx.AddAutoAttachMultiFileResult(index, json);

        public void ClearAttachedFileAndShowUploadIndicator(string phase1Text)
        {
            _ctx.ChatUIHelper?.ClearAttachedFile(Browser);
            _ctx.ChatUIHelper?.ShowUploadStatusIndicator(Browser, phase1Text);
        }

        public void HideUploadIndicatorAndUpdateButton()
        {
            _ctx.ChatUIHelper?.HideUploadStatusIndicator(Browser);
            _ctx.UpdateButtonState();
        }

        public void InvokeUploadFailureAndResetUI(bool limparSugestoes, bool omitMessageBoxFallback = false)
        {
            _ctx.InvokeOnUI(() =>
            {
                _ctx.ChatUIHelper?.HideUploadStatusIndicator(Browser);
                _ctx.ChatUIHelper?.ClearAttachedFile(Browser);
                if (limparSugestoes)
                    _ctx.ChatUIHelper?.SetReportSuggestionsContent(Browser, false, (string[])null);
                _ctx.ChatUIHelper?.ShowServerErrorAndClose(Browser, ChatUIHelper.MsgErroCarregamentoCausa + ". " + ChatUIHelper.MsgErroCarregamentoSolucao,
                    false, omitMessageBoxFallback: omitMessageBoxFallback);
                _ctx.UpdateButtonState();
            });
        }

        /// <summary>A etapa vai ao host como {"etapa": ...} (repassada por NotifyValidationResult) e ao indicador.</summary>
        public void NotifyEtapa(string etapa)
        {
            if (string.IsNullOrWhiteSpace(etapa)) return;
            _ctx.InvokeOnUI(() => _ctx.ChatUIHelper?.UpdateUploadStatusText(Browser, etapa));
            _ctx.NotifyValidationResult(JsonConvert.SerializeObject(new { etapa }));
        }

        #endregion

        private void RunScript(string script)
        {
            try { Browser?.Document?.InvokeScript("eval", new object[] { "try { " + script + " } catch(e) {}" }); } catch { }
        }

        private static string ResolverCaminho(string filePath)
        {
            if (string.IsNullOrWhiteSpace(filePath)) return null;
            string nome = filePath.Trim().Trim('"');
            if (File.Exists(nome)) return Path.GetFullPath(nome);
            string pastaControle = Path.GetDirectoryName(typeof(ChatAttachmentHandler).Assembly.Location) ?? string.Empty;
            foreach (string pasta in new[] { pastaControle, Path.GetTempPath() })
            {
                string candidato = Path.Combine(pasta, Path.GetFileName(nome));
                if (File.Exists(candidato)) return candidato;
            }
            return null;
        }

        private static string TipoDoArquivo(string nome)
        {
            switch ((Path.GetExtension(nome) ?? string.Empty).ToLowerInvariant())
            {
                case ".pdf": return "application/pdf";
                case ".json": return "application/json";
                case ".csv": return "text/csv";
                case ".xml": return "application/xml";
                case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                default: return "text/plain";
            }
        }
    }
}
