/*
 * Maps one row of the exclusion-parameter history to an object and exposes it for JSON output.
 * FromDataRow builds an instance from a DataRow, and the repository's current-parameter query
 * returns the first such instance. Two read-only properties are computed on every read rather than
 * stored: DataCorte derives a cutoff from Periodo and the current clock, and PeriodoDescricao
 * turns Periodo into its description text. Both are serialized, so serializing an instance runs
 * those computations.
 */
using atendimento.Recursos;
using atendimento.Transmissao.Threads.Auditoria.Models;
using atendimento.Util;
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace atendimento.Auditoria.ExcluirAuditorias
{
    /// <summary>
    /// Representa a query de busca dos últimos parâmetros utilizados na exclusão automática.
    /// </summary>
    [Table("AUHISTORICO_PARAMETRO_EXCLUSAO")]
    public class ModelAUHistoricoParametroExclusao
    {
        /// <summary>
        /// JsonIgnore keeps it out of JSON, so serialized output, such as the notification payload,
        /// carries no row key.
        /// </summary>
        private int _sequencial;
        [Column("SEQUENCIAL")]
        [JsonIgnore]
        public int Sequencial { get { return _sequencial; } set { _sequencial = value; } }

        private DateTime _data;
        [Column("DATA")]
        [JsonProperty("data")]
        public DateTime Data { get { return _data; } set { _data = value; } }

        /// <summary>
        /// Recomputed from DateTime.Now on each access, so two reads can differ; serialization also
        /// calls it, and it throws when Periodo has no matching case.
        /// </summary>
        [NotMapped]
        [JsonProperty("data_corte")]
        public DateTime DataCorte { get { return CalcularDataCorte(); } }

        private TimeSpan _hora;
        [Column("HORA")]
        [JsonProperty("hora")]
        public TimeSpan Hora { get { return _hora; } set { _hora = value; } }

        private string _usuario;
        [Column("USUARIO")]
        [JsonProperty("usuario")]
        public string Usuario { get { return _usuario; } set { _usuario = value; } }

        private ExclusaoAuditoriaPeriodo _periodo;
        [Column("EXCLUIR_DADOS_ANTERIORES_A")]
        [JsonProperty("periodo")]
        public ExclusaoAuditoriaPeriodo Periodo { get { return _periodo; } set { _periodo = value; } }

        [NotMapped]
        [JsonProperty("periodo_descricao")]
        public string PeriodoDescricao { get { return global::TorreTro.Vigencia.DescriptionExtension.ObterDescricao(Periodo); } }

        /// <summary>
        /// Not mapped to a column, and FromDataRow does not fill it, so a loaded instance
        /// serializes it under "exception" as null.
        /// </summary>
        private Exception _excecao;
        [NotMapped]
        [JsonProperty("exception")]
        public Exception Excecao { get { return _excecao; } set { _excecao = value; } }

        /// <summary>
        /// Expects SEQUENCIAL, DATA, HORA, USUARIO and EXCLUIR_DADOS_ANTERIORES_A columns. HORA must parse as a
        /// TimeSpan, such as "14:30:00", or TimeSpan.Parse throws.
        /// </summary>
        public static ModelAUHistoricoParametroExclusao FromDataRow(System.Data.DataRow row)
        {
            return new ModelAUHistoricoParametroExclusao
            {
                Sequencial = Convert.ToInt32(row["SEQUENCIAL"]),
                Data = Convert.ToDateTime(row["DATA"]),
                Hora = TimeSpan.Parse(row["HORA"].ToString()),
                Usuario = Convert.ToString(row["USUARIO"]),
                Periodo = (ExclusaoAuditoriaPeriodo)Convert.ToInt32(row["EXCLUIR_DADOS_ANTERIORES_A"])
            };
        }

        /// <summary>
        /// Retorna a data máxima que a exclusão pode considerar como válida.
        /// </summary>
        private DateTime CalcularDataCorte()
        {
            // AddMonths and AddYears clamp to the last valid day of the target month, so TresMeses
            // read on the 31st of a month can give the 30th, 29th or 28th three months back.
            switch (Periodo)
            {
                case ExclusaoAuditoriaPeriodo.NuncaExcluir:
                    return DateTime.MinValue;
                case ExclusaoAuditoriaPeriodo.TresMeses:
                    return DateTime.Now.AddMonths(-3);
                case ExclusaoAuditoriaPeriodo.UmAno:
                    return DateTime.Now.AddYears(-1);
                case ExclusaoAuditoriaPeriodo.CincoAnos:
                    return DateTime.Now.AddYears(-5);
                default:
                    // Reached for any integer that FromDataRow cast into Periodo without a
                    // matching case, because that enum cast does no range check.
                    throw new ArgumentOutOfRangeException(nameof(Periodo), Periodo, Textos.PeriodoExclusaoInvalido());
            }
        }
    }
}
