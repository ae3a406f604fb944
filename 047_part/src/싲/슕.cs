using System.Net;

namespace 싲 {
    /// <summary>The login of the accounting database.</summary>
    public static class 슕 {
        /// <summary>
        /// The personal account when it is set (login and password); without it there is no
        /// login: the agent's own login is not part of the checkout.
        /// </summary>
        public static NetworkCredential 슨() {
            return AgentSettings.ExecutorAuthenticationType ? new NetworkCredential(AgentSettings.ExecutorLogin, AgentSettings.ExecutorPassword.ToString()) : null;
        }
    }
}
