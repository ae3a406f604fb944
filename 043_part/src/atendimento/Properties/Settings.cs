using System.Configuration;

namespace atendimento.Properties
{
    /// <summary>
    /// The service's settings that the Onvio action classes read (application settings of the
    /// service's config file; empty when the file does not set them): the connection name of the
    /// action synchronization, the two request messages and the language the chatbot's requests
    /// accept their answers in.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string SchemaDb
        {
            get { return (string)this["SchemaDb"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string UnrecognizedServiceMsg
        {
            get { return (string)this["UnrecognizedServiceMsg"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string RequestPostFail
        {
            get { return (string)this["RequestPostFail"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("")]
        public string AcceptLanguageResponse
        {
            get { return (string)this["AcceptLanguageResponse"]; }
        }
    }
}
