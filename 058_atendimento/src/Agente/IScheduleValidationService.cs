/*
 * Contract for schedule checks: whether a time falls inside the schedule, the next execution time,
 * and a wait time from an interval.
 */
using System;

namespace atendimento.Agente
{
    public interface IScheduleValidationService
    {
        bool IsWithinSchedule(DateTime dataHora);
        DateTime GetNextExecution(DateTime dataHora, bool incluirAtual);
        TimeSpan GetWaitTime(DateTime dataHora, TimeSpan intervalo);
    }
}
