/*
 * Holds the agent's connection and app settings with their startup defaults. ControlApp fills the
 * connection name, automatic-start flag and proxy fields from the registry, and sets the two
 * connection flags as the connection changes state.
 */
namespace atendimento
{
    class ApplicationDataDefault
    {
        //Connection
        public string ConnectionName = "";
        public string VersionStart = "8.2C-01"; //Versao que libera o restart do database
        public bool BDisConnected = false;
        public bool BDStartConnect = false;
        public string DBuser = "USER_DORLEVEX";
        public string DBpass = "<DB_PASSWORD>";

        //App Data
        public string AutomaticServiceStart = "0";
        public string ProxyActive = "0";
        public string ProxyAddress = "";
        public string ProxyPort = "";
        public string ProxyUser = "";
        public string ProxyPass = "";
    }
}
