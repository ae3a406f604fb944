using System;
using System.Security;

namespace 꽒
{
    /// <summary>
    /// The connection settings of a WebSocket channel (꽇.ContextoNotificaContabil for the accounting notifications),
    /// written from the code that reads them: the login (꽀) and client id (꽫) sent on connect, the
    /// proxy switch (꼲), host (꼨), port (꽋), user (꽿) and password (꽇), the channel password (꽰),
    /// the authorization header value (꽷), the auto-register switch (꾈) and the socket address (꼵).
    /// </summary>
    public interface IConfiguracaoWebSocket
    {
        string 꽀();

        string 꽫();

        bool 꼲();

        string 꼨();

        int 꽋();

        string 꽿();

        SecureString 꽇();

        SecureString 꽰();

        string 꽷();

        bool 꾈();

        Uri 꼵();
    }
}
