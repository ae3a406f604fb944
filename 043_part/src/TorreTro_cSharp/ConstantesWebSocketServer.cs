/*
 * Shared WebSocket server constants, plus one mutable static timestamp that starts unset.
 */
using System;

namespace TorreTro_cSharp
{
    public class ConstantesWebSocketServer
    {
        public const string Url = "onvio.com.br";
        public const int MaximoDias = 1;
        public const int TimeoutRegistroTokenSegundos = 1;
        public static DateTime? Ultimaatualizacaorelatorioervacontabilizacao = null;
    }
}
