/*
 * Json.NET data class for one release object shaped like a GitHub REST API release response. Its
 * properties map snake_case keys through JsonProperty onto private fields. The author object
 * deserializes into GithubGeneric.GithubAuthor and the assets array into GithubGeneric.GithubAsset
 * elements, so this class relies on the GithubGeneric mappings for its nested objects.
 */
using System;
using Newtonsoft.Json;

namespace GithubUpdate
{
    public class GithubRelease
    {
        private string _url;
        private string _assetsUrl;
        private string _uploadUrl;
        private string _htmlUrl;
        /// <summary>
        /// Int32, so a release id beyond the Int32 range makes Json.NET throw while reading.
        /// </summary>
        private int _id;
        private GithubGeneric.GithubAuthor _author;
        private string _nodeId;
        /// <summary>
        /// Kept as the raw tag text. Nothing here parses it into a version or strips a prefix, so
        /// any comparison has to work on the string exactly as received.
        /// </summary>
        private string _tagName;
        private string _targetCommitish;
        private string _name;
        /// <summary>
        /// Draft and Prerelease default to false when their keys are absent, so a release that
        /// omits both reads as an ordinary published release.
        /// </summary>
        private bool _draft;
        private bool _prerelease;
        private DateTime _createdAt;
        private DateTime _publishedAt;
        /// <summary>
        /// Null when the assets key is absent or null, and a zero-length array for an empty JSON
        /// array, so callers have to handle both before indexing.
        /// </summary>
        private GithubGeneric.GithubAsset[] _assets;
        private string _tarballUrl;
        private string _zipballUrl;
        private string _body;

        [JsonProperty("url")]
        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
        [JsonProperty("assets_url")]
        public string AssetsUrl
        {
            get { return _assetsUrl; }
            set { _assetsUrl = value; }
        }
        [JsonProperty("upload_url")]
        public string UploadUrl
        {
            get { return _uploadUrl; }
            set { _uploadUrl = value; }
        }
        [JsonProperty("html_url")]
        public string HtmlUrl
        {
            get { return _htmlUrl; }
            set { _htmlUrl = value; }
        }
        [JsonProperty("id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        [JsonProperty("author")]
        public GithubGeneric.GithubAuthor Author
        {
            get { return _author; }
            set { _author = value; }
        }
        [JsonProperty("node_id")]
        public string NodeId
        {
            get { return _nodeId; }
            set { _nodeId = value; }
        }
        [JsonProperty("tag_name")]
        public string TagName
        {
            get { return _tagName; }
            set { _tagName = value; }
        }
        [JsonProperty("target_commitish")]
        public string TargetCommitish
        {
            get { return _targetCommitish; }
            set { _targetCommitish = value; }
        }
        [JsonProperty("name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        [JsonProperty("draft")]
        public bool Draft
        {
            get { return _draft; }
            set { _draft = value; }
        }
        [JsonProperty("prerelease")]
        public bool Prerelease
        {
            get { return _prerelease; }
            set { _prerelease = value; }
        }
        [JsonProperty("created_at")]
        public DateTime CreatedAt
        {
            get { return _createdAt; }
            set { _createdAt = value; }
        }
        [JsonProperty("published_at")]
        public DateTime PublishedAt
        {
            get { return _publishedAt; }
            set { _publishedAt = value; }
        }
        [JsonProperty("assets")]
        public GithubGeneric.GithubAsset[] Assets
        {
            get { return _assets; }
            set { _assets = value; }
        }
        [JsonProperty("tarball_url")]
        public string TarballUrl
        {
            get { return _tarballUrl; }
            set { _tarballUrl = value; }
        }
        [JsonProperty("zipball_url")]
        public string ZipballUrl
        {
            get { return _zipballUrl; }
            set { _zipballUrl = value; }
        }
        [JsonProperty("body")]
        public string Body
        {
            get { return _body; }
            set { _body = value; }
        }
    }
}
