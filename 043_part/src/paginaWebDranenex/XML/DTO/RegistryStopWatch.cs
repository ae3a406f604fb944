using System;
using System.Diagnostics;

namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// Times a checker's requests (EmailChecker, RotinasApi): started before a request, stopped after
    /// it; stopAndGraveStopWatch records the time taken, stopStopWatchWithoutGrave discards it.
    /// Written from its callers.
    /// </summary>
    public class RegistryStopWatch
    {
        private readonly Stopwatch relogio = new Stopwatch();
        private TimeSpan gravado;

        public void startStopWatch()
        {
            this.relogio.Restart();
        }

        public void stopAndGraveStopWatch()
        {
            this.relogio.Stop();
            this.gravado = this.relogio.Elapsed;
        }

        public void stopStopWatchWithoutGrave()
        {
            this.relogio.Stop();
        }

        /// <summary>The time of the last request recorded.</summary>
        public TimeSpan getGravado()
        {
            return this.gravado;
        }
    }
}
