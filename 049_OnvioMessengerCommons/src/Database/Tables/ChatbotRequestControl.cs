/*
 * Maps rows of GECHATBOT_CONTROLE_REQUISICOES, each holding only a sequential integer key and an
 * update timestamp.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_CONTROLE_REQUISICOES", Schema = "BETHADBA")]
    public class ChatbotRequestControl
    {
        [Key]
        [Column("I_SEQUENCIAL")]
        public int Id { get; set; }
        [Column("DATA_ATUALIZACAO")]
        public DateTime UpdateDateTime { get; set; }
    }
}
