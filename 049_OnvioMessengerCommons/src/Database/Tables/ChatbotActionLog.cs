/*
 * Maps rows of the GECHATBOT_ACOES_LOG table to objects through data annotation attributes: an
 * integer key, an action text and an insertion timestamp.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_ACOES_LOG", Schema = "BETHADBA")]
    public class ChatbotActionLog
    {
        [Key]
        [Column("CODI")]
        public int Id { get; set; }
        [Column("ACAO")]
        public string Action { get; set; }
        [Column("DATA_HORA_INSERCAO")]
        public DateTime ExecutionAgentStartProcess { get; }
    }
}
