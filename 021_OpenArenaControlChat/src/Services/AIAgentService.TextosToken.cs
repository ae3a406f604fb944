using System;

namespace OpenArenaControlChat.Services
{
    public partial class AIAgentService
    {
        // Cabeçalhos, chaves do JSON e textos de erro do pedido de token, da tabela oculta a.p.
        private readonly string[] textosToken = a.p.쨉().Split(new[] { a.p.쨊() }, StringSplitOptions.None);
    }
}
