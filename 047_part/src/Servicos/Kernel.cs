using 싲;

namespace Servicos
{
    /// <summary>Runs the action dispatcher (싣) on its own thread, one at a time.</summary>
    public static class Kernel
    {
        private static readonly object sync = new object();
        private static 싣 dispatcher;

        /// <summary>The launcher the kernel was last started by.</summary>
        public static Launcher Launcher { get; private set; }

        public static void Start(Launcher launcher)
        {
            lock (sync)
            {
                Launcher = launcher;
                if (dispatcher != null && dispatcher.IsRunning())
                    return;
                dispatcher = new 싣(typeof(싣).FullName);
                dispatcher.Start(true);
            }
        }

        /// <summary>Stops the dispatcher; forced, it asks first while actions run (and may throw StopCancelledException).</summary>
        public static void Stop(bool forcar = false)
        {
            lock (sync)
            {
                if (dispatcher == null)
                    return;
                dispatcher.Stop(forcar);
                dispatcher = null;
            }
        }
    }
}
