/*
 * Maps rows of GECHATBOT_RELATORIOS describing a report: its code and GUID, text, module code,
 * execution timeout, version and sub-report flag.
 */
using OnvioMessengerCommons.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{

    [Table("GECHATBOT_RELATORIOS", Schema = "BETHADBA")]
    public class ChatbotReport
    {
        [Key]
        [Column("CODIGO")]
        public int? Id { get; set; }
        [Column("GUID_RELATORIO")]
        public Guid ReportGuid { get; set; }
        [Column("RELATORIO")]
        public string Report { get; set; }
        [Column("CODIGO_MODULO")]
        public int ModuleCode { get; set; }
        [Column("TEMPO_LIMITE_EXECUCAO")]
        public int ExecutionTimeout { get; set; }
        [Column("VERSAO_CONTABIL")]
        public string ContabilVersion { get; set; }
        [Column("POSSUI_SUB_RELATORIO")]
        public int MultiReport { get; set; }
        /// <summary>
        /// Has no Column attribute, unlike every other property here, so this class gives no column
        /// name for it.
        /// </summary>
        public ChatbotReportSituation Situation { get; set; }
    }
}
