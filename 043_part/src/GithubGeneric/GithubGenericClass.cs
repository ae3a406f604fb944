/*
 * Json.NET data classes that hold account and release-asset JSON objects shaped like GitHub REST
 * API responses. Each public property has a JsonProperty attribute naming its snake_case key. On
 * deserialization Json.NET writes each matching value through the setter into a private backing
 * field, and serialization writes the same keys back out. GithubAsset nests a GithubUploader for
 * its uploader key, and GithubAuthor and GithubUploader map an identical set of keys. No member
 * validates, converts or derives any value.
 */
using Newtonsoft.Json;
using System;
namespace GithubGeneric
{
	/// <summary>
	/// Holds one account object. A key missing from the JSON leaves its string property null, Id at
	/// 0 and SiteAdmin false. Under Json.NET's default settings, keys that no attribute here maps
	/// are ignored rather than rejected.
	/// </summary>
	public class GithubAuthor
	{
		private string _login;
		/// <summary>
		/// Stored as Int32, so a JSON id outside -2147483648..2147483647 makes Json.NET throw while
		/// reading instead of truncating the number.
		/// </summary>
		private int _id;
		private string _nodeId;
		private string _avatarUrl;
		private string _gravatarId;
		private string _url;
		private string _htmlUrl;
		private string _followersUrl;
		private string _followingUrl;
		private string _gistsUrl;
		private string _starredUrl;
		private string _subscriptionsUrl;
		private string _organizationsUrl;
		private string _reposUrl;
		private string _eventsUrl;
		private string _receivedEventsUrl;
		private string _type;
		private string _userViewType;
		/// <summary>
		/// A missing site_admin key leaves false, which cannot be told apart from an explicit false
		/// in the JSON.
		/// </summary>
		private bool _siteAdmin;

