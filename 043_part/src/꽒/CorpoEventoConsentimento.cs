using System;
using Newtonsoft.Json;

namespace 꽒
{
   /// <summary>
   /// Corpo do consentimento.
   /// </summary>
    public class CorpoEventoConsentimento
    {
        /// <summary>
        /// Repositório
        /// </summary>
        private string dominio;

        /// <summary>
        /// Repositório
        /// </summary>
        private string tipoEvento;

        /// <summary>
        /// Repositório
        /// </summary>
        private string disparadoPor;

        /// <summary>
        /// Repositório
        /// </summary>
        private Guid idConsentimento;

        /// <summary>
        /// Repositório
        /// </summary>
        private string versaoEsquema;

        /// <summary>
        /// Repositório
        /// </summary>
        private Guid idParte;

        /// <summary>
        /// Domínio do evento.
        /// </summary>
        [JsonProperty("domain")]
        public string Dominio
        {
            // These property names are snake_case, unlike the camelCase used by the other bodies.
            get
            {
                return this.dominio;
            }
            set
            {
                this.dominio = value;
            }
        }

        /// <summary>
        /// Tipo do evento.
        /// </summary>
        [JsonProperty("event_type")]
        public string TipoEvento
        {
            get
            {
                return this.tipoEvento;
            }
            set
            {
                this.tipoEvento = value;
            }
        }

        /// <summary>
        /// Origem do disparo do evento.
        /// </summary>
        [JsonProperty("triggered_by")]
        public string DisparadoPor
        {
            get
            {
                return this.disparadoPor;
            }
            set
            {
                this.disparadoPor = value;
            }
        }

        /// <summary>
        /// Identificador do consentimento.
        /// </summary>
        [JsonProperty("consent_id")]
        public Guid IdConsentimento
        {
            // Guid.Empty when "consent_id" is missing. A JSON null or a non-GUID string fails
            // deserialization.
            get
            {
                return this.idConsentimento;
            }
            set
            {
                this.idConsentimento = value;
            }
        }

        /// <summary>
        /// Versão do esquema.
        /// </summary>
        [JsonProperty("schema_version")]
        public string VersaoEsquema
        {
            // Kept as free text, so any version value passes through unchanged.
            get
            {
                return this.versaoEsquema;
            }
            set
            {
                this.versaoEsquema = value;
            }
        }

        /// <summary>
        /// Identificador da parte.
        /// </summary>
        [JsonProperty("party_id")]
        public Guid IdParte
        {
            // Guid.Empty when "party_id" is missing. A JSON null or a non-GUID string fails
            // deserialization.
            get
            {
                return this.idParte;
            }
            set
            {
                this.idParte = value;
            }
        }
    }
}
