using System;

namespace 꼨
{
    /// <summary>
    /// Tells whether an event of the document-sending API (controleAPI) belongs to the e-mail
    /// channel, whose message date ProcessadorEventosControleApi corrects before storing it. Written from that caller: an
    /// e-mail event is one whose type names the channel ("mail" in it, any case).
    /// </summary>
    public static class clsEventoEmail
    {
        public static bool VerificaEEmail(string tipoEvento)
        {
            return !string.IsNullOrEmpty(tipoEvento) && tipoEvento.IndexOf("mail", StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
