/*
 * Describes one sort key for a listing request: the property to sort by, the direction, whether
 * case is ignored and where nulls go. Json.NET maps each field to its camel-case name, and the two
 * enums go through dedicated converters that set their wire form.
 */
using Newtonsoft.Json;
using atendimento.Transmissao.Threads.Folha.Rubricas.Enum;
using System.ComponentModel.DataAnnotations;

namespace OrchestratorApiData
{
    public class SortOrder
    {
        private string _property;
        private atendimento.Transmissao.Threads.Folha.Rubricas.Enum.SortDirectionEnum _direction;
        private bool _ignoreCase;
        private atendimento.Transmissao.Threads.Folha.Rubricas.Enum.NullHandlingEnum _nullHandling;

        [JsonProperty("property")]
        [Required]
        public string Property
        {
            get { return _property; }
            set { _property = value; }
        }

        /// <summary>
        /// Direction is marked Required, but as an enum it always has a value, so the attribute
        /// never fails for it.
        /// </summary>
        [JsonProperty("direction")]
        [JsonConverter(typeof(SortDirectionEnumConverter))]
        [Required]
        public atendimento.Transmissao.Threads.Folha.Rubricas.Enum.SortDirectionEnum Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        [JsonProperty("ignoreCase")]
        public bool IgnoreCase
        {
            get { return _ignoreCase; }
            set { _ignoreCase = value; }
        }

        [JsonProperty("nullHandling")]
        [JsonConverter(typeof(NullHandlingEnumConverter))]
        public atendimento.Transmissao.Threads.Folha.Rubricas.Enum.NullHandlingEnum NullHandling
        {
            get { return _nullHandling; }
            set { _nullHandling = value; }
        }
    }
}
