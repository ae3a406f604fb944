using Dominio.RotinasAutomaticas.Core.DomainModel.Models;
using Dominio.RotinasAutomaticas.Core.DomainModel.Saga;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Services;

/// <summary>
/// Decide elegibilidade de terminação de instâncias ociosas cruzando registro de instância com sagas ativas no cluster.
/// </summary>
public interface IInstanceElegibilidadeService
{
    /// <summary>
    /// Classifica cada instância (apenas <see cref="Enums.EInstanceStatus.Idle"/>, tipo <c>cluster</c>, <c>running</c>) contra sagas ativas no mesmo cluster.
    /// </summary>
    IReadOnlyList<ClassificacaoInstancia> Classificar(
        IReadOnlyCollection<InstanceRegistration> instancias,
        IReadOnlyDictionary<string, List<AgendamentoState>> sagasPorCluster,
        DateTime agora,
        DateTime? liderDesde = null);

    /// <summary>
    /// Agrupa sagas ativas por <see cref="AgendamentoState.ClusterId"/>.
    /// </summary>
    IReadOnlyDictionary<string, List<AgendamentoState>> AgruparSagasPorCluster(IEnumerable<AgendamentoState> sagas);
}
