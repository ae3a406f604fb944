/*
 * Contract that sends at a given time, optionally for one office, and counts pending items.
 */
using System;

namespace atendimento.Agente
{
    public interface IReinfEnviaServices
    {
        bool Enviar(DateTime dataHora);
        bool Enviar(DateTime dataHora, string codigoEscritorio);
        int ContarPendentes(DateTime dataHora);
    }
}
