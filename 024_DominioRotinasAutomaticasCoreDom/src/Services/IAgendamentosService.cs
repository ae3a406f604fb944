using Dominio.RotinasAutomaticas.Core.DomainModel.Models;
using Dominio.RotinasAutomaticas.Core.DomainModel.Paging;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>
/// Serviço para gerenciamento de agendamentos
/// </summary>
public interface IAgendamentosService
{
    /// <summary>
    /// Obtém todos os agendamentos com paginação
    /// </summary>
    Task<PagedResult<Agendamento>> ObterAgendamentosPaginadoAsync(int pageSize, string? token);

    /// <summary>
    /// Obtém um agendamento por ID
    /// </summary>
    Task<Agendamento?> ObterAgendamentoPorIdAsync(Guid id);

    /// <summary>
    /// Cria um novo agendamento
    /// </summary>
    Task<Agendamento> CriarAgendamentoAsync(Agendamento agendamento);

    /// <summary>
    /// Atualiza um agendamento
    /// </summary>
    Task<Agendamento> AtualizarAgendamentoAsync(Agendamento agendamento);

    /// <summary>
    /// Deleta um agendamento por ID
    /// </summary>
    Task DeletarAgendamentoPorIdAsync(Guid id);

    /// <summary>
    /// Obtém agendamentos para execução em uma data específica
    /// </summary>
    Task<IEnumerable<Agendamento>> ObterAgendamentosParaExecucaoAsync(DateTime data);

    /// <summary>
    /// Tenta adquirir um lease exclusivo sobre o agendamento especificado.
    /// </summary>
    /// <param name="agendamentoId">Identificador do agendamento.</param>
    /// <param name="duracao">Duração do lease.</param>
    /// <returns>
    /// Identificador do lease adquirido ou <c>null</c> se já existe um lease ativo em outra instância.
    /// </returns>
    Task<Guid?> AdquirirLeaseAsync(Guid agendamentoId, TimeSpan duracao);

    /// <summary>Libera um lease previamente adquirido no agendamento informado.</summary>
    Task<bool> LiberarLeaseAsync(Guid agendamentoId, Guid leaseId);

    /// <summary>Libera o lease apenas se <c>LeaseOwnerId</c> corresponder ao dono informado.</summary>
    Task<bool> LiberarLeasePorDonoAsync(Guid agendamentoId, string ownerId);

    /// <summary>
    /// Agendamentos ativos e habilitados que ainda não têm lease ativo (candidatos ao disparo em qualquer instância).
    /// </summary>
    Task<IEnumerable<Agendamento>> ObterAgendamentosSemLeaseAtivoAsync();

    /// <summary>
    /// Agendamentos ativos sem lease ativo cuja próxima data cron de disparo seja até <c>referenciaLocal + janela</c>, em fuso do serviço.
    /// </summary>
    Task<IEnumerable<AgendamentoElegivel>> ObterAgendamentosSemLeaseAtivoParaExecucaoAsync(DateTime referenciaLocal, TimeSpan janela);
}
