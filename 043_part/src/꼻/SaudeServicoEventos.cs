using System;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ProcessadorFilaEventos in CamadaConsumoDeEventos.cs): the health
    /// of the invoice-events service as the sends see it, shared by every queue. 꽫() says whether
    /// sending may go on; 꽀(int) records an answered send (10 accepted, 5 duplicate: the weight is
    /// kept as the last one seen); 꽀() records a send that got no usable answer.
    /// The product's own rule is not in the checkout; this one is the class's choice: after
    /// three failures in a row the service counts as unhealthy for five minutes, and any answered
    /// send makes it healthy again.
    /// </summary>
    public static class SaudeServicoEventos
    {
        public const int FalhasParaPausa = 3;

        public static readonly TimeSpan Pausa = TimeSpan.FromMinutes(5);

        private static readonly object trava = new object();
        private static int falhasSeguidas;
        private static DateTime pausaAte = DateTime.MinValue;
        private static int ultimoPeso;

        /// <summary>Read by tests; replaces the clock.</summary>
        internal static Func<DateTime> Agora = () => DateTime.UtcNow;

        public static int UltimoPeso
        {
            get { lock (trava) { return ultimoPeso; } }
        }

        public static bool 꽫()
        {
            lock (trava)
            {
                return Agora() >= pausaAte;
            }
        }

        public static void 꽀(int peso)
        {
            lock (trava)
            {
                ultimoPeso = peso;
                falhasSeguidas = 0;
                pausaAte = DateTime.MinValue;
            }
        }

        public static void 꽀()
        {
            lock (trava)
            {
                falhasSeguidas++;
                if (falhasSeguidas >= FalhasParaPausa)
                {
                    pausaAte = Agora() + Pausa;
                    falhasSeguidas = 0;
                }
            }
        }
    }
}
