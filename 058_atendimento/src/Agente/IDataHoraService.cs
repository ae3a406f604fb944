/*
 * Contract of date and time checks: server time as a string, allowed hours, working days, daylight
 * saving, and whether a schedule should run, optionally forced.
 */
using System;

namespace atendimento.Agente
{
    public interface IDataHoraService
    {
        string ObterDataHoraServidor();
        bool IsHorarioPermitido(DateTime dataHora);
        bool IsDiaUtil(DateTime dataHora);
        bool IsHorarioVerao();
        bool DeveExecutar(AgentSchedule schedule, DateTime dataHora);
        bool DeveExecutar(AgentSchedule schedule, DateTime dataHora, bool forcar);
    }
}
