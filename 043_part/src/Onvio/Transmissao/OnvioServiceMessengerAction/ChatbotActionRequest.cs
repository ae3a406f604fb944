using System;
using Newtonsoft.Json;
using OnvioMessengerCommons.Enums;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>
    /// The action request as serialized for the chatbot. The JSON names use snake_case Portuguese
    /// keys.
    /// </summary>
    public class ChatbotActionRequest
    {
        private Guid guidAcao;
        private OnvioMessegerActionType tipoAcao;
        private string parametroLink;
        private Guid? guidAcaoPrincipal;

        /// <summary>
        /// GUID de rastreio para execução de ações
        /// </summary>
        [JsonProperty("guid_acao")]
        public System.Guid GuidAcao
        {
            get => guidAcao;
            set => guidAcao = value;
        }

        /// <summary>
        /// Tipo de ação do contexto de onvio messenger.
        /// </summary>
        [JsonProperty("tipo_acao")]
        public OnvioMessegerActionType TipoAcao
        {
            get => tipoAcao;
            set => tipoAcao = value;
        }

        /// <summary>
        /// Relativo ao parametro para execução de ação, relacionado ao QueryString do chatbot.
        /// </summary>
        [JsonProperty("parametro_link")]
        public string ParametroLink { get => parametroLink; set => parametroLink = value; }

        /// <summary>
        /// GUID da ação principal.
        /// </summary>
        [JsonProperty("guid_acao_principal")]
        public Guid? GuidAcaoPrincipal { get => guidAcaoPrincipal; set => guidAcaoPrincipal = value; }
    }
}
