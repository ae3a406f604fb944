/*
 * Decides when each installation may run during a two-phase release, spreading serial numbers over
 * the phase's time windows. The constructor expands each phase's day range into two windows per
 * day: a one-hour midday window and an overnight window from 22:00 to 05:00 the next day. All
 * windows are kept in phase order in one list. ObterHorario hashes the serial number to pick a
 * fixed window and minute within its phase. PodeExecutar allows a run only while inside some
 * window and at or after that assigned moment.
 */
using System;
using System.Collections.Generic;
using atendimento.Recursos;
using TorreTro.Vigencia;

namespace TorreTro.Acoes
{
    public class JanelaLiberacaoFases : IJanelaLiberacao
    {
        private const int HoraInicioDiurna = 12;

        private const int HoraInicioNoturna = 22;

        private const int HoraFimNoturna = 5;

        private const int MargemMinutos = 60;

        public static readonly DateTime InicioPrimeiraFase = new DateTime(2026, 9, 4, 0, 0, 0, DateTimeKind.Local);

        public static readonly DateTime FimPrimeiraFase = new DateTime(2026, 9, 7, 0, 0, 0, DateTimeKind.Local);

        public static readonly DateTime InicioSegundaFase = new DateTime(2026, 9, 8, 0, 0, 0, DateTimeKind.Local);

        public static readonly DateTime FimSegundaFase = new DateTime(2026, 9, 10, 0, 0, 0, DateTimeKind.Local);

        private readonly List<Janela> _janelas;

        public JanelaLiberacaoFases()
            : this(InicioPrimeiraFase, FimPrimeiraFase, InicioSegundaFase, FimSegundaFase)
        {
        }

        public JanelaLiberacaoFases(DateTime inicioPrimeiraFase,
            DateTime fimPrimeiraFase,
            DateTime inicioSegundaFase,
            DateTime fimSegundaFase)
        {
            _janelas = new List<Janela>();
            // End dates are inclusive: the last day still gets both windows, so the phase ends at
            // 05:00 on the day after its end date.
            AdicionarFase(1, inicioPrimeiraFase.Date, fimPrimeiraFase.Date);
            AdicionarFase(2, inicioSegundaFase.Date, fimSegundaFase.Date);
        }

        public bool EstaNoPeriodo(DateTime momento)
        {
            if (_janelas.Count == 0)
            {
                return false;
            }

            // Spans from the first window's start to the last window's end, so gaps between
            // windows still count as in the period while ObterFase returns 0 for them.
            return momento >= _janelas[0].Inicio && momento < _janelas[_janelas.Count - 1].Fim;
        }

        public int ObterFase(DateTime momento)
        {
            Janela janela = LocalizarJanela(momento);

            if (janela != null)
            {
                return janela.Fase;
            }

            return 0;
        }

        public bool PodeExecutar(DateTime momento, string numeroSerie)
        {
            Janela janela = LocalizarJanela(momento);

            if (janela == null)
            {
                return false;
            }

            // Once the assigned moment has passed, every later window of the same phase also
            // allows the run, so a missed slot is caught in the next window.
            return momento >= ObterHorario(janela.Fase, numeroSerie);
        }

        public DateTime ObterHorario(int fase, string numeroSerie)
        {
            List<Janela> janelasDaFase = ObterJanelasDaFase(fase);

            if (janelasDaFase.Count == 0)
            {
                // A phase with no windows, such as 0, yields a time no moment reaches, so
                // PodeExecutar returns false.
                return DateTime.MaxValue;
            }

            int indice = (int)(CalcularHash(numeroSerie, fase, Textos.SementeJanela()) % (uint)janelasDaFase.Count);
            Janela janela = janelasDaFase[indice];
            // Example: a midday window has 60 - 60 = 0 minutes and returns its start; a night
            // window has 420 - 60 = 360, so the offset falls in 0..360 and even the latest slot
            // leaves an hour before the window closes.
            int minutosDisponiveis = (int)(janela.Fim - janela.Inicio).TotalMinutes - MargemMinutos;

            if (minutosDisponiveis <= 0)
            {
                return janela.Inicio;
            }

            // A second seed makes the minute independent of the window choice while staying fixed
            // for the same serial number and phase.
            int minuto = (int)(CalcularHash(numeroSerie, fase, Textos.SementeMinuto()) % (uint)(minutosDisponiveis + 1));
            return janela.Inicio.AddMinutes(minuto);
        }

        private void AdicionarFase(int fase, DateTime inicio, DateTime fim)
        {
            inicio = DateTime.SpecifyKind(inicio, DateTimeKind.Local);
            fim = DateTime.SpecifyKind(fim, DateTimeKind.Local);

            for (DateTime dia = inicio; dia <= fim; dia = dia.AddDays(1))
            {
                _janelas.Add(new Janela(fase, dia.AddHours(HoraInicioDiurna), dia.AddHours(HoraInicioDiurna + 1)));
                _janelas.Add(new Janela(fase, dia.AddHours(HoraInicioNoturna), dia.AddDays(1).AddHours(HoraFimNoturna)));
            }
        }

        private Janela LocalizarJanela(DateTime momento)
        {
            foreach (Janela janela in _janelas)
            {
                // First match wins, so if phase ranges overlap the phase added earlier is
                // reported.
                if (momento >= janela.Inicio && momento < janela.Fim)
                {
                    return janela;
                }
            }

            return null;
        }

        private List<Janela> ObterJanelasDaFase(int fase)
        {
            List<Janela> janelasDaFase = new List<Janela>();

            foreach (Janela janela in _janelas)
            {
                if (janela.Fase == fase)
                {
                    janelasDaFase.Add(janela);
                }
            }

            return janelasDaFase;
        }

        private static uint CalcularHash(string numeroSerie, int fase, string semente)
        {
            // A null serial number hashes as an empty one, so all such callers share one slot.
            string texto = (numeroSerie ?? string.Empty) + Textos.SeparadorChave() + fase.ToString() + Textos.SeparadorChave() + semente;
            // 32-bit FNV-1a offset basis and prime, applied per UTF-16 char rather than per byte.
            // Unlike string.GetHashCode the result is the same on every run, so a serial keeps its
            // slot. The multiplication wraps modulo 2^32 in the default unchecked context.
            uint hash = 2166136261u;

            for (int posicao = 0; posicao < texto.Length; posicao++)
            {
                char caractere = texto[posicao];
                hash ^= caractere;
                hash *= 16777619u;
            }

            return hash;
        }

        private sealed class Janela
        {
            public Janela(int fase, DateTime inicio, DateTime fim)
            {
                Fase = fase;
                Inicio = inicio;
                Fim = fim;
            }

            public int Fase { get; private set; }

            public DateTime Inicio { get; private set; }

            public DateTime Fim { get; private set; }
        }
    }
}
