namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

/// <summary>
/// Resultado da tentativa de execução sob demanda, antes de qualificar o agendamento para a Saga.
/// Aceita indica que a transição de estado foi concluída; os outros valores representam
/// rejeições que devem ser comunicadas ao cliente.
/// </summary>
public enum ResultadoExecucaoSobDemanda
{
    /// <summary>
    /// Only Aceita means the state transition happened; the other values are rejections to report
    /// to the client.
    /// </summary>
    Aceita,
    AgendamentoNaoEncontrado,
    JaEmExecucao
}
