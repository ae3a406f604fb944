/*
 * Maps rows of GECHATBOT_AGENTE_EXECUCAO, each with an integer key, a last-execution timestamp and
 * a MAC address string, through data annotation attributes.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_AGENTE_EXECUCAO", Schema = "BETHADBA")]
    public class ChatbotExecutionAgent
    {
        [Key]
        [Column("CODI")]
        public int Id { get; set; }
        [Column("ULTIMA_EXECUCAO")]
        public DateTime LastExecution { get; set; }
        [Column("MAC_ADDRESS")]
        public string MacAddress { get; set; }
    }
}
