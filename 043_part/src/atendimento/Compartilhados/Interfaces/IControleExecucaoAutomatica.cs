/*
 * Contract for an automatic-run schedule: whether a run may happen at a time, the next run time,
 * and the interval, given a default interval.
 */
using System;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IControleExecucaoAutomatica
    {
        bool PodeExecutar(DateTime dataHora);
        DateTime ObterProximaExecucao(DateTime dataHora, bool considerarAtual);
        TimeSpan ObterIntervalo(DateTime dataHora, TimeSpan intervaloPadrao);
    }
}
