/*
 * Minimal JSON data object pairing a Guid id with a description.
 */
using Newtonsoft.Json;
using System;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class CategoriaNotificacaoDTO
    {
        /// <summary>
        /// A value type, so an Id absent from the JSON deserializes as Guid.Empty rather than null.
        /// </summary>
        private Guid id;
        /// <summary>
        /// Null until set or deserialized.
        /// </summary>
        private string description;
        [JsonProperty("Id")]
        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        [JsonProperty("Description")]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }
    }
}
