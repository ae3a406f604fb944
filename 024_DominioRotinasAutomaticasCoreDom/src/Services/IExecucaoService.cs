using Dominio.RotinasAutomaticas.Core.DomainModel.Models;
using Dominio.RotinasAutomaticas.Core.DomainModel.Paging;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>
/// Serviço para gerenciamento de execuções
/// </summary>
public interface IExecucaoService
{
    /// <summary>
    /// Obtém todas as execuções com paginação
    /// </summary>
    Task<PagedResult<Execucao>> ObterExecucoesPaginadoAsync(int pageSize, string? token);

    /// <summary>
    /// Obtém uma execução por ID
    /// </summary>
    Task<Execucao?> ObterExecucaoPorIdAsync(Guid id);

    /// <summary>
    /// Cria uma nova execução
    /// </summary>
    Task<Execucao> CriarExecucaoAsync(Execucao execucao);

    /// <summary>
    /// Atualiza uma execução
    /// </summary>
    Task<Execucao> AtualizarExecucaoAsync(Execucao execucao);

    /// <summary>
    /// Deleta uma execução por ID
    /// </summary>
    Task DeletarExecucaoPorIdAsync(Guid id);

    /// <summary>
    /// Tenta adquirir um lease exclusivo sobre a execução especificada.
    /// </summary>
    /// <param name="id">Identificador da execução.</param>
    /// <param name="duracao">Duração do lease.</param>
    /// <returns>
    /// Identificador do lease adquirido ou <c>null</c> se já existe um lease ativo em outra instância.
    /// </returns>
    Task<Guid?> AdquirirLeaseAsync(Guid id, TimeSpan duracao);

    /// <summary>
    /// Libera um lease previamente adquirido na execução informada.
    /// </summary>
    /// <param name="id">Identificador da execução.</param>
    /// <param name="leaseId">Identificador do lease a ser liberado.</param>
    /// <returns><c>true</c> se a liberação foi bem-sucedida; caso contrário, <c>false</c>.</returns>
    Task<bool> LiberarLeaseAsync(Guid id, Guid leaseId);

    /// <summary>Libera o lease apenas se <c>LeaseOwnerId</c> corresponder ao dono informado.</summary>
    Task<bool> LiberarLeasePorDonoAsync(Guid id, string ownerId);

    /// <summary>
    /// Execuções cujo horário agendado já chegou (UTC) e sem lease ativo na tabela Execucoes.
    /// Usado para detectar quando nenhuma instância adquiriu o lease da saga no prazo esperado.
    /// </summary>
    Task<IEnumerable<Execucao>> ObterExecucoesSemLeaseAtivoParaExecucaoAsync();
}
