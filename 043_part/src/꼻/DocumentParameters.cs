/*
 * Maps a Portuguese-keyed JSON parameter document onto English-named classes. Parameters groups
 * three sections: payroll, tax bookkeeping and accounting. Each section has a user name and
 * integer settings, and payroll adds four more integer settings than the other two. ParameterInfo
 * is a plain record of a name, description, type and value.
 */
namespace 꼻
{
	public class DocumentParameters
	{
		/// <summary>
		/// Top-level container; a section missing from the JSON stays null after deserialization.
		/// </summary>
		public class Parameters
		{
			[Newtonsoft.Json.JsonProperty("ParametrosFolha")]
			public DocumentParameters.PayrollParameters Payroll
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("ParametrosEscritaFiscal")]
			public DocumentParameters.TaxBookkeepingParameters TaxBookkeeping
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("ParametrosContabilidade")]
			public DocumentParameters.AccountingParameters Accounting
			{
				get;
				set;
			}
		}

		/// <summary>
		/// The JsonObject id renames nothing: a section's JSON key comes from the JsonProperty on
		/// Parameters.
		/// </summary>
		[Newtonsoft.Json.JsonObject("ParametrosFolha")]
		public class PayrollParameters
		{
			[Newtonsoft.Json.JsonProperty("Usuario")]
			public string User
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("ReciboFerias")]
			public int VacationReceipt
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("SimulacaoFerias")]
			public int VacationSimulation
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("ReciboRescisao")]
			public int TerminationReceipt
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("SimulacaoRescisao")]
			public int TerminationSimulation
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("EnviarDocumentosPeriodoFechado")]
			public int SendClosedPeriodDocuments
			{
				get;
				set;
			}
		}

		[Newtonsoft.Json.JsonObject("ParametrosEscritaFiscal")]
		public class TaxBookkeepingParameters
		{
			[Newtonsoft.Json.JsonProperty("Usuario")]
			public string User
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("EnviarDocumentosPeriodoFechado")]
			public int SendClosedPeriodDocuments
			{
				get;
				set;
			}
		}

		[Newtonsoft.Json.JsonObject("ParametrosContabilidade")]
		public class AccountingParameters
		{
			[Newtonsoft.Json.JsonProperty("Usuario")]
			public string User
			{
				get;
				set;
			}

			[Newtonsoft.Json.JsonProperty("EnviarDocumentosPeriodoFechado")]
			public int SendClosedPeriodDocuments
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Has no JSON attributes, so Newtonsoft.Json uses the property names themselves as keys.
		/// </summary>
		public class ParameterInfo
		{
			public string Name
			{
				get;
				set;
			}

			public string Description
			{
				get;
				set;
			}

			public int Type
			{
				get;
				set;
			}

			public string Value
			{
				get;
				set;
			}
		}
	}
}
