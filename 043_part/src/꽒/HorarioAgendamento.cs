/*
 * Describes one scheduling window: a weekday with start and end times, plus a cached flag saying
 * whether the window covers the whole day.
 */
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Models;
using System;

namespace 꽒
{
    public class HorarioAgendamento
    {


        int id;
        [System.ComponentModel.DataAnnotations.Schema.Column("ID")]
        public int Id
        {
            get { return this.id; }
            set { this.id = value; }
        }
        DayOfWeek dia;
        [System.ComponentModel.DataAnnotations.Schema.Column("DIA")]
        public DayOfWeek Dia
        {
            get { return this.dia; }
            set { this.dia = value; }
        }


        TimeSpan horaInicio;
        [System.ComponentModel.DataAnnotations.Schema.Column("HORA_INICIO")]
        public TimeSpan HoraInicio
        {
            get { return this.horaInicio; }
            set { this.horaInicio = value; }
        }

        TimeSpan horaFim;
        [System.ComponentModel.DataAnnotations.Schema.Column("HORA_FIM")]
        public TimeSpan HoraFim
        {
            get { return this.horaFim; }
            set { this.horaFim = value; }
        }
        bool diaInteiro;
        /// <summary>
        /// Returns the cached flag, which stays false until DefinirDiaInteiro has run.
        /// </summary>
        public bool DiaInteiro()
        {
            return this.diaInteiro;
        }
        /// <summary>
        /// The flag is decided by HoraInicio and HoraFim, so both must be set before this call. The
        /// check is exact: 00:00 to 23:59 gives true, while 00:00 to 23:59:30, or 00:01 to 23:59,
        /// gives false.
        /// </summary>
        public void DefinirDiaInteiro(bool valor)
        {
            this.diaInteiro = valor;

            if (this.HoraInicio == TimeSpan.FromHours(00) &&
                this.HoraFim == TimeSpan.FromHours(23).Add(TimeSpan.FromMinutes(59)))
            {
                this.diaInteiro = true;
            }
            else
            {
                this.diaInteiro = false;
            }


        }
    }
}
