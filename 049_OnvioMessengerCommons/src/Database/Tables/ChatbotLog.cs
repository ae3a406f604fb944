/*
 * Maps rows of GECHATBOT_LOG: an integer key, an optional action GUID, a log type, a timestamp and
 * a message.
 */
using OnvioMessengerCommons.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_LOG", Schema = "BETHADBA")]
    public class ChatbotLog
    {
        [Key]
        [Column("CODIGO")]
        public int Id { get; set; }
        /// <summary>
        /// Nullable, so a log entry need not be tied to any action.
        /// </summary>
        [Column("GUID_ACAO")]
        public Guid? ActionCode { get; set; }
        [Column("TIPO")]
        public ChatbotLogType Type { get; set; }
        [Column("DATA_HORA")]
        public DateTime LogDateTime { get; set; }
        [Column("MENSAGEM")]
        public string Message { get; set; }
    }
}
