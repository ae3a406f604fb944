/*
 * Wraps an IOrchestratorApiClient behind the IOrchestratorProgressClient contract for schedule
 * (Agendamento) records over HTTP. The constructor either uses an injected client or builds one
 * from a base URL and an HttpClient from CriarHttpClient, which reads its proxy settings from the
 * static Logging.BancoDados. Create, update and list calls pass straight through. Read, delete and
 * health calls turn some failures into null, true or false instead of exceptions.
 */
namespace Servicos.Clients
{
    using Dominio.RotinasAutomaticas.Client.OrchestratorApi;
    using global::Servicos.Clients.Progresso;
    using global::Servicos.Metricas;
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Cliente WebAPI do Orchestrator para gerenciar agendamentos e checkpoints de execu o (Servi o Windows).
    /// </summary>
    public class OrchestratorProgressClientWin : IOrchestratorProgressClient
    {
        private readonly IOrchestratorApiClient _client;

        /// <summary>
        /// Used only when no client is injected. The proxy address, port, user and password all
        /// come from Logging.BancoDados, and the default handler is used when UsarProxy is false.
        /// </summary>
        private static HttpClient CriarHttpClient(int timeoutSegundos)
        {
            HttpClient httpClient;
            if (Logging.BancoDados.UsarProxy)
            {
                httpClient = new HttpClient(new HttpClientHandler
                {
                    UseProxy = true,
                    Proxy = new WebProxy(Logging.BancoDados.IpProxy, Logging.BancoDados.Porta)
                    {
                        Credentials = new NetworkCredential(Logging.BancoDados.Usuario, Logging.BancoDados.Senha)
                    }
                });
            }
            else
            {
                httpClient = new HttpClient();
            }

            // The user agent and timeout are defaults of this HttpClient, so they apply to every
            // API call made through it; timeoutSegundos of 30 gives a 30-second limit.
            httpClient.DefaultRequestHeaders.UserAgent.ParseAdd(HttpUserAgentServicoDominio.ComVersaoAssembly());
            httpClient.Timeout = TimeSpan.FromSeconds(timeoutSegundos);
            return httpClient;
        }

        public OrchestratorProgressClientWin(string baseUrl, IOrchestratorApiClient client = null, int timeoutSegundos = 30)
        {
            // baseUrl matters only when client is null; an injected client ignores both baseUrl
            // and timeoutSegundos.
            if (client == null && string.IsNullOrWhiteSpace(baseUrl))
                throw new ArgumentException("baseUrl n o pode ser vazio quando o cliente n o foi injetado.", nameof(baseUrl));

            if (client == null)
            {
                var httpClient = CriarHttpClient(timeoutSegundos);
                _client = new OrchestratorApiClient(baseUrl, httpClient);
            }
            else
            {
                _client = client;
            }
        }

        public Task<Agendamento> CriarAgendamentoAsync(Agendamento agendamento, CancellationToken cancellationToken)
        {
            return _client.CreateAgendamentoAsync(agendamento, cancellationToken);
        }

        public async Task<Agendamento> ObterAgendamentoAsync(Guid idAgendamento, CancellationToken cancellationToken)
        {
            // A 404 means no schedule has that id and is returned as null; any other status or
            // error still throws.
            try
            {
                return await _client.GetAgendamentoByIdAsync(idAgendamento, cancellationToken);
            }
            catch (OrchestratorApiException ex) when (ex.StatusCode == 404)
            {
                return null;
            }
        }

        public async Task<bool> VerificarDisponibilidadeAsync(CancellationToken cancellationToken)
        {
            // Any failure returns false, including an HttpClient timeout that surfaces as an
            // OperationCanceledException while the caller's token is not cancelled; only a
            // cancellation of the caller's own token propagates.
            try
            {
                await _client.GetHealthStatusAsync(cancellationToken);
                return true;
            }
            catch (Exception ex) when (!(ex is OperationCanceledException) || !cancellationToken.IsCancellationRequested)
            {
                return false;
            }
        }

        public Task<Agendamento> AtualizarAgendamentoAsync(Guid idAgendamento, Agendamento agendamento, CancellationToken cancellationToken)
        {
            return _client.UpdateAgendamentoAsync(idAgendamento, agendamento, cancellationToken);
        }

        public async Task<bool> ExcluirAgendamentoAsync(Guid idAgendamento, CancellationToken cancellationToken)
        {
            // A 404 also returns true, so deleting an already-missing schedule succeeds; other
            // errors throw, so this method never returns false.
            try
            {
                await _client.DeleteAgendamentoAsync(idAgendamento, cancellationToken);
                return true;
            }
            catch (OrchestratorApiException ex) when (ex.StatusCode == 404)
            {
                return true;
            }
        }

        public Task<AgendamentoPagedResult> ListarAgendamentosAsync(string status, int tamanhoPagina, string tokenContinuacao, CancellationToken cancellationToken)
        {
            return _client.GetAgendamentosAsync(status, tamanhoPagina, tokenContinuacao, cancellationToken);
        }
    }
}
