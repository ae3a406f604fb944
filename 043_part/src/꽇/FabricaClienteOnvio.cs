/*
 * Builds a managed ClientWebSocket with an optional proxy, adding proxy credentials only for a
 * non-empty user name, and sets a single request header taken from the configuration.
 */
using ConexoesDBODBC.Sybase;
using System.Net.WebSockets.Managed;


namespace 꽇
{
    public class FabricaClienteOnvio : 꽒.IFabricaClienteWebSocket
    {
        public ClientWebSocket 꽀(꽒.IConfiguracaoWebSocket configuracao)
        {
            ClientWebSocket cliente = new ClientWebSocket();
            if (configuracao.꼲())
            {
                System.Net.WebProxy proxy = new System.Net.WebProxy(configuracao.꼨(), configuracao.꽋());
                if (string.IsNullOrEmpty(configuracao.꽿()) == false)
                {
                    proxy.Credentials = new System.Net.NetworkCredential(
                        configuracao.꽿(), configuracao.꽇());
                }
                cliente.Options.Proxy = proxy;
            }

            // Unlike the Iceberg factory, this adds no secret-based header, only this one value.
            cliente.Options.SetRequestHeader(
                a.gv.꽽꽄(),
                configuracao.꽷());

            return cliente;
        }
    }
}
