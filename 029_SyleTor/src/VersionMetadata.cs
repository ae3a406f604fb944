/*
 * Maps a JSON object's versao field to the Version string.
 */
using Newtonsoft.Json;
using System;

namespace SyleTor
{
    public class VersionMetadata
    {
        [JsonProperty("versao")]
        public string Version { get; set; }
    }
}
