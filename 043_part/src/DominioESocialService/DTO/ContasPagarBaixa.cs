/*
 * Maps one JSON list item to an id, a nullable creation time, a short link with its creation time,
 * and a location string.
 */
using Newtonsoft.Json;
using System;

namespace DominioESocialService.DTO
{
    public class ContasPagarBaixa
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Nullable, so a missing or null value stays null.
        /// </summary>
        [JsonProperty("created")]
        public DateTime? Created { get; set; }

        [JsonProperty("shortUrl")]
        public string ShortUrl { get; set; }

        [JsonProperty("shortUrlCreatedAt")]
        public DateTime? ShortUrlCreatedAt { get; set; }

        [JsonProperty("location")]
        public string Location { get; set; }
    }
}
