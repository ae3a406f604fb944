/*
 * Holds one chatbot action failure: its external identifier, code, time and reason message.
 */
using System;

namespace atendimento.Chatbot.Banco
{
    class DadosAcaoErroChatBot
    {
        public string GuidExterno { get; set; }
        public int Codigo { get; set; }
        public DateTime DataHora { get; set; }
        public string MensagemMotivo { get; set; }
    }
}
