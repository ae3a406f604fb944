using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dominio.Mail.ApplicationCore.DomainServices.Receivers;
using Google.Apis.Auth.OAuth2.Requests;
using Xunit;

namespace Dominio.Mail.ConsoleApp.Tests
{
    /// <summary>
    /// The Google sign-in window: a local page stands in for the sign-in server and sends the
    /// browser on to the localhost redirect with the authorization code.
    /// </summary>
    public class EmbeddedBrowserCodeReceiverTests
    {
        [Fact]
        public void ReceiveCodeAsync_GivesTheCodeOfTheLocalhostRedirect()
        {
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            int port = ((IPEndPoint)porta.LocalEndpoint).Port;
            porta.Stop();

            using (var servidor = new HttpListener())
            {
                servidor.Prefixes.Add($"http://localhost:{port}/");
                servidor.Start();
                Task.Run(() =>
                {
                    while (servidor.IsListening)
                    {
                        HttpListenerContext contexto;
                        try { contexto = servidor.GetContext(); } catch (HttpListenerException) { return; } catch (ObjectDisposedException) { return; }
                        if (contexto.Request.Url.AbsolutePath == "/auth")
                        {
                            contexto.Response.StatusCode = 302;
                            contexto.Response.RedirectLocation = $"http://localhost:{port}/?code=4/codigo-1&scope=mail";
                        }
                        else
                        {
                            byte[] pagina = Encoding.UTF8.GetBytes("<html><title>ok</title></html>");
                            contexto.Response.ContentType = "text/html";
                            contexto.Response.OutputStream.Write(pagina, 0, pagina.Length);
                        }
                        contexto.Response.Close();
                    }
                });

                var pedido = new AuthorizationCodeRequestUrl(new Uri($"http://localhost:{port}/auth")) { ClientId = "cliente", RedirectUri = "http://localhost" };
                var resposta = new EmbeddedBrowserCodeReceiver().ReceiveCodeAsync(pedido, CancellationToken.None);

                Assert.True(resposta.Wait(TimeSpan.FromSeconds(30)));
                Assert.Equal("4/codigo-1", resposta.Result.Code);
            }
        }
    }
}
