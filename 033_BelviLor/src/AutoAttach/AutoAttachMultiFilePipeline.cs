/*
 * Runs several local files through the same chat request, one after another, and fills one result
 * slot per file index through the host. RunAsync first runs the shared upload status phases; if
 * they throw, every slot gets the same error and the UI is reset. Otherwise it awaits
 * ProcessSingleFileAsync for each path in turn. Each file gets its own session and dedicated
 * WebSocket sender. The file is then uploaded and, when the upload returns a file id, held until
 * the security scan result arrives. Only then is the message sent with the file URL, and any
 * failure along the way becomes an error result for that index rather than an exception.
 */
using System;
using System.Threading.Tasks;
using BelviLor.Core.Models;

namespace BelviLor.AutoAttach
{
    /// <summary>
    /// Pipeline auto-attach (múltiplos arquivos): sessões, upload, WebSocket dedicado, resposta e renderização fina no host.
    /// </summary>
    public sealed class AutoAttachMultiFilePipeline
    {
        /// <summary>
        /// Every UI update, session call, upload, connection and JSON formatting goes through this
        /// host, so the pipeline holds no other state.
        /// </summary>
        private readonly IAutoAttachMultiFileHost _host;

        /// <summary>Tempo máximo aguardado pelo resultado da varredura de segurança antes de desistir do arquivo.</summary>
        private const int ScanTimeoutMs = 300_000;

        public AutoAttachMultiFilePipeline(IAutoAttachMultiFileHost host)
        {
            _host = host ?? throw new ArgumentNullException(nameof(host));
        }

        public async Task RunAsync(string[] paths, string initialMessage, ChatUIStyle style)
        {
            // A null or empty list returns before any host call, so no flow is started and no
            // indicator is shown.
            if (paths == null || paths.Length == 0) return;
            int pathCount = paths.Length;

            _host.StartAutoAttachMultiFileFlow(pathCount);
            _host.InvokeOnUI(() => _host.ClearAttachedFileAndShowUploadIndicator(ChatPersonalization.GetUploadStatusPhase1(style)));
            _host.NotifyEtapa("Iniciando sessão");

            // Read before the try so the failure path below can pass it to
            // InvokeUploadFailureAndResetUI.
            bool limparSugestoesEmFalha = ChatPersonalization.IsStyleWithReportSuggestions(style);
            string customerId = _host.CustomerId;
            // The host's agent id wins; the style-based lookup is only the fallback, and both
            // values are reused for every file's session.
            string agentId = _host.EffectiveAgentId ?? ChatPersonalization.GetAgentIdForStyle(style, null);

            try
            {
                await _host.RunUploadStatusPhasesAsync(style);
            }
            catch (Exception)
            {
                // One error JSON is built once and written to every index, so the host still
                // receives exactly pathCount results even though no file was processed.
                string errorJson = _host.GetParsedJsonFromAgentResponse("Houve uma falha ao carregar seus dados. Por favor, tente novamente mais tarde.", isError: true);
                _host.InvokeOnUI(() =>
                {
                    for (int i = 0; i < pathCount; i++)
                        _host.AddAutoAttachMultiFileResult(i, errorJson);
                });
                _host.InvokeUploadFailureAndResetUI(limparSugestoesEmFalha, omitMessageBoxFallback: false);
                return;
            }

            _host.NotifyEtapa("Carregando arquivo");
            // Files are awaited one at a time, so sessions and uploads never overlap and results
            // arrive in index order.
            for (int i = 0; i < pathCount; i++)
            {
                await ProcessSingleFileAsync(i, paths[i], initialMessage, customerId, agentId);
            }

            // Reached only after every file has produced its result, successful or not.
            _host.InvokeOnUI(() => _host.HideUploadIndicatorAndUpdateButton());
        }

