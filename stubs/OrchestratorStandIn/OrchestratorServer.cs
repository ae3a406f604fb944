// Stand-in for the Orchestrator API server of the automatic routines (a cloud service, not in the
// checkout, that keeps schedules in DynamoDB and drives EC2 runners). It keeps schedules in memory
// and answers, on 127.0.0.1, the routes that OrchestratorApiClient calls: health and the CRUD and
// paged list of api/agendamentos. It keeps no run states, so the list's status filter selects
// nothing here.
//   mono OrchestratorStandIn.exe [port]      (prints the base URL, runs until killed)
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi;
using Newtonsoft.Json;

namespace OrchestratorStandIn
{
    public sealed class OrchestratorServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly ConcurrentDictionary<Guid, Agendamento> _agendamentos = new ConcurrentDictionary<Guid, Agendamento>();

        public string BaseUrl { get; }

        public OrchestratorServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            Task.Run(Loop);
        }

        public static int Main(string[] args)
        {
            using (var server = new OrchestratorServer(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                Console.WriteLine(server.BaseUrl);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception ex) { Reply(ctx, 500, Problem(500, ex.Message)); }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            var method = ctx.Request.HttpMethod;
            var segments = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
            if (segments.Length == 1 && segments[0] == "health" && method == "GET")
            {
                Reply(ctx, 200, new { status = "Healthy" });
                return;
            }
            if (segments.Length < 2 || segments[0] != "api" || segments[1] != "agendamentos" || segments.Length > 3)
            {
                Reply(ctx, 404, Problem(404, "Rota não encontrada."));
                return;
            }

            if (segments.Length == 2 && method == "GET")
            {
                int pageSize;
                if (!int.TryParse(ctx.Request.QueryString["pageSize"], out pageSize) || pageSize <= 0) pageSize = 50;
                var after = ctx.Request.QueryString["nextToken"];
                var ordered = _agendamentos.Values.OrderBy(a => a.Id.ToString())
                    .Where(a => string.IsNullOrEmpty(after) || string.CompareOrdinal(a.Id.ToString(), after) > 0).ToList();
                var page = ordered.Take(pageSize).ToList();
                var hasMore = ordered.Count > page.Count;
                Reply(ctx, 200, new AgendamentoPagedResult
                {
                    Items = page, PageSize = pageSize, HasMore = hasMore, NextToken = hasMore ? page.Last().Id.ToString() : null
                });
                return;
            }
            if (segments.Length == 2 && method == "POST")
            {
                var novo = ReadBody(ctx);
                if (novo == null) return;
                if (novo.Id == Guid.Empty) novo.Id = Guid.NewGuid();
                if (!_agendamentos.TryAdd(novo.Id, novo))
                    Reply(ctx, 409, Problem(409, "Agendamento " + novo.Id + " já existe."));
                else
                    Reply(ctx, 201, novo);
                return;
            }

            Guid id;
            if (segments.Length != 3 || !Guid.TryParse(segments[2], out id))
            {
                Reply(ctx, 400, Problem(400, "Id inválido."));
                return;
            }
            Agendamento atual;
            if (!_agendamentos.TryGetValue(id, out atual))
            {
                Reply(ctx, 404, Problem(404, "Agendamento " + id + " não encontrado."));
                return;
            }
            switch (method)
            {
                case "GET":
                    Reply(ctx, 200, atual);
                    break;
                case "PUT":
                    var alterado = ReadBody(ctx);
                    if (alterado == null) return;
                    alterado.Id = id;
                    _agendamentos[id] = alterado;
                    Reply(ctx, 200, alterado);
                    break;
                case "DELETE":
                    _agendamentos.TryRemove(id, out atual);
                    Reply(ctx, 204, null);
                    break;
                default:
                    Reply(ctx, 405, Problem(405, "Método não suportado."));
                    break;
            }
        }

        private static Agendamento ReadBody(HttpListenerContext ctx)
        {
            try
            {
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    var agendamento = JsonConvert.DeserializeObject<Agendamento>(reader.ReadToEnd());
                    if (agendamento != null) return agendamento;
                }
            }
            catch (JsonException) { }
            Reply(ctx, 400, Problem(400, "Corpo inválido."));
            return null;
        }

        private static ProblemDetails Problem(int status, string detail)
            => new ProblemDetails { Status = status, Title = ((HttpStatusCode)status).ToString(), Detail = detail };

        private static void Reply(HttpListenerContext ctx, int status, object body)
        {
            ctx.Response.StatusCode = status;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
                ctx.Response.ContentType = "application/json";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            ctx.Response.Close();
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
