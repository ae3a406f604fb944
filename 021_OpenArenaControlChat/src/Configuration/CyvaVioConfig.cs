using System;

namespace OpenArenaControlChat.Configuration
{
    public static class CyvaVioConfig
    {
        public static class Auth
        {
            /// <summary>
            /// Endereço do pedido de token: o do serviço (AIAgentManager), ou o da variável de
            /// ambiente OPENARENA_TOKEN_URL quando ela existe.
            /// </summary>
            public static string TokenUrl =>
                Environment.GetEnvironmentVariable("OPENARENA_TOKEN_URL") ?? "https://agent.alibabaaigc.com/api/accessTokens/remote/v2";
        }
    }
}