		/// <summary>
		/// The attribute string, not the property name, decides which JSON key fills this property,
		/// so renaming the C# property keeps the mapping and editing the string breaks it.
		/// </summary>
		[JsonProperty("login")]
		public string Login
		{
			get { return _login; }
			set { _login = value; }
		}
		[JsonProperty("id")]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}
		[JsonProperty("node_id")]
		public string NodeId
		{
			get { return _nodeId; }
			set { _nodeId = value; }
		}
		[JsonProperty("avatar_url")]
		public string AvatarUrl
		{
			get { return _avatarUrl; }
			set { _avatarUrl = value; }
		}
		[JsonProperty("gravatar_id")]
		public string GravatarId
		{
			get { return _gravatarId; }
			set { _gravatarId = value; }
		}
		[JsonProperty("url")]
		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}
		[JsonProperty("html_url")]
		public string HtmlUrl
		{
			get { return _htmlUrl; }
			set { _htmlUrl = value; }
		}
		[JsonProperty("followers_url")]
		public string FollowersUrl
		{
			get { return _followersUrl; }
			set { _followersUrl = value; }
		}
		[JsonProperty("following_url")]
		public string FollowingUrl
		{
			get { return _followingUrl; }
			set { _followingUrl = value; }
		}
		[JsonProperty("gists_url")]
		public string GistsUrl
		{
			get { return _gistsUrl; }
			set { _gistsUrl = value; }
		}
		[JsonProperty("starred_url")]
		public string StarredUrl
		{
			get { return _starredUrl; }
			set { _starredUrl = value; }
		}
		[JsonProperty("subscriptions_url")]
		public string SubscriptionsUrl
		{
			get { return _subscriptionsUrl; }
			set { _subscriptionsUrl = value; }
		}
		[JsonProperty("organizations_url")]
		public string OrganizationsUrl
		{
			get { return _organizationsUrl; }
			set { _organizationsUrl = value; }
		}
		[JsonProperty("repos_url")]
		public string ReposUrl
		{
			get { return _reposUrl; }
			set { _reposUrl = value; }
		}
		[JsonProperty("events_url")]
		public string EventsUrl
		{
			get { return _eventsUrl; }
			set { _eventsUrl = value; }
		}
		[JsonProperty("received_events_url")]
		public string ReceivedEventsUrl
		{
			get { return _receivedEventsUrl; }
			set { _receivedEventsUrl = value; }
		}
		/// <summary>
		/// Kept as the raw string from the JSON with no enum or check, so any value the server
		/// sends is accepted as is.
		/// </summary>
		[JsonProperty("type")]
		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}
		[JsonProperty("user_view_type")]
		public string UserViewType
		{
			get { return _userViewType; }
			set { _userViewType = value; }
		}
		[JsonProperty("site_admin")]
		public bool SiteAdmin
		{
			get { return _siteAdmin; }
			set { _siteAdmin = value; }
		}
	}
	/// <summary>
	/// Holds one release asset as listed in a release's assets array. The nested uploader object is
	/// read with GithubUploader's own key mapping.
	/// </summary>
	public class GithubAsset
	{
		private string _url;
		private int _id;
		private string _nodeId;
		private string _name;
		private string _label;
		/// <summary>
		/// Json.NET builds a new GithubUploader from the nested object, and this stays null when
		/// the uploader key is absent or null.
		/// </summary>
		private GithubUploader _uploader;
		private string _contentType;
		private string _state;
		/// <summary>
		/// Int32 like the ids, so a size value above 2147483647 cannot be read into this field and
		/// Json.NET throws instead.
		/// </summary>
		private int _size;
		private string _digest;
		private int _downloadCount;
		/// <summary>
		/// With default settings Json.NET parses an ISO 8601 timestamp string into DateTime, and a
		/// trailing Z yields DateTimeKind.Utc. A missing key leaves DateTime.MinValue.
		/// </summary>
		private DateTime _createdAt;
		/// <summary>
		/// Parsed the same way as _createdAt and set independently, so no ordering between the two
		/// values is enforced here.
		/// </summary>
		private DateTime _updatedAt;
		private string _browserDownloadUrl;

		[JsonProperty("url")]
		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}
		[JsonProperty("id")]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}
		[JsonProperty("node_id")]
		public string NodeId
		{
			get { return _nodeId; }
			set { _nodeId = value; }
		}
		[JsonProperty("name")]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}
		[JsonProperty("label")]
		public string Label
		{
			get { return _label; }
			set { _label = value; }
		}
		[JsonProperty("uploader")]
		public GithubUploader Uploader
		{
			get { return _uploader; }
			set { _uploader = value; }
		}
		[JsonProperty("content_type")]
		public string ContentType
		{
			get { return _contentType; }
			set { _contentType = value; }
		}
		[JsonProperty("state")]
		public string State
		{
			get { return _state; }
			set { _state = value; }
		}
		[JsonProperty("size")]
		public int Size
		{
			get { return _size; }
			set { _size = value; }
		}
		[JsonProperty("digest")]
		public string Digest
		{
			get { return _digest; }
			set { _digest = value; }
		}
		[JsonProperty("download_count")]
		public int DownloadCount
		{
			get { return _downloadCount; }
			set { _downloadCount = value; }
		}
		[JsonProperty("created_at")]
		public DateTime CreatedAt
		{
			get { return _createdAt; }
			set { _createdAt = value; }
		}
		[JsonProperty("updated_at")]
		public DateTime UpdatedAt
		{
			get { return _updatedAt; }
			set { _updatedAt = value; }
		}
		[JsonProperty("browser_download_url")]
		public string BrowserDownloadUrl
		{
			get { return _browserDownloadUrl; }
			set { _browserDownloadUrl = value; }
		}
	}
	/// <summary>
	/// Maps exactly the same keys to the same types as GithubAuthor but is a separate type that
	/// neither derives from nor converts to it. A mapping change made to one class must be repeated
	/// in the other to keep the two account shapes in step.
	/// </summary>
	public class GithubUploader
	{
		private string _login;
		private int _id;
		private string _nodeId;
		private string _avatarUrl;
		private string _gravatarId;
		private string _url;
		private string _htmlUrl;
		private string _followersUrl;
		private string _followingUrl;
		private string _gistsUrl;
		private string _starredUrl;
		private string _subscriptionsUrl;
		private string _organizationsUrl;
		private string _reposUrl;
		private string _eventsUrl;
		private string _receivedEventsUrl;
		private string _type;
		private string _userViewType;
		private bool _siteAdmin;

		[JsonProperty("login")]
		public string Login
		{
			get { return _login; }
			set { _login = value; }
		}
		[JsonProperty("id")]
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}
		[JsonProperty("node_id")]
		public string NodeId
		{
			get { return _nodeId; }
			set { _nodeId = value; }
		}
		[JsonProperty("avatar_url")]
		public string AvatarUrl
		{
			get { return _avatarUrl; }
			set { _avatarUrl = value; }
		}
		[JsonProperty("gravatar_id")]
		public string GravatarId
		{
			get { return _gravatarId; }
			set { _gravatarId = value; }
		}
		[JsonProperty("url")]
		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}
		[JsonProperty("html_url")]
		public string HtmlUrl
		{
			get { return _htmlUrl; }
			set { _htmlUrl = value; }
		}
		[JsonProperty("followers_url")]
		public string FollowersUrl
		{
			get { return _followersUrl; }
			set { _followersUrl = value; }
		}
		[JsonProperty("following_url")]
		public string FollowingUrl
		{
			get { return _followingUrl; }
			set { _followingUrl = value; }
		}
		[JsonProperty("gists_url")]
		public string GistsUrl
		{
			get { return _gistsUrl; }
			set { _gistsUrl = value; }
		}
		[JsonProperty("starred_url")]
		public string StarredUrl
		{
			get { return _starredUrl; }
			set { _starredUrl = value; }
		}
		[JsonProperty("subscriptions_url")]
		public string SubscriptionsUrl
		{
			get { return _subscriptionsUrl; }
			set { _subscriptionsUrl = value; }
		}
		[JsonProperty("organizations_url")]
		public string OrganizationsUrl
		{
			get { return _organizationsUrl; }
			set { _organizationsUrl = value; }
		}
		[JsonProperty("repos_url")]
		public string ReposUrl
		{
			get { return _reposUrl; }
			set { _reposUrl = value; }
		}
		[JsonProperty("events_url")]
		public string EventsUrl
		{
			get { return _eventsUrl; }
			set { _eventsUrl = value; }
		}
		[JsonProperty("received_events_url")]
		public string ReceivedEventsUrl
		{
			get { return _receivedEventsUrl; }
			set { _receivedEventsUrl = value; }
		}
		[JsonProperty("type")]
		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}
		[JsonProperty("user_view_type")]
		public string UserViewType
		{
			get { return _userViewType; }
			set { _userViewType = value; }
		}
		[JsonProperty("site_admin")]
		public bool SiteAdmin
		{
			get { return _siteAdmin; }
			set { _siteAdmin = value; }
		}
	}
}
