/*
 * Holds a single boolean, read from and written to JSON as document_exists.
 */
namespace 꼻
{
	public class DocumentExistsResult
	{
		private bool documentExists;

		[Newtonsoft.Json.JsonProperty("document_exists")]
		public bool DocumentExists
		{
			get
			{
				return documentExists;
			}
			set
			{
				documentExists = value;
			}
		}
	}
}
