using System;
using System.Collections.Generic;

namespace atendimento.Model
{
    /// <summary>
    /// The two log settings of the service that its log (꽀.EventLogServico, to which the callers' other
    /// LogDetailsModel calls are pointed) does not hold: the product's base path in data-center
    /// mode, where there is no registry entry to read it from, and the throttle that keeps a
    /// recurring error from being written more than once an hour.
    /// </summary>
    public static class LogDetailsModel
    {
        private static readonly Dictionary<string, DateTime> ultimosRegistros = new Dictionary<string, DateTime>();

        /// <summary>The process's own folder unless the process sets another.</summary>
        public static string CaminhoBase { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// True the first time a message is asked for within an hour; the same text asked again
        /// before the hour has passed is refused.
        /// </summary>
        public static bool PodeRegistrarMensagem(string mensagem)
        {
            string chave = mensagem ?? string.Empty;
            lock (ultimosRegistros)
            {
                DateTime ultimo;
                if (ultimosRegistros.TryGetValue(chave, out ultimo) && DateTime.Now - ultimo < TimeSpan.FromHours(1))
                {
                    return false;
                }
                ultimosRegistros[chave] = DateTime.Now;
                return true;
            }
        }
    }
}
