using Dominio.RotinasAutomaticas.Core.DomainModel.Models;
using Dominio.RotinasAutomaticas.Core.DomainModel.Paging;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Repositories;

/// <summary>
/// Repositório de Execução no DynamoDB
/// </summary>
public interface IExecucaoRepository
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
    Task<Guid?> AdquirirLeaseAsync(Guid id, TimeSpan duracao);

    /// <summary>
    /// Libera um lease previamente adquirido.
    /// </summary>
    Task<bool> LiberarLeaseAsync(Guid id, Guid leaseId);

    /// <summary>Libera o lease apenas se <c>LeaseOwnerId</c> corresponder ao dono informado.</summary>
    Task<bool> LiberarLeasePorDonoAsync(Guid id, string ownerId);

    /// <summary>
    /// Obtém execuções cujo horário agendado já chegou (UTC) e sem lease ativo na tabela Execucoes.
    /// Usado para detectar quando nenhuma instância adquiriu o lease da saga no prazo esperado.
    /// </summary>
    Task<IEnumerable<Execucao>> ObterExecucoesSemLeaseAtivoParaExecucaoAsync();
}
