using System.Drawing;

namespace 싲 {
    /// <summary>The tray icons: running and stopped.</summary>
    public static class 슘 {
        public static Icon 싺() { return Load("executando.ico"); }

        public static Icon 슎() { return Load("parado.ico"); }

        private static Icon Load(string name) {
            using (var stream = typeof(슘).Assembly.GetManifestResourceStream("싲." + name)) {
                return new Icon(stream);
            }
        }
    }
}
