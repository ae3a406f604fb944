/*
 * Holds one backup schedule row of table GEBACKUP_NUVEM_AGENDA and answers questions about when it
 * runs. The schedule has two kinds of run. The type-2 run uses one weekday number (diaCompleto)
 * and one time of day (horaCompleto). The type-1 runs use per-weekday 0/1 flags plus a start time,
 * end time and step, which Utils.horasEntre expands into times of day. executaDia decides whether
 * a date's weekday has a given kind of run. quantidadeExecucoesFuturas uses executaDia over a date
 * range to count runs, and foiAlterado compares two schedules field by field. Rows are read and
 * written through the static Mapeamento column-to-property list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BackupNuvem.BancoBase;
using BackupNuvem.Comum;
using Newtonsoft.Json;
using Textos;

namespace BackupNuvem.Banco
{
    /// <summary>
    /// The codigo property carries JsonIgnore, so Newtonsoft serialization of this object leaves it
    /// out. TIPO_DADO_ENVIO reports CodigoTipoAgenda (3) as this record's type code.
    /// </summary>
    public class DadosAgenda : DadosRequisicao
    {
        /// <summary>
        /// The same list drives the SELECT text in isSQL, the DataRow constructor and montaDataRow,
        /// so a pair added here is selected, read and written in all three places. Being static, it
        /// is shared by every instance.
        /// </summary>
        public static List<ParColunaPropriedade> Mapeamento = new List<ParColunaPropriedade>() {
            new ParColunaPropriedade(Texto.codigoColuna(), Texto.codigoPropriedade()),
            new ParColunaPropriedade(Texto.diaCompletoColuna(), Texto.diaCompletoPropriedade()),
            new ParColunaPropriedade(Texto.horaCompletoColuna(), Texto.horaCompletoPropriedade()),
            new ParColunaPropriedade(Texto.horaInicioModificacoesColuna(), Texto.horaInicioModificacoesPropriedade()),
            new ParColunaPropriedade(Texto.horaFimModificacoesColuna(), Texto.horaFimModificacoesPropriedade()),
            new ParColunaPropriedade(Texto.intervaloModificacoesColuna(), Texto.intervaloModificacoesPropriedade()),
            new ParColunaPropriedade(Texto.executaModificacoesDomingoColuna(), Texto.executaModificacoesDomingoPropriedade()),
            new ParColunaPropriedade(Texto.executaModificacoesSegundaColuna(), Texto.executaModificacoesSegundaPropriedade()),
            new ParColunaPropriedade(Texto.executaModificacoesTercaColuna(), Texto.executaModificacoesTercaPropriedade()),
            new ParColunaPropriedade(Texto.executaModificacoesQuartaColuna(), Texto.executaModificacoesQuartaPropriedade()),
            new ParColunaPropriedade(Texto.executaModificacoesQuintaColuna(), Texto.executaModificacoesQuintaPropriedade()),
            new ParColunaPropriedade(Texto.executaModificacoesSextaColuna(), Texto.executaModificacoesSextaPropriedade()),
            new ParColunaPropriedade(Texto.executaModificacoesSabadoColuna(), Texto.executaModificacoesSabadoPropriedade()),
        };

        public const int DIAS_PERIODO_EXECUCOES = 28;
        public const int CodigoTipoAgenda = 3;
        public const string nomeTabela = "GEBACKUP_NUVEM_AGENDA";
        private int _codigo;
        private int _diaCompleto;
        private TimeSpan _horaCompleto;
        private TimeSpan _horaInicioModificacoes;
        private TimeSpan _horaFimModificacoes;

        private int _intervaloModificacoes;
        private int _executaModificacoesDomingo;
        private int _executaModificacoesSegunda;
        private int _executaModificacoesTerca;
        private int _executaModificacoesQuarta;
        private int _executaModificacoesQuinta;
        private int _executaModificacoesSexta;
        private int _executaModificacoesSabado;
        /// <summary>
        /// Caches the SELECT text built on first use of isSQL; being static, one copy serves all
        /// instances.
        /// </summary>
        private static string _SQL;
        public override int TIPO_DADO_ENVIO => CodigoTipoAgenda;
        public static string isSQL
        {
            get
            {
                // The statement is built only while the cache is null or empty; after that the
                // stored string is returned unchanged.
                if (string.IsNullOrEmpty(_SQL))
                {
                    _SQL = BancoBase.Dados.montaSQLSelect(nomeTabela, Mapeamento);
                }
                return _SQL;
            }
        }

        [JsonIgnore]
        public int codigo { get => _codigo; set => _codigo = value; }

        /// <summary>
        /// Compared with (int)DayOfWeek in executaDia, so 0 is Sunday through 6 Saturday; a value
        /// outside 0 to 6 matches no day and gives no type-2 runs.
        /// </summary>
        public int diaCompleto { get => _diaCompleto; set => _diaCompleto = value; }
        /// <summary>
        /// Added to a date's midnight to place that day's type-2 run, e.g. 22:30 on a matching
        /// Sunday.
        /// </summary>
        public TimeSpan horaCompleto { get => _horaCompleto; set => _horaCompleto = value; }

        /// <summary>
        /// Start and end bounds handed to Utils.horasEntre with intervaloModificacoes as the step;
        /// the times it returns are reused on every flagged day.
        /// </summary>
        public TimeSpan horaInicioModificacoes { get => _horaInicioModificacoes; set => _horaInicioModificacoes = value; }
        public TimeSpan horaFimModificacoes { get => _horaFimModificacoes; set => _horaFimModificacoes = value; }
        /// <summary>
        /// Passed as the step to Utils.horasEntre between the start and end times.
        /// </summary>
        public int intervaloModificacoes { get => _intervaloModificacoes; set => _intervaloModificacoes = value; }
        /// <summary>
        /// A weekday flag counts as set only when it equals exactly 1; any other value, such as 2
        /// or -1, reads as off in executaDia and qtdeDiasSelecionados.
        /// </summary>
        public int executaModificacoesDomingo { get => _executaModificacoesDomingo; set => _executaModificacoesDomingo = value; }
        public int executaModificacoesSegunda { get => _executaModificacoesSegunda; set => _executaModificacoesSegunda = value; }
        public int executaModificacoesTerca { get => _executaModificacoesTerca; set => _executaModificacoesTerca = value; }
        public int executaModificacoesQuarta { get => _executaModificacoesQuarta; set => _executaModificacoesQuarta = value; }
        public int executaModificacoesQuinta { get => _executaModificacoesQuinta; set => _executaModificacoesQuinta = value; }
        public int executaModificacoesSexta { get => _executaModificacoesSexta; set => _executaModificacoesSexta = value; }
        public int executaModificacoesSabado { get => _executaModificacoesSabado; set => _executaModificacoesSabado = value; }

        /// <summary>
        /// Gives codigo 1, type-2 day 0 (Sunday under executaDia), every time at midnight, a step
        /// of 1 and every weekday flag at 0.
        /// </summary>
        public DadosAgenda()
        {
            this.codigo = 1;
            this.diaCompleto = 0;
            this.horaCompleto = new TimeSpan(0, 0, 0);
            this.horaInicioModificacoes = new TimeSpan(0, 0, 0);
            this.horaFimModificacoes = new TimeSpan(0, 0, 0);
            this.intervaloModificacoes = 1;
            this.executaModificacoesSegunda = 0;
            this.executaModificacoesSegunda = 0;
            this.executaModificacoesTerca = 0;
            this.executaModificacoesQuarta = 0;
            this.executaModificacoesQuinta = 0;
            this.executaModificacoesSexta = 0;
            this.executaModificacoesSabado = 0;
        }

        /// <summary>
        /// Fills the properties from the row through the base constructor, which pairs columns and
        /// properties using Mapeamento.
        /// </summary>
        public DadosAgenda(DataRow w) : base(w, Mapeamento)
        {
        }

        /// <summary>
        /// Writes every mapped property into an existing row; criaDataRow reuses it for new rows.
        /// </summary>
        public override void alteraDataRow(DataRow w)
        {
            montaDataRow(this, Mapeamento, w);
        }

        /// <summary>
        /// Takes a row with the table's schema and fills it through alteraDataRow before appending
        /// it to w.Rows.
        /// </summary>
        public override void criaDataRow(DataTable w)
        {
            DataRow newRow = w.NewRow();
            alteraDataRow(newRow);
            w.Rows.Add(newRow);
        }

        /// <summary>
        /// Counts the weekday flags equal to 1, from 0 to 7; for example, Monday, Wednesday and
        /// Friday set to 1 gives 3. diaCompleto plays no part.
        /// </summary>
        public int qtdeDiasSelecionados()
        {
            int iRet = 0;
            if (this.executaModificacoesDomingo == 1)
            {
                iRet++;
            }
            if (this.executaModificacoesSegunda == 1)
            {
                iRet++;
            }
            if (this.executaModificacoesTerca == 1)
            {
                iRet++;
            }
            if (this.executaModificacoesQuarta == 1)
            {
                iRet++;
            }
            if (this.executaModificacoesQuinta == 1)
            {
                iRet++;
            }
            if (this.executaModificacoesSexta == 1)
            {
                iRet++;
            }
            if (this.executaModificacoesSabado == 1)
            {
                iRet++;
            }
            return iRet;
        }

        /// <summary>
        /// Counts the runs from pDataInicial through the days given by Utils.diasEntre up to
        /// pDataFinal. pTipoExecucao 0 counts both kinds, 1 only incremental runs, 2 only full
        /// runs; any other value gives 0.
        /// </summary>
        public int quantidadeExecucoesFuturas(DateTime pDataInicial, DateTime pDataFinal, int pTipoExecucao = 0)
        {
            int iRet = 0;
            // The expanded times are built once here and reused for every date below, not
            // recomputed per day.
            List<TimeSpan> lstIntervaloModificacoes = new List<TimeSpan>();
            // For type 2 this list stays empty, and the type-1 branch below is skipped as well.
            if (pTipoExecucao == 0 || pTipoExecucao == 1)
            {
                foreach (TimeSpan item in Utils.horasEntre(this.horaInicioModificacoes, this.horaFimModificacoes, this.intervaloModificacoes))
                {
                    lstIntervaloModificacoes.Add(item);
                }
            }
            // Every date that Utils.diasEntre yields is tested for both kinds of run, subject to
            // pTipoExecucao.
            foreach (DateTime item in Utils.diasEntre(pDataInicial, pDataFinal))
            {
                if (pTipoExecucao == 0 || pTipoExecucao == 2)
                {
                    // Only the weekday equal to diaCompleto counts, and only if its run instant is
                    // strictly after pDataInicial. With diaCompleto 1, horaCompleto 09:00 and
                    // pDataInicial a Monday at 10:00, that Monday is skipped but the next Monday
                    // in range counts.
                    if (this.executaDia(item.DayOfWeek, 2) && item.Date + this.horaCompleto > pDataInicial)
                    {
                        iRet++;
                    }
                }
                if (pTipoExecucao == 0 || pTipoExecucao == 1)
                {
                    if (this.executaDia(item.DayOfWeek, 1))
                    {
                        foreach (var itemModificacoes in lstIntervaloModificacoes)
                        {
                            // Only instants strictly later than pDataInicial count. For example,
                            // with times 08:00, 12:00 and 16:00 and pDataInicial at 12:00 on a
                            // flagged day, that day adds 1 (16:00 only), while each later flagged
                            // day adds 3.
                            if ((item.Date + itemModificacoes) > pDataInicial)
                            {
                                iRet++;
                            }
                        }
                    }
                }
            }
            return iRet;
        }

        /// <summary>
        /// TipoExecucao 2 checks the single type-2 weekday. Every other value, 0 included, falls
        /// through to the weekday flags, which is how quantidadeExecucoesFuturas asks with 1.
        /// </summary>
        public bool executaDia(DayOfWeek dayOfWeek, int TipoExecucao)
        {
            bool bRet = false;
            if (TipoExecucao == 2)
            {
                // (int)DayOfWeek runs from Sunday = 0 to Saturday = 6, matching the stored
                // diaCompleto number.
                if ((int)dayOfWeek == this.diaCompleto)
                {
                    bRet = true;
                }
            }
            else
            {
                switch (dayOfWeek)
                {
                    case DayOfWeek.Sunday:
                        bRet = (this.executaModificacoesDomingo == 1);
                        break;

                    case DayOfWeek.Monday:
                        bRet = (this.executaModificacoesSegunda == 1);
                        break;

                    case DayOfWeek.Tuesday:
                        bRet = (this.executaModificacoesTerca == 1);
                        break;

                    case DayOfWeek.Wednesday:
                        bRet = (this.executaModificacoesQuarta == 1);
                        break;

                    case DayOfWeek.Thursday:
                        bRet = (this.executaModificacoesQuinta == 1);
                        break;

                    case DayOfWeek.Friday:
                        bRet = (this.executaModificacoesSexta == 1);
                        break;

                    case DayOfWeek.Saturday:
                        bRet = (this.executaModificacoesSabado == 1);
                        break;
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns true when agendaNova is null or any schedule field differs. codigo is not
        /// compared, so schedules differing only in codigo count as unchanged.
        /// </summary>
        public bool foiAlterado(DadosAgenda agendaNova)
        {
            bool retorno = false;
            if (agendaNova is null == false)
            {
                // Each check runs only while no difference has been found, so the first mismatch
                // settles the result and the remaining fields are skipped.
                if (!retorno)
                {
                    retorno = this.diaCompleto != agendaNova.diaCompleto;
                }
                if (!retorno)
                {
                    retorno = this.horaCompleto != agendaNova.horaCompleto;
                }
                if (!retorno)
                {
                    retorno = this.horaInicioModificacoes != agendaNova.horaInicioModificacoes;
                }
                if (!retorno)
                {
                    retorno = this.horaFimModificacoes != agendaNova.horaFimModificacoes;
                }
                if (!retorno)
                {
                    retorno = this.intervaloModificacoes != agendaNova.intervaloModificacoes;
                }
                if (!retorno)
                {
                    retorno = this.executaModificacoesDomingo != agendaNova.executaModificacoesDomingo;
                }
                if (!retorno)
                {
                    retorno = this.executaModificacoesSegunda != agendaNova.executaModificacoesSegunda;
                }
                if (!retorno)
                {
                    retorno = this.executaModificacoesTerca != agendaNova.executaModificacoesTerca;
                }
                if (!retorno)
                {
                    retorno = this.executaModificacoesQuarta != agendaNova.executaModificacoesQuarta;
                }
                if (!retorno)
                {
                    retorno = this.executaModificacoesQuinta != agendaNova.executaModificacoesQuinta;
                }
                if (!retorno)
                {
                    retorno = this.executaModificacoesSexta != agendaNova.executaModificacoesSexta;
                }
                if (!retorno)
                {
                    retorno = this.executaModificacoesSabado != agendaNova.executaModificacoesSabado;
                }
            }
            else
            {
                // A missing new schedule is reported as a change.
                retorno = true;
            }
            return retorno;
        }
    }
}
