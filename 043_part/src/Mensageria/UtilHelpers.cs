using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Recursos;
using Registro;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;

namespace Mensageria
{
    /// <summary>
    /// Métodos diversos utilizados pelos processamentos
    /// </summary>
    public static class UtilHelpers
    {
        /// <summary>
        /// Busca o próximo dia útil em relação a data de referência
        /// e valida se o a data não está em finais de semana ou feriados.
        /// </summary>
        /// <param name="dtReferencia">Data de referência (base)</param>
        /// <param name="multi">Conexão</param>
        /// <returns>Próximo dia útil</returns>
        public static DateTime ProximoDiaUtil(DateTime dtReferencia, MultiConexaoSybase multi)
        {
            // If the reference date is already a business day, it is returned unchanged.
            DateTime nextBusDay = dtReferencia;

            // The loop stops after 10 steps, so a run of more than ten non-business days returns a
            // date that may still not be a business day.
            int limitControl = 0;
            while (!EhDiaUtil(nextBusDay, multi) && limitControl < 10)
            {
                // Avança para a próxima data até encontrar um dia útil,
                // não sendo final de semana ou feriado
                if (EhFinalDeSemana(nextBusDay))
                {
                    if (nextBusDay.DayOfWeek == DayOfWeek.Saturday)
                    {
                        // Saturday plus 2 days lands on Monday. For example, Saturday the 6th
                        // becomes Monday the 8th, which is then checked again as a possible
                        // holiday.
                        nextBusDay = nextBusDay.AddDays(2);
                    }
                    else if (nextBusDay.DayOfWeek == DayOfWeek.Sunday)
                    {
                        nextBusDay = nextBusDay.AddDays(1);
                    }
                }
                else if (EhFeriado(nextBusDay, multi))
                {
                    // When EhFeriado has failed and logged an error it returns false, so an error
                    // can leave the date unchanged for that step until the limit is reached.
                    nextBusDay = nextBusDay.AddDays(1);
                }
                // Each weekend jump counts as a single step, whether it moves one day or two.
                limitControl++;
            }

            return nextBusDay;
        }

        /// <summary>
        /// Verifica se a data não é final de semana e nem feriado
        /// </summary>
        /// <param name="dtReferencia">Data de referência (base)</param>
        /// <param name="multi">Conexão</param>
        /// <returns>FALSO caso seja um final de semana ou feriado</returns>
        public static bool EhDiaUtil(DateTime dtReferencia, MultiConexaoSybase multi)
        {
            // The weekend test runs first, so Saturdays and Sundays never trigger a holiday
            // lookup.
            return !EhFinalDeSemana(dtReferencia) && !EhFeriado(dtReferencia, multi);
        }

        /// <summary>
        /// Verifica se a data está em final de semana
        /// </summary>
        /// <param name="dtReferencia">Data de referência (base)</param>
        /// <returns>VERDADEIRO caso a data seja sábado ou domingo</returns>
        public static bool EhFinalDeSemana(DateTime dtReferencia)
        {
            return dtReferencia.DayOfWeek == DayOfWeek.Saturday ||
                   dtReferencia.DayOfWeek == DayOfWeek.Sunday;
        }

        /// <summary>
        /// Verifica se a data é um feriado.
        /// </summary>
        /// <param name="dtReferencia">Data de referência (base)</param>
        /// <param name="multi">Conexão</param>
        /// <returns>
        /// Verdadeiro caso seja feriado.
        /// </returns>
        public static bool EhFeriado(DateTime dtReferencia, MultiConexaoSybase multi)
        {
            try
            {
                // Validação rápida: 1º de janeiro é sempre feriado
                if (dtReferencia.Day == 1 && dtReferencia.Month == 1)
                {
                    // January 1 is answered before the cache is touched, even if the table has no
                    // row for it.
                    return true;
                }

                // Cache thread-safe por ano usando Dictionary<int, HashSet<DateTime>>
                int year = dtReferencia.Year;
                HashSet<DateTime> feriados;

                // The database load happens while the lock is held, so other threads wait for it
                // rather than loading the same year twice.
                lock (lockFeriados)
                {
                    if (!cacheFeriados.TryGetValue(year, out feriados))
                    {
                        // Carrega do banco e armazena no cache
                        feriados = CarregarFeriados(year, multi);
                        // An empty set is cached as well, so a year with no holidays is not
                        // queried again until LimparCacheFeriados is called.
                        cacheFeriados[year] = feriados;
                    }
                }

                // Only the date part is compared, because the cache stores dates with the time
                // removed.
                DateTime dataVerificacao = dtReferencia.Date;
                return feriados.Contains(dataVerificacao);
            }
            catch (Exception ex)
            {
                LogHelpers.Gravar(string.Format(Textos.MensagemErroFeriado(), dtReferencia, ex.Message), Thread.CurrentThread.Name, Textos.OrigemLogFeriado(), Textos.TipoLogErro(), multi);
                // If the lookup throws, the date is treated as a non-holiday and nothing is cached
                // for that year, so the next call tries the database again.
                return false;
            }
        }

        /// <summary>
        /// Carrega os feriados do banco de dados para um determinado ano
        /// </summary>
        /// <param name="nAno">Ano a ser consultado</param>
        /// <param name="multi">Conexão</param>
        /// <returns>HashSet com os feriados do ano</returns>
        private static HashSet<DateTime> CarregarFeriados(int nAno, MultiConexaoSybase multi)
        {
            HashSet<DateTime> conjuntoFeriados = new HashSet<DateTime>();

            ODBCManager cmdHoliday = new ODBCManager()
            {
                CommandModel = Textos.SqlConsultaFeriados(),
                TableName = Textos.TabelaFeriados()
            };
            cmdHoliday.AddArgumentsValue(Textos.ParametroAno(), nAno);
            using (DataTable dtHoliday = multi.GetDataTable(cmdHoliday, true))
            {
                foreach (DataRow row in dtHoliday.Rows)
                {
                    // Adiciona apenas a parte da data (sem hora) ao Conjunto
                    if (row[Textos.CampoDataFeriado()] != DBNull.Value)
                    {
                        // Convert.ToDateTime on a string value depends on the current culture.
                        DateTime dt = Convert.ToDateTime(row[Textos.CampoDataFeriado()]);
                        conjuntoFeriados.Add(dt.Date);
                    }
                }
            }
            return conjuntoFeriados;
        }

        /// <summary>
        /// Limpa o cache de feriados (útil para testes ou atualizações forçadas)
        /// </summary>
        public static void LimparCacheFeriados()
        {
            lock (lockFeriados)
            {
                // The next lookup for each year goes back to the database.
                cacheFeriados.Clear();
            }
        }

        // Dictionary thread-safe para cachear feriados por ano
        private static readonly Dictionary<int, HashSet<DateTime>> cacheFeriados = new Dictionary<int, HashSet<DateTime>>();
        private static readonly object lockFeriados = new object();
    }
}
