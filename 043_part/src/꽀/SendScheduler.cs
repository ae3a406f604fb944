using System;

namespace 꽀 {
    internal class SendScheduler {
        public const int MaxAttempts = 5;
        private static readonly int[,] DelayWindows = new int[,] {
            { 1, 5 },
            { 5, 15 },
            { 15, 30 },
            { 30, 60 },
            { 60, 120 }
        }; // Janelas em minutos: 1ª tentativa = 1-5min, 2ª = 5-15min, etc
        private static readonly Random SharedRandom = new Random();
        private static readonly object RandomLock = new object();

        /// <summary>
        /// Calcula delay aleatório para uma tentativa de envio.
        /// </summary>
        public static DateTime NextAttempt(int attempt, DateTime from) {
            // System.Random is not thread-safe, so the shared instance is only used under the
            // lock.
            lock (RandomLock) {
                return NextAttempt(attempt, from, SharedRandom);
            }
        }

        /// <summary>
        /// Versão com Random injetável.
        /// </summary>
        public static DateTime NextAttempt(int attempt, DateTime from, Random random) {
            // The attempt number is clamped to 1..5, so 0 or negatives use the first window and
            // anything above 5 uses the last.
            int index = Math.Min(Math.Max(attempt, 1), MaxAttempts) - 1;
            int minSeconds = DelayWindows[index, 0] * 60;
            int maxSeconds = DelayWindows[index, 1] * 60;
            // The upper bound of Random.Next is exclusive, hence +1. Example: attempt 2 gives
            // 300..900 seconds inclusive.
            int delaySeconds = random.Next(minSeconds, maxSeconds + 1);
            return from.AddSeconds(delaySeconds);
        }

        /// <summary>
        /// Próximo envio:
        /// - Se a hora atual é 12h: soma de 0 a 59 minutos
        /// - Caso contrário: soma de 0 a 419 minutos e avança um dia
        /// </summary>
        public static DateTime NextSend(DateTime from) {
            // A new Random per call; calls close together can be seeded alike and produce the same
            // offset.
            Random random = new Random();
            DateTime next = from;
            
            if (next.Hour == 12) {
                next = next.AddMinutes(random.Next(0, 60));
            } else {
                // Outside the noon hour the result is the next day plus up to 419 minutes, e.g.
                // from 09:00 it lands between 09:00 and 15:59 the following day.
                next = next.AddMinutes(random.Next(0, 420)).AddDays(1);
            }
            
            return next;
        }

        /// <summary>
        /// Início da janela de envio:
        /// - Entre 07:00 e 11:59: retorna 12:00 do mesmo dia
        /// - Fora desse intervalo: retorna 00:01 do mesmo dia
        /// </summary>
        public static DateTime NextWindowStart() {
            DateTime now = DateTime.Now;
            // Outside 07:00–11:59 this returns 00:01 of today, which is already in the past.
            if (!IsMorning(now)) {
                return EarlyMorning(now);
            }
            return Noon(now);
        }

        /// <summary>
        /// Calcula o momento da nova tentativa para os códigos de retorno -125 e -126.
        /// Retorna DateTime futuro para agendamento
        /// </summary>
        public static DateTime RetryDelay(int code, int attempt) {
            Random random = new Random();
            DateTime now = DateTime.Now;

            // Code -125 gives 10 minutes times the attempt number for attempts 1..6, i.e. up to 60
            // minutes.
            if (code == -125 && attempt >= 1 && attempt <= 6) {
                // -125: 10 minutos por tentativa
                return now.AddMinutes(10 * attempt);
            }
            else if (code == -126) {
                // -126: 5-15 minutos na 1ª, 30-45 na 2ª, 60-75 na 3ª
                switch (attempt) {
                    case 1:
                        // The upper bound is exclusive, so the ranges are 5..14, 30..44 and 60..74
                        // minutes.
                        return now.AddMinutes(random.Next(5, 15));
                    case 2:
                        return now.AddMinutes(random.Next(30, 45));
                    case 3:
                        return now.AddMinutes(random.Next(60, 75));
                }
            }
            
            // Any other code, or an attempt number out of range, means a retry right away.
            return now; // Fallback: imediato
        }

        /// <summary>
        /// Verifica se o horário está entre 07:00 e 11:59.
        /// </summary>
        private static bool IsMorning(DateTime value) {
            TimeSpan start = new TimeSpan(7, 0, 0);  // 07:00
            TimeSpan end = new TimeSpan(11, 59, 0); // 11:59
            // Times after 11:59:00, such as 11:59:30, fall outside the morning.
            return value.TimeOfDay >= start && value.TimeOfDay <= end;
        }

        /// <summary>
        /// Retorna 12:00 do mesmo dia.
        /// </summary>
        private static DateTime Noon(DateTime value) {
            return new DateTime(value.Year, value.Month, value.Day, 12, 0, 0);
        }

        /// <summary>
        /// Retorna 00:01 do mesmo dia.
        /// </summary>
        private static DateTime EarlyMorning(DateTime value) {
            return new DateTime(value.Year, value.Month, value.Day, 0, 1, 0);
        }
    }
}
