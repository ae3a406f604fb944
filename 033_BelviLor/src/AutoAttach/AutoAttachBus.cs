using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using BelviLor.Providers;

namespace BelviLor.AutoAttach
{
    /// <summary>
    /// Host do fluxo auto-attach: BeginCheckFile, Upload, criação de sessão, envio de mensagem (SendMessageHeadlessAsync/WebSocket e TryCompletePendingResponse), etc.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IAutoAttachMultiFileHost
    {
        /// <summary>
        /// The total count is set before any result is added by index.
        /// </summary>
        void StartAutoAttachMultiFileFlow(int totalCount);
        void InvokeOnUI(Action action);
        System.Threading.Tasks.Task RunUploadStatusPhasesAsync(Core.Models.ChatUIStyle style);
        System.Threading.Tasks.Task<string> CreateSessionAsync(string customerId, string agentId);
        /// <summary>
        /// The Try pattern reports an unreadable file through the return value, not an exception.
        /// </summary>
        bool TryReadFileFromPath(string path, out byte[] fileBytes, out string fileName);
        System.Threading.Tasks.Task<Providers.SessionFileUploadResponse> UploadToSessionAsync(byte[] fileBytes, string fileName, string sessionId);

        /// <summary>Cria o WebSocket dedicado e conecta com êxito.</summary>
        System.Threading.Tasks.Task<System.Tuple<IAutoAttachSender, IDisposable>> CreateDedicatedWebSocketSenderForSessionAsync(string sessionId);

        /// <summary>Extrai o JSON parseado da resposta do agente (para estilos Rubricas/Consultorias no endpoint síncrono headless).</summary>
        string GetParsedJsonFromAgentResponse(string message, bool isError);

        /// <summary>
        /// The index refers to the position within the total count given to
        /// StartAutoAttachMultiFileFlow.
        /// </summary>
        void AddAutoAttachMultiFileResult(int index, string json);
        void ClearAttachedFileAndShowUploadIndicator(string phase1Text);
        void HideUploadIndicatorAndUpdateButton();
        /// <summary>
        /// A true value clears the suggestions too. omitMessageBoxFallback suppresses the message
        /// box.
        /// </summary>
        void InvokeUploadFailureAndResetUI(bool limparSugestoes, bool omitMessageBoxFallback = false);
        void NotifyEtapa(string etapa);

        string CustomerId { get; }
        string EffectiveAgentId { get; }
        Core.Models.ChatUIStyle ChatUIStyle { get; }
    }

    /// <summary>
    /// Sender do agente para o fluxo auto-attach: SendAsync (headless/WebSocket), TryCompletePendingResponse (adota resposta no WebSocket principal).
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IAutoAttachSender
    {
        /// <summary>
        /// fileUrls is an array so one message can carry several uploaded files. A null sessionId
        /// is allowed by the signature.
        /// </summary>
        Task<ChatResponse> SendAsync(string message, string[] fileUrls, string sessionId = null);
        /// <summary>
        /// Returns false when no response was pending to adopt.
        /// </summary>
        bool TryCompletePendingResponse(ChatResponse response);
        /// <summary>Aguarda ScanResult[fileId] ou timeout. Evita conflito de pendências ao reusar o mesmo sender.</summary>
        Task<FileScanResultEventArgs> WaitForFileScanAsync(string fileId, int timeoutMs = 300000);
        /// <summary>Entrega ScanResult[fileId] a quem está esperando (Wait ou AddScan). Assim o Wait e o AddScan recebem.</summary>
        void NotifyFileScanResult(FileScanResultEventArgs args);
    }
}
