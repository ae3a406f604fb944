/*
 * JSON data object pairing a string code with a description; it has the same shape as
 * GruposListaDTO but is a separate class.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class PaisDTO
    {
        /// <summary>
        /// Stored as text, so leading zeros in a code are preserved, and the field is null until
        /// set.
        /// </summary>
        private string code;
        private string description;

        [JsonProperty("Code")]
        public string Code
        {
            get
            {
                return this.code;
            }
            set
            {
                this.code = value;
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
