namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>Whether a stop of the action synchronization was asked for (cleared when it starts).</summary>
    public static class ServiceStatus
    {
        private static volatile bool stopRequested;

        public static bool IsStopRequested()
        {
            return stopRequested;
        }

        public static void SetStopRequested(bool value)
        {
            stopRequested = value;
        }
    }
}
