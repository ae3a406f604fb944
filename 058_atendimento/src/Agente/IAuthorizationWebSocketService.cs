/*
 * Contract that decides authorization from a DataTable, an office code and a time, optionally with
 * a schedule, plus a Reset call.
 */
using System;
using System.Data;

namespace atendimento.Agente
{
    public interface IAuthorizationWebSocketService
    {
        bool Authorize(AgentSchedule schedule, DataTable dados, string codigoEscritorio, DateTime dataHora);
        bool Authorize(DataTable dados, string codigoEscritorio, DateTime dataHora);
        void Reset();
    }
}
