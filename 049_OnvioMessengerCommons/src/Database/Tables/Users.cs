/*
 * Maps three columns of USCONFUSUARIO: the integer key, an integer user type, and a nullable
 * contact GUID that a row may lack.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace OnvioMessengerCommons.Database.Tables
{
    [Table("USCONFUSUARIO", Schema = "BETHADBA")]
    public class Users
    {
        [Key]
        [Column("I_CONFUSUARIO")]
        public int Id { get; set; }
        [Column("TIPO")]
        public int UserType { get; set; }
        [Column("CONTACTID")]
        public Guid? ContactId { get; set; }
    }
}
