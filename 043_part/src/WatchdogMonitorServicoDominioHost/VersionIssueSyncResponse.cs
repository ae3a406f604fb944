/*
 * Defines the JSON responses for version issues: one for a sync send, with a status, a success
 * count and the rejected files, and one for a single protocol lookup. Each type deserializes a
 * body that has already been read through its static FromJson, which returns null for blank input.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WatchdogMonitorServicoDominioHost
{
    #region VersionIssueSyncResponse

    /// <summary>
    /// Resposta sincrona do envio de version issues.
    /// </summary>

    public sealed class VersionIssueSyncResponse
    {
        [JsonProperty("protocolo")]
        public string Protocolo { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("processedAt")]
        public string ProcessedAt { get; set; }

        /// <summary>
        /// Nullable, so a response without "successCount" gives null rather than 0.
        /// </summary>
        [JsonProperty("successCount")]
        public int? SuccessCount { get; set; }

        /// <summary>
        /// Null, not an empty list, when the response has no "rejectedItems" key.
        /// </summary>
        [JsonProperty("rejectedItems")]
        public List<RejectedVersionIssueItem> RejectedItems { get; set; }

        /// <summary>
        /// Deserializa corpo ja lido. Retorna null se vazio.
        /// </summary>
        public static VersionIssueSyncResponse FromJson(string json)
        {
            // A null, empty or whitespace-only body gives null instead of an exception. Malformed
            // JSON is not caught here; Json.NET throws it to the caller.
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            return JsonConvert.DeserializeObject<VersionIssueSyncResponse>(json);
        }
    }

    /// <summary>
    /// One rejected file, named together with the error message the service returned for it.
    /// </summary>
    public sealed class RejectedVersionIssueItem
    {
        [JsonProperty("fileName")]
        public string FileName { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }

    #endregion
    #region VersionIssueProtocolResponse

    /// <summary>
    /// Resposta da consulta de um protocolo.
    /// </summary>

    public sealed class VersionIssueProtocolResponse
    {
        [JsonProperty("protocolo")]
        public string Protocolo { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// Kept as raw text; no date parsing is done here.
        /// </summary>
        [JsonProperty("updatedAt")]
        public string UpdatedAt { get; set; }

        /// <summary>
        /// Deserializa corpo ja lido. Retorna null se vazio.
        /// </summary>
        public static VersionIssueProtocolResponse FromJson(string json)
        {
            // Same rule as the sync response: blank input gives null, and invalid JSON still
            // throws from JsonConvert.
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }

            return JsonConvert.DeserializeObject<VersionIssueProtocolResponse>(json);
        }
    }

    #endregion
}
