using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Dominio.RotinasAutomaticas.Client.OrchestratorApi;
using Dominio.RotinasAutomaticas.Core.DomainModel.Models;
using OrchestratorStandIn;
using Xunit;

namespace Dominio.RotinasAutomaticas.Client.OrchestratorApi.Tests
{
    public class OrchestratorApiClientTests
    {
        private static Agendamento Novo(string descricao) => new Agendamento
        {
            Id = Guid.NewGuid(), Descricao = descricao, Conexao = "dsn", Periodicidade = PeriodicidadeAgendamento.Mensal,
            AgendamentoPeriodo = new AgendamentoPeriodo { Dia = 5, Hora = "08:00" }
        };

        [Fact]
        public async Task Agendamentos_sao_criados_lidos_paginados_alterados_e_excluidos()
        {
            using (var server = new OrchestratorServer())
            using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) })
            {
                var client = new OrchestratorApiClient(server.BaseUrl, http);
                var ct = CancellationToken.None;
                await client.GetHealthStatusAsync(ct);

                var a = await client.CreateAgendamentoAsync(Novo("A"), ct);
                var b = await client.CreateAgendamentoAsync(Novo("B"), ct);
                var lido = await client.GetAgendamentoByIdAsync(a.Id, ct);
                Assert.Equal("A", lido.Descricao);
                Assert.Equal(PeriodicidadeAgendamento.Mensal, lido.Periodicidade);
                Assert.Equal(5, lido.AgendamentoPeriodo.Dia);

                var pagina1 = await client.GetAgendamentosAsync(null, 1, null, ct);
                Assert.True(pagina1.HasMore);
                var pagina2 = await client.GetAgendamentosAsync(null, 1, pagina1.NextToken, ct);
                Assert.False(pagina2.HasMore);
                Assert.Equal(new[] { a.Id, b.Id }.OrderBy(g => g), pagina1.Items.Concat(pagina2.Items).Select(x => x.Id).OrderBy(g => g));

                lido.Descricao = "A2";
                lido.Periodicidade = PeriodicidadeAgendamento.Trimestral;
                await client.UpdateAgendamentoAsync(a.Id, lido, ct);
                Assert.Equal(PeriodicidadeAgendamento.Trimestral, (await client.GetAgendamentoByIdAsync(a.Id, ct)).Periodicidade);

                await client.DeleteAgendamentoAsync(a.Id, ct);
                var ex = await Assert.ThrowsAsync<OrchestratorApiException>(() => client.GetAgendamentoByIdAsync(a.Id, ct));
                Assert.Equal(404, ex.StatusCode);
                Assert.Contains(a.Id.ToString(), ex.Message);
            }
        }
    }
}
