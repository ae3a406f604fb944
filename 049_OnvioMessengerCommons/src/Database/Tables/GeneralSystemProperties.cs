/*
 * Maps the VSIS_CONTABIL and ASIS_CONTABIL columns of GEPROP; ChatbotActions carries columns with
 * the same two names.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("GEPROP", Schema = "BETHADBA")]
    public class GeneralSystemProperties
    {
        [Column("VSIS_CONTABIL")]
        public string ContabilVersion { get; set; }
        [Column("ASIS_CONTABIL")]
        public int ContabilMinorRelease {get; set;}
    }
}