        /// <summary>
        /// Every exit path writes exactly one result for index, including the catch-all below, so
        /// the caller's loop never sees an exception from here.
        /// </summary>
        private async Task ProcessSingleFileAsync(int index, string path, string initialMessage, string customerId, string agentId)
        {
            try
            {
                // A new session per file keeps each upload and agent conversation separate from
                // the other files.
                string sessionId = await _host.CreateSessionAsync(customerId, agentId);
                if (string.IsNullOrWhiteSpace(sessionId))
                {
                    _host.InvokeOnUI(() => _host.AddAutoAttachMultiFileResult(index, _host.GetParsedJsonFromAgentResponse("Não foi possível criar sessão.", isError: true)));
                    return;
                }

                var senderConnection = await _host.CreateDedicatedWebSocketSenderForSessionAsync(sessionId);
                IAutoAttachSender sender = senderConnection?.Item1;
                IDisposable connection = senderConnection?.Item2;
                if (sender == null)
                {
                    _host.InvokeOnUI(() => _host.AddAutoAttachMultiFileResult(index, _host.GetParsedJsonFromAgentResponse("Não foi possível conectar WebSocket dedicado para esta sessão.", isError: true)));
                    return;
                }

                try
                {
                    // Reading happens only after the connection exists, so the finally below
                    // disposes it on this failure too.
                    if (!_host.TryReadFileFromPath(path, out byte[] fileBytes, out string mimeType))
                    {
                        _host.InvokeOnUI(() => _host.AddAutoAttachMultiFileResult(index, _host.GetParsedJsonFromAgentResponse("Arquivo não encontrado ou não legível.", isError: true)));
                        return;
                    }

                    var uploadResp = await _host.UploadToSessionAsync(fileBytes, mimeType, sessionId);
                    if (!uploadResp.Success || string.IsNullOrWhiteSpace(uploadResp.FileUrl))
                    {
                        // The server's Message is preferred over Error, and a fixed text is used
                        // when both are null.
                        string errMsg = uploadResp.Message ?? uploadResp.Error ?? "Erro no upload.";
                        _host.InvokeOnUI(() => _host.AddAutoAttachMultiFileResult(index, _host.GetParsedJsonFromAgentResponse(errMsg, isError: true)));
                        return;
                    }

                    // Varredura de segurança: o backend emite <c>storage:file-scan-result</c> no WebSocket
                    // da sessão logo após o upload. Bloqueamos o envio para <c>/chat</c> até recebê-lo, para
                    // garantir que arquivos com risco não cheguem ao agente.
                    string uploadedFileId = uploadResp.FileId;
                    // When the upload response carries no file id, the scan wait is skipped and
                    // the file goes straight to the send step.
                    if (!string.IsNullOrWhiteSpace(uploadedFileId))
                    {
                        _host.NotifyEtapa("Verificando segurança do arquivo");

                        // A null result means the timeout elapsed before a matching scan event
                        // arrived on this session's WebSocket.
                        var scanResult = await sender.WaitForFileScanAsync(uploadedFileId, ScanTimeoutMs);
                        if (scanResult == null)
                        {
                            _host.InvokeOnUI(() => _host.AddAutoAttachMultiFileResult(index, _host.GetParsedJsonFromAgentResponse("Tempo esgotado aguardando a verificação de segurança do arquivo. Tente novamente.", isError: true)));
                            return;
                        }

                        if (scanResult.IsThreat)
                        {
                            _host.InvokeOnUI(() => _host.AddAutoAttachMultiFileResult(index, _host.GetParsedJsonFromAgentResponse("Arquivo com falha de segurança", isError: true)));
                            return;
                        }

                        if (scanResult.IsError)
                        {
                            // The scan status is embedded in the text so the user sees which state
                            // the scan ended in.
                            string scanErr = $"Falha na verificação de segurança do arquivo ({scanResult.ScanStatus}).";
                            _host.InvokeOnUI(() => _host.AddAutoAttachMultiFileResult(index, _host.GetParsedJsonFromAgentResponse(scanErr, isError: true)));
                            return;
                        }
                    }

                    string fileUrl = uploadResp.FileUrl;
                    _host.NotifyEtapa("Processando requisição");

                    var response = await sender.SendAsync(initialMessage, new[] { fileUrl }, sessionId);
                    // On success the agent message is used; on failure Error wins, then Message,
                    // then a fixed text, e.g. Success=false, Error=null, Message="x" gives "x".
                    string message = response.Success ? response.Message : (response.Error ?? response.Message ?? "Erro");
                    bool isError = !response.Success;
                    _host.InvokeOnUI(() =>
                    {
                        string parsed = _host.GetParsedJsonFromAgentResponse(message, isError);
                        // An empty parse result is replaced by a small JSON placeholder so the
                        // slot still receives a value.
                        if (string.IsNullOrWhiteSpace(parsed)) parsed = "{\"vazio\": true}";
                        _host.AddAutoAttachMultiFileResult(index, parsed);
                    });
                }
                finally
                {
                    // Disposing ends the dedicated WebSocket opened for this file once its work is
                    // done.
                    connection?.Dispose();
                }
            }
            catch (Exception ex)
            {
                // The exception text is appended so the per-file result shows what failed.
                _host.InvokeOnUI(() => _host.AddAutoAttachMultiFileResult(index, _host.GetParsedJsonFromAgentResponse("Erro ao processar arquivo: " + ex.Message, isError: true)));
            }
        }
    }
}
