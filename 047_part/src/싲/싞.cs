using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace 싲 {
    /// <summary>Facts about this machine and the program.</summary>
    public static class 싞 {
        /// <summary>The agent can run here: the machine has a network address to be known by.</summary>
        public static bool 싺() { return !string.IsNullOrEmpty(GetMacAddress()); }

        /// <summary>The program's version.</summary>
        public static string 슨() { return typeof(싞).Assembly.GetName().Version.ToString(); }

        /// <summary>Compares two texts, ignoring case.</summary>
        public static int 싲(string o, string p) { return string.Compare(o, p, StringComparison.OrdinalIgnoreCase); }

        /// <summary>The MAC address of the first working network adapter, which identifies the agent.</summary>
        public static string GetMacAddress() {
            var nic = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().ToString())
                .FirstOrDefault(a => a.Length > 0 && a.Trim('0').Length > 0);
            return nic ?? string.Empty;
        }

        /// <summary>A program path that can be started: a full path.</summary>
        public static bool 싲(string o) { return !string.IsNullOrEmpty(o) && Path.IsPathRooted(o); }
    }
}
