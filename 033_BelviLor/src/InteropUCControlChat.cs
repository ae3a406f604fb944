using System;
using System.Runtime.InteropServices;

namespace BelviLor
{    
    /// <summary>
    /// The COM identity of the dual interface. The GUID and DispIds must stay stable or compiled
    /// hosts break.
    /// </summary>
    [Guid("6d95867b-8be4-437a-9cb4-9788a84a613b")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface _InteropUCControlChat
    {
        /// <summary>Para uso de COM / host Domínio. Equivalente a InitializeConnection() (WinForms).</summary>
        [DispId(1)]
        void InitializeConetion();

        /// <summary>Para uso de COM / host Domínio. Equivalente a SetChatUIStyle(ChatUIStyle) (WinForms).</summary>
        [DispId(2)]
        void SetChatUIStyle(int estilo);

        /// <summary>Para uso de COM / host Domínio. Equivalente a SetProviderType(string) (WinForms).</summary>
        [DispId(3)]
        void SetProviderType(string providerType);

        /// <summary>Para uso de COM / host Domínio. Equivalente a SetLLMConfigFilePath(string) (WinForms).</summary>
        [DispId(4)]
        void SetLLMConfigFilePath(string filePath);

        /// <summary>Para uso de COM / host Domínio. Equivalente a SetApiBaseUrl(string) (WinForms).</summary>
        [DispId(5)]
        void SetApiBaseUrl(string baseUrl);

        /// <summary>Para uso de COM / host Domínio. Modo de operação na página do chat: 0 = GERAL, 1 = AlimentarBanco. Equivalente a SetMode(ChatMode) (WinForms).</summary>
        [DispId(6)]
        void SetMode(int modo);        

        /// <summary>Para uso de COM / host Domínio. Customer id enviado no header X-Api-CustomerId (o chat busca no App.Config se não informado). Equivalente a SetCustomerId(string) (WinForms).</summary>
        [DispId(8)]
        void SetCustomerId(string customerId);

        /// <summary>
        /// DispIds are not contiguous, since 7, 13, 14 and 23–25 are skipped. New members must not
        /// reuse a number already bound by a host.
        /// </summary>
        [DispId(9)]
        void ClearSession();

        /// <summary>
        /// The host reports whether its operation succeeded.
        /// </summary>
        [DispId(10)]
        void NotifyOperationResult(bool sucesso);

        /// <summary>
        /// Takes an int, while AIChatConfig.Submode holds a string. The conversion must produce the
        /// RelatorioSubmode string names.
        /// </summary>
        [DispId(11)]
        void SetSubmode(int submode);

        /// <summary>
        /// The host returns its validation result as a JSON string.
        /// </summary>
        [DispId(12)]
        void NotifyValidationResult(string json);

        /// <summary>Anexa arquivo do disco (mesmo fluxo que escolher pelo diálogo). Caminho completo e existente, ou apenas nome se o arquivo estiver na pasta do chat/Temp. Chamado pelo host COM.</summary>
        [DispId(15)]
        void AttachFromPath(string filePath);

        /// <summary>
        /// The session token is sent by the host through COM.
        /// </summary>
        [DispId(16)]
        void SetOnvioToken(string token);

        [DispId(17)]
        void SetUser(string user);

        /// <summary>
        /// The port arrives as text, while AIChatConfig.ProxyPort is an int, so it must be parsed.
        /// </summary>
        [DispId(18)]
        void SetProxyUrl(bool useProxy, string host, string port, string user, string password);

        /// <summary>
        /// Takes a message id and a feedback type as strings.
        /// </summary>
        [DispId(19)]
        void SendFeedback(string messageId, string feedbackType);

        [DispId(20)]
        void DebugLog(string message);

        /// <summary>Salva o último relatório agentRelatorioPbAnalise em PDF via link_analytics_ia (dashboard sucesso ou Gerar PDF).</summary>
        [DispId(21)]
        void SaveReportPdf();

        /// <summary>Para uso de COM / host Domínio. Define título do formulário e conteúdo (rubrica, padrão Domínio) para que a API trate em vez de depender só do modo de criação. Não tem efeito no host WinForms.</summary>
        [DispId(22)]
        void SetFormulaContext(string titulo, string conteudo);

        /// <summary>Aborta resposta do agente em andamento (HTTP, upload, WebSocket, histórico). Reenvio: enviar mensagem de novo.</summary>
        [DispId(26)]
        void CancelCurrentResponse();

        /// <summary>Código numérico do módulo ERP para headers (ex.: Folha=88, Fiscal=2). Não tem efeito no host WinForms.</summary>
        [DispId(27)]
        void SetSystemModule(int moduleCode);
    }
}
