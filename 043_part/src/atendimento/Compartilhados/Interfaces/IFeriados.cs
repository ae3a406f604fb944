/*
 * Contract for holiday checks, either in general or for a locality, and for counting business days
 * for a date.
 */
using System;

namespace atendimento.Compartilhados.Interfaces
{
    public interface IFeriados
    {
        bool EhFeriado(DateTime data);
        bool EhFeriado(DateTime data, string localidade);
        int ObterDiasUteis(DateTime data);
    }
}
