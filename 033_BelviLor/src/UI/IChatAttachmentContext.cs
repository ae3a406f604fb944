using System;
using System.Net.Http;
using System.Net.WebSockets;
using System.Threading.Tasks;
using BelviLor.AutoAttach;
using BelviLor.Core.Models;
using BelviLor.Providers;

namespace BelviLor.UI
{
    /// <summary>
    /// Contexto de anexo compartilhado entre o host WinForms e o host COM.
    /// Reúne o estado e as operações de sessão/anexo/upload/scan/WebSocket usadas
    /// pelo fluxo de anexo, implementado pelos dois hosts como uma única implementação
    /// (o host COM delegando ao WinForms quando ele estiver vivo).
    /// Objetivo: garantir paridade total e evitar duplicação de código.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IChatAttachmentContext
    {
        // Estado
        AIChatConfig Config { get; }
        /// <summary>
        /// Settable because the attachment flow replaces the session after creating a new one.
        /// </summary>
        string SessionId { get; set; }
        System.Windows.Forms.WebBrowser WebBrowser { get; }
        ChatUIHelper ChatUIHelper { get; }
        IAutoAttachSender AutoAttachSender { get; }
        /// <summary>
        /// Operations that marshal to the UI thread should check this first.
        /// </summary>
        bool IsDisposed { get; }

        // Utilitários de hospedagem
        void InvokeOnUI(Action action);

        // Estado do chat/JS
        void UpdateButtonState();
        /// <summary>
        /// Two overloads cover one file URL or several. The single-URL overload allows null,
        /// meaning the message has no file.
        /// </summary>
        void SendInitialMessageSilently(string message, string fileUrl = null);
        void SendInitialMessageSilently(string message, string[] fileUrls);
        void SetLastUploadedFileUrl(string url);
        void SetSessionFileUrls(string[] urls);

        // Transição para modo de anexo arrastado/fixo (indicador mantido após o envio)
        void SetAttachFilePath(string path);

        /// <summary>
        /// Clears the auto-attach path so a later load does not attach the file again.
        /// </summary>
        void ClearAutoAttachPath();
        void StartAutoAttachMultiFileFlow(int totalCount);
        void AddAutoAttachMultiFileResult(int index, string json);
        void NotifyValidationResult(string json);

        // Scan / WebSocket / senders
        Task<FileScanResultEventArgs> WaitForFileScanAsync(string fileId, int timeoutMs);
        /// <summary>
        /// Ensures the WebSocket is subscribed to the given session.
        /// </summary>
        Task EnsureWebSocketSubscribedToSessionAsync(string sessionId);
        /// <summary>
        /// The returned IDisposable owns the dedicated socket. The caller must dispose it when the
        /// session flow ends.
        /// </summary>
        Task<Tuple<IAutoAttachSender, IDisposable>> CreateDedicatedWebSocketSenderForSessionAsync(string sessionId);

        /// <summary>Host do modo Pb + página de AnalyticsPb (anexo mostra painel em vez de abrir o chat).</summary>
        AnalyticsPbHost AnalyticsPbHost { get; }
    }
}
