/*
 * Reports whether a UTC run time has arrived; a null time counts as already due.
 */
using System;

namespace Dominio.RotinasAutomaticas.Core.DomainModel.Tempo;

public static class JanelaEntregaAgendamento
{
    public static bool ChegouOHorario(DateTime? horarioExecucaoUtc, DateTime? agoraUtc = null) =>
        horarioExecucaoUtc is null || (agoraUtc ?? Relogio.UtcNow) >= horarioExecucaoUtc.Value;
}
