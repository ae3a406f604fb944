/*
 * Maps rows of GECHATBOT_NOTIFICACOES. Both user columns carry Key, so a row is identified by user
 * code and user type together, and it holds an amount.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_NOTIFICACOES", Schema = "BETHADBA")]
    public class ChatbotNotification
    {
        [Key]
        [Column("CODI_USUARIO")]
        public int UserId { get; set; }

        [Key]
        [Column("TIPO_USUARIO")]
        public int UserType { get; set; }

        [Column("QUANTIDADE")]
        public int Amount { get; set; }
    }
}
