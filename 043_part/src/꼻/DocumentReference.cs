/*
 * Same JSON shape as DocumentQuery: one string under document_identifier.
 */
namespace 꼻
{
	public class DocumentReference
	{
		private string documentIdentifier;

		[Newtonsoft.Json.JsonProperty("document_identifier")]
		public string DocumentIdentifier
		{
			get
			{
				return documentIdentifier;
			}
			set
			{
				documentIdentifier = value;
			}
		}
	}
}
