namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>
/// Provisiona instâncias de cluster EC2 sob demanda para execução de agendamentos.
/// </summary>
public interface IClusterProvisioningService
{
    /// <summary>
    /// Obtém uma instância EC2 de cluster pronta (com Runner conectado ao servidor BrokerCore) para execução.
    /// Se não houver instância disponível, provisiona uma nova via Launch Template.
    /// </summary>
    /// <param name="agendamentoId">Agendamento que será executado na instância.</param>
    /// <param name="provisioningToken">Token único desta tentativa de provisionamento (Tag provisioningToken na instância).</param>
    /// <param name="cancellationToken">Token de cancelamento.</param>
    /// <returns>Instance ID da EC2 pronta para receber o Job.</returns>
    Task<string> ObterOuCriarClusterDisponivelAsync(Guid agendamentoId, Guid provisioningToken, CancellationToken cancellationToken, string? farm = null, string? imageId = null);

    /// <summary>
    /// Encerra a instância EC2 informada (ex.: após conclusão do Job pela Saga).
    /// </summary>
    Task TerminarInstanciaAsync(string instanceId, CancellationToken cancellationToken);
}
