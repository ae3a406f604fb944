/*
 * Wraps an AcaoErroModel under the JSON property error.
 */
namespace atendimento.Models
{
    public class RetornoErrorModel
	{
		private AcaoErroModel error;

		[Newtonsoft.Json.JsonProperty("error")]
		public AcaoErroModel Error {
			get { return this.error; }
			set { this.error = value; }
		}
	}
}
