/*
 * Carries the error object of a JSON error reply. Newtonsoft.Json binds the code, message, target,
 * callId and chainId strings and a details list straight to plain backing fields, with no checks
 * or defaults, so any property missing from the JSON stays null.
 */
using System.Collections.Generic;

namespace atendimento.Models
{
    public class AcaoErroModel
	{

        private string code;
		private string message;
		private string target;
		private string callId;
		private string chainId;
		/// <summary>
		/// Stays null, not an empty list, when the reply has no details array.
		/// </summary>
		private List<AcaoErroDetalheModel> details;

		[Newtonsoft.Json.JsonProperty("code")]
		public string Code {
			get { return this.code; }
			set { this.code = value; }
		}

		[Newtonsoft.Json.JsonProperty("message")]
		public string Message {
			get { return this.message; }
			set { this.message = value; }
		}

		[Newtonsoft.Json.JsonProperty("target")]
		public string Target {
			get { return this.target; }
			set { this.target = value; }
		}

		[Newtonsoft.Json.JsonProperty("callId")]
		public string CallId {
			get { return this.callId; }
			set { this.callId = value; }
		}

		[Newtonsoft.Json.JsonProperty("chainId")]
		public string ChainId {
			get { return this.chainId; }
			set { this.chainId = value; }
		}

		[Newtonsoft.Json.JsonProperty("details")]
		public List<AcaoErroDetalheModel> Details {
			get { return this.details; }
			set { this.details = value; }
		}
	}
}
