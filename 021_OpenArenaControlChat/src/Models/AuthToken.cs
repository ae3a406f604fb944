using System;

namespace OpenArenaControlChat.Models
{
    /// <summary>
    /// Token de acesso obtido na autenticação; vale até ExpiresAt.
    /// </summary>
    public class AuthToken
    {
        public string Token { get; set; }
        public string TokenType { get; set; }
        public DateTime ExpiresAt { get; set; }

        public bool IsValid => !string.IsNullOrEmpty(Token) && DateTime.Now < ExpiresAt;
    }
}
