using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace DorleVexCore.Atendimento.Services
{
    /// <summary>
    /// One HttpClient shared by the process (Atendimento027's upload calls). Written from its
    /// caller: each send has its own timeout in seconds, applied by cancelling the request.
    /// </summary>
    public static class HttpClientStaticWrapper
    {
        private static readonly HttpClient Cliente = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        public static async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, int timeoutSeconds)
        {
            using (CancellationTokenSource limite = new CancellationTokenSource(TimeSpan.FromSeconds(timeoutSeconds)))
            {
                return await Cliente.SendAsync(request, limite.Token).ConfigureAwait(false);
            }
        }
    }
}
