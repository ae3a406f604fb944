using OnvioMessengerCommons.Enums;

namespace 꾈
{
    /// <summary>
    /// Written from its caller (PublicarDocumentosServico.cs): the chatbot data of a publication envelope (EnvelopePublicacao): the
    /// storage row's id, the content key the answer is written under and the chatbot action's
    /// type. The JSON names are not known, so the properties keep the callers' names.
    /// </summary>
    public class DadosChatbotPublicacao
    {
        public long 꽸꾋 { get; set; }

        public string 꽸꼾 { get; set; }

        public OnvioMessegerActionType 꽸꽐 { get; set; }
    }
}
