/*
 * Maps rows of GECHATBOT_ESTACAO_VINCULADA with a stopped or started situation, an alive timestamp
 * and a yes-or-no flag.
 */
using OnvioMessengerCommons.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_ESTACAO_VINCULADA", Schema = "BETHADBA")]
    public class ChatbotExecutionControl
    {
        [Key]
        [Column("CODIGO")]
        public int Id { get; set; }
        /// <summary>
        /// Stored as the enum's integer: Stopped is 0 and Started is 1, from declaration order.
        /// </summary>
        [Column("SITUACAO_PROCESSO")]
        public ChatbotExecutionControlSituationType Situation { get; set; }
        [Column("DATA_HORA_ALIVE")]
        public DateTime AliveDateTime { get; set; }
        [Column("HORARIO_SERVIDOR_DIFERENTE")]
        public ChatbotYesNo HorarioServidorDiferente { get; set; }
    }
}
