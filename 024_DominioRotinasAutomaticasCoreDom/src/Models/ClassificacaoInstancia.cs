/*
 * Immutable classification of a registered instance, holding its category, saga state and reason.
 * Criar copies the instance and agendamento identifiers from an InstanceRegistration.
 */
using Dominio.RotinasAutomaticas.Core.DomainModel.Enums;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

public sealed record ClassificacaoInstancia(
    string InstanceId,
    Guid AgendamentoId,
    ECategoriaInstancia Categoria,
    string EstadoSaga,
    string Motivo
)
{
    /// <summary>
    /// True only for the two listed categories; every other category makes the instance ineligible
    /// for reuse.
    /// </summary>
    public bool ElegivelParaReuso
        => Categoria is ECategoriaInstancia.LivreSemExecucao
                     or ECategoriaInstancia.OciosaAposConclusao;

    public static ClassificacaoInstancia Criar(
        InstanceRegistration instancia,
        ECategoriaInstancia categoria,
        string estadoSaga,
        string motivo)
    {
        return new ClassificacaoInstancia(
            instancia.InstanceId,
            instancia.AgendamentoId,
            categoria,
            estadoSaga,
            motivo);
    }
}
