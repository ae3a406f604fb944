/*
 * Defines the JSON shape of a version issue: who reported it and from which system, what it is
 * tied to, an issue code, and an optional legal representative. Every field is a string, so values
 * keep exactly the text they were given.
 */
using Newtonsoft.Json;

namespace WatchdogMonitorServicoDominioHost
{
    internal sealed class VersionIssueRecord
    {
        [JsonProperty("originSystem")]
        public string OriginSystem { get; set; }

        [JsonProperty("originUserId")]
        public string OriginUserId { get; set; }

        [JsonProperty("originUserName")]
        public string OriginUserName { get; set; }

        [JsonProperty("originUserEmail")]
        public string OriginUserEmail { get; set; }

        [JsonProperty("associationType")]
        public string AssociationType { get; set; }

        [JsonProperty("associationId")]
        public string AssociationId { get; set; }

        [JsonProperty("associationName")]
        public string AssociationName { get; set; }

        [JsonProperty("associationInscricao")]
        public string AssociationInscricao { get; set; }

        [JsonProperty("associationInscricaoKind")]
        public string AssociationInscricaoKind { get; set; }

        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// When this property is null, the "legalRepresentative" key is left out of the JSON
        /// entirely instead of being written as null. Its type is the base class, so a
        /// LegalRepresentativeProtocolRecord can also be assigned here.
        /// </summary>
        [JsonProperty("legalRepresentative", NullValueHandling = NullValueHandling.Ignore)]
        public LegalRepresentativeIssueRecord LegalRepresentative { get; set; }
    }

    /// <summary>
    /// Left unsealed so that LegalRepresentativeProtocolRecord can extend it with a protocol field.
    /// Dates, CPF and phone are plain strings with no format applied here.
    /// </summary>
    internal class LegalRepresentativeIssueRecord
    {
        [JsonProperty("nome")]
        public string Nome { get; set; }

        [JsonProperty("cpf")]
        public string Cpf { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("telefone")]
        public string Telefone { get; set; }

        [JsonProperty("dataNascimento")]
        public string DataNascimento { get; set; }

        [JsonProperty("uf")]
        public string Uf { get; set; }

        [JsonProperty("municipio")]
        public string Municipio { get; set; }
    }
}
