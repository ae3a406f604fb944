/*
 * Sends an HttpRequestMessage through a new HttpClient. It goes through the configured proxy with
 * credentials when Settings.UseProxyToHttpClient is set, and directly otherwise. Before sending,
 * each EnviarAsync call applies process-wide ServicePointManager settings. These turn off the
 * Expect 100-continue handshake and install a certificate callback that accepts only certificates
 * with no SSL policy errors.
 */
using Comum;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;

namespace ConsultaQualificacaoCredito.Requisicao
{
	public static class ClienteHttp
	{
		public static void ConfigurarServicePoint()
		{
			ServicePointManager.Expect100Continue = false;
			// Removing the callback before adding it keeps a single subscription, because every
			// send runs this method again.
			ServicePointManager.ServerCertificateValidationCallback -= ClienteHttp.ValidarCertificado;
			ServicePointManager.ServerCertificateValidationCallback += ClienteHttp.ValidarCertificado;
		}

		private static bool ValidarCertificado(object obj, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			// Any policy error, such as a name mismatch or an untrusted chain, rejects the
			// connection.
			return errors == SslPolicyErrors.None;
		}

		/// <summary>
		/// timeOutRequest is in seconds. Zero or a negative value makes the HttpClient.Timeout
		/// setter throw ArgumentOutOfRangeException.
		/// </summary>
		public static async Task<HttpResponseMessage> EnviarAsync(HttpRequestMessage request, int timeOutRequest = 30)
		{
			HttpResponseMessage result;
			ClienteHttp.ConfigurarServicePoint();
			if (Settings.UseProxyToHttpClient)
			{
				result = await ClienteHttp.EnviarComProxyAsync(request, timeOutRequest);
			}
			else
			{
				result = await ClienteHttp.EnviarSemProxyAsync(request, timeOutRequest);
			}
			return result;
		}

		private static async Task<HttpResponseMessage> EnviarComProxyAsync(HttpRequestMessage request, int timeOutRequest)
		{
			HttpResponseMessage result;
			using (HttpClient httpClient = new HttpClient(new HttpClientHandler
			{
				Proxy = new WebProxy(Settings.PROXY_HTTP, Settings.PROXY_HTTP_PORT)
				{
					Credentials = new NetworkCredential(Settings.PROXY_HTTP_USERNAME, Settings.PROXY_HTTP_PASSWORD)
				},
				UseProxy = true
			}))
			{
				httpClient.Timeout = TimeSpan.FromSeconds((double)timeOutRequest);
				// SendAsync buffers the content by default before returning, so the response stays
				// readable after the client is disposed.
				result = await httpClient.SendAsync(request);
			}
			return result;
		}

		private static async Task<HttpResponseMessage> EnviarSemProxyAsync(HttpRequestMessage message, int timeOutRequest)
		{
			HttpResponseMessage result;
			using (HttpClient httpClient = new HttpClient())
			{
				httpClient.Timeout = TimeSpan.FromSeconds((double)timeOutRequest);
				result = await httpClient.SendAsync(message);
			}
			return result;
		}
	}
}
