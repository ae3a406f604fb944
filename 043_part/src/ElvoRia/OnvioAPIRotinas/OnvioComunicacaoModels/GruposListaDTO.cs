/*
 * JSON data object pairing a string code with a description; both are null until set or
 * deserialized.
 */
using Newtonsoft.Json;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class GruposListaDTO
    {
        /// <summary>
        /// Kept as a string, so codes with leading zeros or letters survive deserialization
        /// unchanged.
        /// </summary>
        private string code;
        private string description;

        [Newtonsoft.Json.JsonPropertyAttribute("Code")]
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

        [Newtonsoft.Json.JsonPropertyAttribute("Description")]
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
