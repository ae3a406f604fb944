/*
 * Defines a monthly maintenance window from day 20 through day 27, each day offering a 12:00–13:00
 * period and a 22:00–05:00 overnight period, and computes when to run next and how long to sleep.
 * Periods are rebuilt from the calendar on every call, so the class holds no state and any
 * DateTime can be queried. ObterProximaExecucao returns the moment itself while inside a period
 * and the next period start otherwise. When asked to skip ahead it returns the first start of the
 * next month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorreTro.Vigencia;

namespace TorreTro.Acoes
{
    public class JanelaManutencaoMensal : IJanelaExecucao
    {
        private const int PrimeiroDia = 20;

        private const int UltimoDia = 27;

        private const int HoraInicioDiurna = 12;

        private const int HoraInicioNoturna = 22;

        private const int HoraFimNoturna = 5;

        private static readonly TimeSpan EsperaMinima = TimeSpan.FromSeconds(1);

        public bool EstaNaJanela(DateTime momento)
        {
            // Only the current month's periods are checked; the overnight period of day 27 ends at
            // 05:00 on day 28, still within the same month.
            foreach (Periodo periodo in ObterPeriodos(momento.Year, momento.Month))
            {
                if (momento >= periodo.Inicio && momento < periodo.Fim)
                {
                    return true;
                }
            }

            return false;
        }

        public DateTime ObterProximaExecucao(DateTime momento, bool aguardarProximoMes)
        {
            if (aguardarProximoMes)
            {
                return ObterInicioProximoMes(momento);
            }

            if (EstaNaJanela(momento))
            {
                return momento;
            }

            return ObterProximoInicio(momento);
        }

        public TimeSpan ObterEspera(DateTime momento, TimeSpan esperaMaxima)
        {
            // Unlike ObterProximaExecucao, this measures to the next start even when momento is
            // already inside a period.
            TimeSpan ateProximoInicio = ObterProximoInicio(momento) - momento;
            // Capped at esperaMaxima so a long sleep is split into shorter waits; e.g. at 13:30 on
            // day 20 the next start is 22:00, 8.5 hours away, unless the cap is lower.
            TimeSpan espera = ateProximoInicio < esperaMaxima ? ateProximoInicio : esperaMaxima;

            // A floor of one second keeps callers from looping with a zero or negative wait.
            if (espera < EsperaMinima)
            {
                return EsperaMinima;
            }

            return espera;
        }

        private static List<Periodo> ObterPeriodos(int ano, int mes)
        {
            List<Periodo> periodos = new List<Periodo>();

            for (int dia = PrimeiroDia; dia <= UltimoDia; dia++)
            {
                DateTime data = new DateTime(ano, mes, dia, 0, 0, 0, DateTimeKind.Local);
                periodos.Add(new Periodo(data.AddHours(HoraInicioDiurna), data.AddHours(HoraInicioDiurna + 1)));
                periodos.Add(new Periodo(data.AddHours(HoraInicioNoturna), data.AddDays(1).AddHours(HoraFimNoturna)));
            }

            return periodos;
        }

        private static DateTime ObterInicioProximoMes(DateTime momento)
        {
            // Anchoring to day 1 before AddMonths keeps the day valid and rolls December into
            // January of the next year.
            DateTime proximoMes = new DateTime(momento.Year, momento.Month, 1, 0, 0, 0, DateTimeKind.Local).AddMonths(1);
            return ObterPeriodos(proximoMes.Year, proximoMes.Month)[0].Inicio;
        }

        private static DateTime ObterProximoInicio(DateTime momento)
        {
            List<DateTime> inicios = ObterPeriodos(momento.Year, momento.Month)
                .Select(periodo => periodo.Inicio)
                .Where(inicio => inicio > momento)
                .ToList();

            if (inicios.Count <= 0)
            {
                return ObterInicioProximoMes(momento);
            }

            return inicios[0];
        }

        private sealed class Periodo
        {
            public Periodo(DateTime inicio, DateTime fim)
            {
                Inicio = inicio;
                Fim = fim;
            }

            public DateTime Inicio { get; private set; }

            public DateTime Fim { get; private set; }
        }
    }
}
