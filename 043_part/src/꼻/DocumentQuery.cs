/*
 * Wraps one string identifier that Newtonsoft.Json maps to the document_identifier key.
 */
namespace 꼻
{
	public class DocumentQuery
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
