/*
 * Maps rows of GECHATBOT_VERSAO holding current and desired version strings, a download status and
 * a flag for a running update.
 */
using OnvioMessengerCommons.Enums;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GECHATBOT_VERSAO", Schema = "BETHADBA")]
    public class ChatbotVersion
    {
        [Key]
        [Column("CODIGO")]
        public int Id { get; set; }
        [Column("VERSAO_ATUAL")]
        public string CurrentVersion { get; set; }
        [Column("VERSAO_DESEJADA")]
        public string DesiredVersion { get; set; }
        /// <summary>
        /// Stored as the enum's integer by declaration order: 0 means none downloaded, 1 means a
        /// downloaded version exists, and 2 means downloading.
        /// </summary>
        [Column("EXISTE_VERSAO_BAIXADA")]
        public ChatbotDownloadVersionStatus NewDownloadedVersionAvailable { get; set; }
        [Column("EXECUTANDO_ATUALIZACAO")]
        public ChatbotYesNo RunningUpdate { get; set; }
    }
}
