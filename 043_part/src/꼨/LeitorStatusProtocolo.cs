namespace 꼨
{
    /// <summary>
    /// Reads the status of a conversation event from its protocol field (ProcessadorEventosConversa's ValidaAnexos): 1
    /// (the contact is reset), 2 (a plain event), 3 or 4 (logged as handled, no history). Written
    /// from that caller: the protocol's own form is not in the checkout, so a protocol that carries
    /// one of the four numbers gives it, and any other text (or none) is a plain event (2).
    /// </summary>
    public class LeitorStatusProtocolo
    {
        public int 꽫(string protocolo)
        {
            int status;
            if (!string.IsNullOrEmpty(protocolo) && int.TryParse(protocolo.Trim(), out status) && status >= 1 && status <= 4)
            {
                return status;
            }
            return 2;
        }
    }
}
