// Stand-in for CefSharp's Cef class and settings base (CefSharp is not served here, and Chromium
// can't run): Initialize only records the settings, so the browser controls render nothing. The
// "CEF UI thread" is the thread pool.
using System.Threading.Tasks;

namespace CefSharp
{
    public static class Cef
    {
        private static readonly RequestContext globalRequestContext = new RequestContext();

        public static bool IsInitialized { get; private set; }

        public static TaskFactory UIThreadTaskFactory { get; } = new TaskFactory();

        public static IRequestContext GetGlobalRequestContext() => globalRequestContext;

        public static CefSettingsBase Settings { get; private set; }

        public static bool Initialize(CefSettingsBase settings, bool performDependencyCheck, IBrowserProcessHandler browserProcessHandler)
        {
            if (IsInitialized) return false;
            Settings = settings;
            return IsInitialized = true;
        }
    }

    public abstract class CefSettingsBase
    {
        public string CachePath { get; set; }
        public string AcceptLanguageList { get; set; }
    }
}
