using System;

namespace 꽀
{
    /// <summary>
    /// Daily schedule of a routine: the reference date of a run (today) and the time of the next
    /// run after it (the start of the next day), so a routine runs once a day.
    /// </summary>
    public static class AgendaDiaria
    {
        public static DateTime DataReferencia()
        {
            return DateTime.Today;
        }

        public static DateTime ProximaExecucao(DateTime referencia)
        {
            return referencia.Date.AddDays(1);
        }
    }
}
