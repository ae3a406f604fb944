/*
 * Maps rows of GECHATBOT_ACOES_ERRO, keyed by the action GUID alone, so at most one error
 * timestamp and reason message is held per action GUID.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_ACOES_ERRO", Schema = "BETHADBA")]
    public class ChatbotError
    {
        [Key]
        [Column("GUID_ACAO")]
        public Guid Id { get; set; }
        [Column("DATA_HORA")]
        public DateTime ErrorDateTime { get; set; }
        [Column("MENSAGEM_MOTIVO")]
        public string MessageReason { get; set; }
    }
}
