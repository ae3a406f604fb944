namespace OpenArenaControlChat.Models
{
    /// <summary>
    /// Corpo do pedido de token (client credentials); os nomes são os campos do JSON.
    /// </summary>
    public class CyvaVioAuthRequest
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string audience { get; set; }
        public string grant_type { get; set; }
    }
}
