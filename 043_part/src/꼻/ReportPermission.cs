/*
 * Pairs a report id with an integer issue setting, serialized under the keys IdRelatorio and
 * PermiteEmitir.
 */
namespace 꼻
{
	public class ReportPermission
	{
		private string reportId;

		private int canIssue;

		[Newtonsoft.Json.JsonProperty("IdRelatorio")]
		public string ReportId
		{
			get
			{
				return reportId;
			}
			set
			{
				reportId = value;
			}
		}

		[Newtonsoft.Json.JsonProperty("PermiteEmitir")]
		public int CanIssue
		{
			get
			{
				return canIssue;
			}
			set
			{
				canIssue = value;
			}
		}

		/// <summary>
		/// The only constructor, which sets both values through the properties.
		/// </summary>
		public ReportPermission(string reportId, int canIssue)
		{
			ReportId = reportId;
			CanIssue = canIssue;
		}
	}
}
