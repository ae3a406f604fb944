using System.Drawing;

namespace 싲 {
    /// <summary>The tray icons: running and stopped.</summary>
    public static class TrayIcons {
        public static Icon GetRunning() { return Load("executando.ico"); }

        public static Icon GetStopped() { return Load("parado.ico"); }

        private static Icon Load(string name) {
            using (var stream = typeof(TrayIcons).Assembly.GetManifestResourceStream("싲." + name)) {
                return new Icon(stream);
            }
        }
    }
}
