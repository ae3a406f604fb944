/*
 * Builds a managed ClientWebSocket from a WebSocket configuration. A proxy is attached only when
 * the configuration enables one, and it gets credentials only when a user name is set. Two request
 * headers are added: a value from the configuration, and a configured prefix joined to a secret
 * read from a SecureString.
 */
using ConexoesDBODBC.Sybase;
using System.Net.WebSockets.Managed;

namespace 꽇
{
    public class FabricaClienteIceberg : 꽒.IFabricaClienteWebSocket
    {
        public ClientWebSocket 꽀(꽒.IConfiguracaoWebSocket configuracao)
        {
            ClientWebSocket cliente = new ClientWebSocket();
            if (configuracao.꼲())
            {
                System.Net.WebProxy proxy = new System.Net.WebProxy(configuracao.꼨(), configuracao.꽋());
                // An empty or null user name leaves the proxy without credentials.
                if (string.IsNullOrEmpty(configuracao.꽿()) == false)
                {
                    proxy.Credentials = new System.Net.NetworkCredential(
                        configuracao.꽿(), configuracao.꽇());
                }
                cliente.Options.Proxy = proxy;
            }

            cliente.Options.SetRequestHeader(
                a.gv.꽽꽄(),
                configuracao.꽷());

            // The SecureString is turned into a plain managed string here to build the header
            // value.
            cliente.Options.SetRequestHeader(
                a.gv.꽗꽖(),
                a.gv.꾂꾈() + 꼨.ConversorSecureString.꽀(configuracao.꽰()));

            return cliente;
        }
    }
}
