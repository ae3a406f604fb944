namespace paginaWebDranenex.XML.DTO
{
    /// <summary>
    /// The stopwatch of the routines' API calls, shared by every checker (EmailChecker starts it
    /// before a request and stops it after, recording or discarding the time). Written from its
    /// caller.
    /// </summary>
    public static class RotinasApi
    {
        private static readonly RegistryStopWatch relogio = new RegistryStopWatch();

        public static void StartStopWatch()
        {
            relogio.startStopWatch();
        }

        public static void StopStopWatch()
        {
            relogio.stopAndGraveStopWatch();
        }

        public static void stopStopWatchWithoutGrave()
        {
            relogio.stopStopWatchWithoutGrave();
        }
    }
}
