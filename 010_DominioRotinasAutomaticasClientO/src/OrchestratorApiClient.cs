using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Dominio.RotinasAutomaticas.Client.OrchestratorApi
{
	/// <summary>
	/// REST client of the Orchestrator API: schedules under api/agendamentos, health under health.
	/// </summary>
	public interface IOrchestratorApiClient
	{
		Task<AgendamentoPagedResult> GetAgendamentosAsync(string status, int? pageSize, string nextToken, CancellationToken cancellationToken);
		Task<Agendamento> GetAgendamentoByIdAsync(Guid id, CancellationToken cancellationToken);
		Task<Agendamento> CreateAgendamentoAsync(Agendamento body, CancellationToken cancellationToken);
		Task<Agendamento> UpdateAgendamentoAsync(Guid id, Agendamento body, CancellationToken cancellationToken);
		Task DeleteAgendamentoAsync(Guid id, CancellationToken cancellationToken);
		Task GetHealthStatusAsync(CancellationToken cancellationToken);
	}

	public class OrchestratorApiClient : IOrchestratorApiClient
	{
		private readonly string _baseUrl;
		private readonly HttpClient _httpClient;

		public OrchestratorApiClient(string baseUrl, HttpClient httpClient)
		{
			_baseUrl = (baseUrl ?? string.Empty).TrimEnd('/') + "/";
			_httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
		}

		public Task<AgendamentoPagedResult> GetAgendamentosAsync(string status, int? pageSize, string nextToken, CancellationToken cancellationToken)
		{
			var query = new StringBuilder("api/agendamentos?");
			if (!string.IsNullOrEmpty(status)) query.Append("status=").Append(Uri.EscapeDataString(status)).Append('&');
			if (pageSize.HasValue) query.Append("pageSize=").Append(pageSize.Value).Append('&');
			if (!string.IsNullOrEmpty(nextToken)) query.Append("nextToken=").Append(Uri.EscapeDataString(nextToken)).Append('&');
			return SendAsync<AgendamentoPagedResult>(HttpMethod.Get, query.ToString().TrimEnd('?', '&'), null, cancellationToken);
		}

		public Task<Agendamento> GetAgendamentoByIdAsync(Guid id, CancellationToken cancellationToken)
			=> SendAsync<Agendamento>(HttpMethod.Get, "api/agendamentos/" + id, null, cancellationToken);

		public Task<Agendamento> CreateAgendamentoAsync(Agendamento body, CancellationToken cancellationToken)
			=> SendAsync<Agendamento>(HttpMethod.Post, "api/agendamentos", body ?? throw new ArgumentNullException(nameof(body)), cancellationToken);

		public Task<Agendamento> UpdateAgendamentoAsync(Guid id, Agendamento body, CancellationToken cancellationToken)
			=> SendAsync<Agendamento>(HttpMethod.Put, "api/agendamentos/" + id, body ?? throw new ArgumentNullException(nameof(body)), cancellationToken);

		public Task DeleteAgendamentoAsync(Guid id, CancellationToken cancellationToken)
			=> SendAsync<object>(HttpMethod.Delete, "api/agendamentos/" + id, null, cancellationToken);

		public Task GetHealthStatusAsync(CancellationToken cancellationToken)
			=> SendAsync<object>(HttpMethod.Get, "health", null, cancellationToken);

		private async Task<T> SendAsync<T>(HttpMethod method, string path, object body, CancellationToken cancellationToken)
		{
			using (var request = new HttpRequestMessage(method, _baseUrl + path))
			{
				if (body != null)
					request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
				request.Headers.Accept.ParseAdd("application/json");

				using (var response = await _httpClient.SendAsync(request, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false))
				{
					var text = response.Content == null ? null : await response.Content.ReadAsStringAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						throw new OrchestratorApiException(LerMensagem(response, text), (int)response.StatusCode, text);
					if (typeof(T) == typeof(object) || string.IsNullOrWhiteSpace(text))
						return default(T);
					try
					{
						return JsonConvert.DeserializeObject<T>(text);
					}
					catch (JsonException ex)
					{
						throw new OrchestratorApiException("Could not deserialize the response body.", (int)response.StatusCode, text, ex);
					}
				}
			}
		}

		// A ProblemDetails body gives its title/detail; any other body only the status line.
		private static string LerMensagem(HttpResponseMessage response, string text)
		{
			var mensagem = "HTTP " + (int)response.StatusCode + " " + response.ReasonPhrase;
			try
			{
				var problem = string.IsNullOrWhiteSpace(text) ? null : JsonConvert.DeserializeObject<ProblemDetails>(text);
				if (problem != null && (problem.Title != null || problem.Detail != null))
					mensagem += ": " + problem.Title + (problem.Detail != null ? " - " + problem.Detail : "");
			}
			catch (JsonException) { }
			return mensagem;
		}
	}

	public class OrchestratorApiException : Exception
	{
		public int StatusCode { get; }

		public string Response { get; }

		public OrchestratorApiException(string message, int statusCode, string response, Exception innerException = null)
			: base(message, innerException)
		{
			StatusCode = statusCode;
			Response = response;
		}
	}
}
