using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace 싲 {
    /// <summary>
    /// The agent's stored settings, under the machine's key of the server (싣.ServerRegistryKey);
    /// values marked secret are kept encrypted for the user (DPAPI).
    /// </summary>
    public class GeneralSystemPropertiesManager {
        private static readonly GeneralSystemPropertiesManager instance = new GeneralSystemPropertiesManager();

        public static GeneralSystemPropertiesManager Instance { get { return instance; } }

        /// <summary>The value stored under the name, or the default when there is none.</summary>
        public T GetFirstOrDefault<T>(string name, bool secret, T defaultValue) {
            using (var key = Registry.LocalMachine.OpenSubKey(싣.ServerRegistryKey)) {
                object value = key?.GetValue(name);
                if (value == null) { return defaultValue; }
                string text = secret ? 슨(value.ToString(), false) : value.ToString();
                return (T)Convert.ChangeType(text, typeof(T));
            }
        }

        public void Save(string name, string value, bool secret) {
            using (var key = Registry.LocalMachine.CreateSubKey(싣.ServerRegistryKey)) {
                key.SetValue(name, secret ? 슨(value, true) : value ?? string.Empty);
            }
        }

        /// <summary>Encrypts a value for the user (p true), or decrypts one (p false).</summary>
        public string 슨(string o, bool p) {
            if (string.IsNullOrEmpty(o)) { return string.Empty; }
            return p
                ? Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(o), null, DataProtectionScope.CurrentUser))
                : Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(o), null, DataProtectionScope.CurrentUser));
        }
    }
}
