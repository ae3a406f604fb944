/*
 * Wraps a list of ReportPermission entries under the JSON key Permissoes; the list starts empty,
 * not null.
 */
namespace 꼻
{
	public class ReportPermissions
	{
		private System.Collections.Generic.List<ReportPermission> permissions = new System.Collections.Generic.List<ReportPermission>();

		[Newtonsoft.Json.JsonProperty("Permissoes")]
		public System.Collections.Generic.List<ReportPermission> Permissions
		{
			get
			{
				return permissions;
			}
			set
			{
				permissions = value;
			}
		}
	}
}
