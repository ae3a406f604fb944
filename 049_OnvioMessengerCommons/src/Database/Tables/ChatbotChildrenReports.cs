/*
 * Maps rows of GECHATBOT_SUB_RELATORIOS, each pairing one report code with one sub-report code
 * under its own integer key, so one report code can appear in several rows.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_SUB_RELATORIOS", Schema = "BETHADBA")]
    public class ChatbotChildrenReports
    {
        [Key]
        [Column("CODIGO")]
        public int Id { get; set; }
        [Column("CODIGO_RELATORIO")]
        public int ReportId { get; set; }
        [Column("CODIGO_SUB_RELATORIO")]
        public int ChildReport { get; set; }
    }
}
