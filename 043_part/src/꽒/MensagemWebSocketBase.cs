namespace 꽒
{
    /// <summary>
    /// Base of the notices GerenciadorWebSocket reads from its socket (꽇.MensagemNotificaContabil): the notice type, the
    /// key that picks the handler for the two notice types routed by key, and the id acknowledged
    /// back for those. Written from GerenciadorWebSocket.TratarMensagemAsync, its only reader; the
    /// wire names of these three fields are not in the checkout.
    /// </summary>
    public abstract class MensagemWebSocketBase
    {
        public string 꽯꼡 { get; set; }

        public string 꽯꼯 { get; set; }

        public string 꽯꼿 { get; set; }
    }
}
