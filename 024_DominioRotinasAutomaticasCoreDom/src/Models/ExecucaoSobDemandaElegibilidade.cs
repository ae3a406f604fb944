/*
 * Decides whether an on-demand execution of an agendamento may start, based on the agendamento and
 * its saga state. Avaliar returns an ExecucaoSobDemandaResultado; ExecucaoSobDemandaAceita records
 * an accepted request with its correlation id and UTC request time.
 */
using Dominio.RotinasAutomaticas.Core.DomainModel.Saga;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Models;

public sealed record ExecucaoSobDemandaResultado(
    ResultadoExecucaoSobDemanda Resultado,
    Guid AgendamentoId,
    string? EstadoAtual = null,
    string? Motivo = null
);

public sealed record ExecucaoSobDemandaAceita(
    Guid AgendamentoId,
    Guid CorrelationId,
    DateTime SolicitadoEmUtc
);

public static class ExecucaoSobDemandaElegibilidade
{
    public static ExecucaoSobDemandaResultado Avaliar(Agendamento? agendamento, AgendamentoState? state)
    {
        // A missing agendamento yields Guid.Empty as its id, since there is no entity to read one
        // from.
        if (agendamento is null)
            return new ExecucaoSobDemandaResultado(ResultadoExecucaoSobDemanda.AgendamentoNaoEncontrado, Guid.Empty, Motivo: "Agendamento não encontrado.");

        // No saga state, or a state equal to "Erro" ignoring case (so "ERRO" also matches), counts
        // as free to start.
        if (state is null || string.Equals(state.CurrentState, "Erro", StringComparison.OrdinalIgnoreCase))
            return new ExecucaoSobDemandaResultado(ResultadoExecucaoSobDemanda.Aceita, agendamento.Id);

        // Any other state, including an empty string, is treated as a running execution and
        // reported back with its name.
        return new ExecucaoSobDemandaResultado(
            ResultadoExecucaoSobDemanda.JaEmExecucao,
            agendamento.Id,
            state.CurrentState,
            "Já existe uma execução em andamento para este agendamento.");
    }
}
