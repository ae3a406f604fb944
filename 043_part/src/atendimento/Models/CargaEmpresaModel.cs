/*
 * Defines numeric codes for table kinds and a flat company-load record. The record's string fields
 * start as empty strings. Its properties map each field to the same name for Newtonsoft.Json and
 * for a column, while the class itself and Geral are marked NotMapped for the schema mapper.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace atendimento.Models
{
    public class TabelaCarga
    {
        /// <summary>
        /// Numbering starts at 1, so a default(TypeTable) value of 0 matches no member.
        /// </summary>
        public enum TypeTable
		{
            FEES = 1,       // Honorarios
            TAX = 2,        // escrita fiscal
            PAYROLL = 3     // folha
		}
    }

	public class TabelaToken
    {
        /// <summary>
        /// Shares its first three values with TabelaCarga.TypeTable and adds 4; the two enums are
        /// separate types, so moving between them needs an explicit cast.
        /// </summary>
        public enum TypeTable
		{
            HONORARIO = 1,       // Honorarios
            ESCRITA = 2,        // escrita fiscal
            FORLHA = 3,     // folha
            PLANO_CONTAS = 4    // plano de contas
		}

    }

    [NotMapped]
    public class CargaEmpresaModel
    {
		/// <summary>
		/// Nullable, so an absent or null empresa in the JSON stays null instead of becoming 0.
		/// </summary>
		private int? empresa;
		/// <summary>
		/// Typed as object, so Newtonsoft.Json fills it with whatever JSON shape it meets rather
		/// than a fixed type.
		/// </summary>
		private object geral;

        [Column("escritorio")]
		[Newtonsoft.Json.JsonProperty("escritorio")]
		public string Escritorio { get { return escritorio; } set { escritorio = value; } }
		[Column("escritorio_nome")]
		[Newtonsoft.Json.JsonProperty("escritorio_nome")]
		public string EscritorioNome { get { return escritorioNome; } set { escritorioNome = value; } }
		[Column("company_id")]
		[Newtonsoft.Json.JsonProperty("company_id")]
		public string CompanyId { get { return companyId; } set { companyId = value; } }
		[Column("usuario")]
		[Newtonsoft.Json.JsonProperty("usuario")]
		public string Usuario { get { return usuario; } set { usuario = value; } }
		[Column("usuario_onvio")]
		[Newtonsoft.Json.JsonProperty("usuario_onvio")]
		public string UsuarioOnvio { get { return usuarioOnvio; } set { usuarioOnvio = value; } }
		[Column("empresa")]
		[Newtonsoft.Json.JsonProperty("empresa")]
		public int? Empresa { get { return empresa; } set { empresa = value; } }
		[Column("empresa_guid_onvio")]
		[Newtonsoft.Json.JsonProperty("empresa_guid_onvio")]
		public string EmpresaGuidOnvio { get { return empresaGuidOnvio; } set { empresaGuidOnvio = value; } }
		[Column("objeto")]
		[Newtonsoft.Json.JsonProperty("objeto")]
		public string Objeto { get { return objeto; } set { objeto = value; } }
		[Column("funcionalidade")]
		[Newtonsoft.Json.JsonProperty("funcionalidade")]
		public string Funcionalidade { get { return funcionalidade; } set { funcionalidade = value; } }
		[Column("horario")]
		[Newtonsoft.Json.JsonProperty("horario")]
		public string Horario { get { return horario; } set { horario = value; } }
		[NotMapped]
		[Newtonsoft.Json.JsonProperty("geral")]
		public object Geral { get { return geral; } set { geral = value; } }

		/// <summary>
		/// Because these start at string.Empty, the getters return empty strings unless a caller or
		/// the JSON explicitly sets null.
		/// </summary>
		private string escritorio = string.Empty;
        private string escritorioNome = string.Empty;
        private string companyId = string.Empty;
        private string usuario = string.Empty;
        private string usuarioOnvio = string.Empty;
        private string empresaGuidOnvio = string.Empty;
        private string objeto = string.Empty;
        private string funcionalidade = string.Empty;
        private string horario = string.Empty;
    }
}
