/*
 * Warning codes: negative values between -114 and -109, None at zero, and positive values up to
 * 14. Only some members carry Description attributes with Portuguese text for the user.
 */
using System.ComponentModel;

namespace atendimento.Enums
{
    public enum WarningType
    {
        /// <summary>
        /// This and the next member both describe the same-name conflict; this one replaces the old
        /// document, the next renames it and keeps both.
        /// </summary>
        [Description("Já existe um documento com mesmo nome na mesma pasta. Para substituir o documento existente com este, clique em 'Confirmar/Repetir'. Para manter somente o documento antigo, clique em 'Responder'.")]
        DocumentAlreadyExistsOnvioMessenger = -114,
        
        [Description("Já existe um documento com mesmo nome na mesma pasta. Para renomear o documento existente e manter ambos, clique em 'Confirmar/Repetir'. Para manter somente o documento antigo, clique em 'Responder'.")]
        DocumentAlreadyViewedOnvioMessenger = -113,
        
        /// <summary>
        /// Values -110 and -109 equal XmlReturns.WarningOnly and WarningResendInformation, so one
        /// int code casts to either enum with the same number.
        /// </summary>
        OnlyWarning = -110,
        ResendInformation = -109,
        /// <summary>
        /// Zero is the default of any WarningType field or array element not set explicitly.
        /// </summary>
        None = 0,
        DocumentNameExists = 1,
        DocumentVisualized = 2,
        GeneratedFromError = 3,
        GeneratedFromWarningCode = 4,
        DranenexProcess = 5,
        ProxyError = 6,
        PublicationOnvioMessengerError = 7,
        
        [Description("Não foi possível enviar a resposta ao cliente. Favor clicar no botão Confirmar/Repetir para tentar fazer o envio novamente.")]
        ResponseClientOnvioMessengerError = 8,
        
        [Description("Não foi possível processar este pedido. Favor clicar no botão Confirmar/Repetir para processar novamente, ou clicar em Responder para retornar com uma mensagem ao cliente.")]
        ResendActionOnvioMessengerToDWError = 9,
        
        InovaNotice = 10,
        DocumentBlockedOnChatbot = 11,
        AwaitingInformation = 12,
        InformationSend = 13,
        // Used by the service (043); numbered after the known ones.
        UnexpectedError = 14,
    }
}
