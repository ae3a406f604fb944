namespace 꼨
{
    /// <summary>
    /// The text ProcessadorEventosControleApi stores as the WS return message of a controleAPI event
    /// (controleAPINF.mensagemRetornoWS): the event's type as the API named it (empty when none).
    /// Written from that caller.
    /// </summary>
    public static class clsMensagemEvento
    {
        public static string ObterMensagem(string tipoEvento)
        {
            return tipoEvento ?? string.Empty;
        }
    }
}
