/*
 * Maps one row of the GECHATBOT_ACOES table. Each row ties an action to external, company, client
 * and report identifiers, and records its processing state, timestamps, execution settings and the
 * response stored for it. Enum-typed properties hold the integer values of their enums, so what
 * each stored number means depends on those enum definitions.
 */
using OnvioMessengerCommons.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_ACOES", Schema = "BETHADBA")]
    public class ChatbotActions
    {
        [Key]
        [Column("GUID_ACAO")]
        public Guid Id { get; set; }
        [Column("GUID_EXTERNO")]
        public Guid ExternalId { get; set; }
        [Column("GUID_ONVIO_ESCRITORIO")]
        public Guid OnvioCompanyId { get; set; }
        [Column("GUID_ONVIO_EMPRESA")]
        public Guid OnvioClientId { get; set; }
        [Column("DADOS_CONTATO")]
        public string OnvioContactData { get; set; }
        [Column("GUID_RELATORIO")]
        public Guid OnvioReportId { get; set; }
        /// <summary>
        /// Nullable, unlike OnvioReportId, so a row can carry the report GUID without an integer
        /// report code.
        /// </summary>
        [Column("CODIGO_RELATORIO")]
        public int? ReportId { get; set; }
        [Column("TEMPO_LIMITE_EXECUCAO")]
        public int ExecutionTimeout { get; set; }
        [Column("SITUACAO")]
        public OnvioMessengerProcessingSituation State { get; set; }
        [Column("DEPENDE_ESCRITORIO")]
        public ChatbotYesNo DependsCompany { get; set; }
        [Column("PARAMETROS")]
        public string Params { get; set; }
        [Column("DATA_HORA_RECEBIMENTO_EXTERNA")]
        public DateTime ExternalReceivedDate { get; set; }
        [Column("DATA_HORA_SOLICITACAO_EXTERNA")]
        public DateTime ExternalRequestDate { get; set; }
        [Column("DATA_HORA_SOLICITACAO_CONTABIL")]
        public DateTime ContabilRequestDate { get; set; }
        [Column("DATA_HORA_INICIO_PROCESSAMENTO")]
        public DateTime ProcessingStartDate { get; set; }
        [Column("DATA_HORA_FIM_PROCESSAMENTO")]
        public DateTime ProcessingEndDate { get; set; }
        [Column("CONEXAO")]
        public string Connection { get; set; }
        [Column("TIPO_ACAO")]
        public OnvioMessegerActionType ActionType { get; set; }
        /// <summary>
        /// Nullable, so a row can leave this column empty, while the other GUID columns here always
        /// need a value.
        /// </summary>
        [Column("GUID_ACAO_PRINCIPAL")]
        public Guid? MainAction { get; set; }
        [Column("JSON_RESPOSTA")]
        public string ResponseJson { get; set; }
        [Column("TIPO_RESPOSTA")]
        public OnvioMessengerResponseType ResponseType { get; set; }
        /// <summary>
        /// Nullable integer, so a row can exist before any value is stored in CODI_AGENTE_EXECUCAO.
        /// </summary>
        [Column("CODI_AGENTE_EXECUCAO")]
        public int? ChatbotExecutionAgentId { get; set; }
        [Column("PID_CONTABIL")]
        public int? PidContabil { get; set; }
        [Column("ORIGEM_DOMINIO_WEB")]
        public ChatbotYesNo OrigemDominioWeb { get; set; }
        [Column("VSIS_CONTABIL")]
        public string VSisContabil { get; set; }
        [Column("ASIS_CONTABIL")]
        public int ASisContabil { get; set; }
        [Column("RETENTATIVAS_RESPOSTA")]
        public int RetentativasResposta { get; set; }
    }

}
