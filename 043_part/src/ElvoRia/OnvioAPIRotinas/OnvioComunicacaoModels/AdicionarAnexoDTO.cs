/*
 * Plain data object that Newtonsoft serializes under the names in its JsonProperty attributes: a
 * document id, a document container id and an optional availability moment.
 */
using Newtonsoft.Json;
using System;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class AdicionarAnexoDTO
    {
        /// <summary>
        /// Null when no availability moment is set, and written as JSON null unless the serializer
        /// settings leave nulls out.
        /// </summary>
        private System.Nullable<System.DateTime> availableAt;
        private string documentContainerId;
        private string documentId;

        [JsonProperty("AvailableAt")]
        public System.Nullable<System.DateTime> AvailableAt
        {
            get
            {
                return availableAt;
            }
            set
            {
                this.availableAt = value;
            }
        }

        /// <summary>
        /// Virtual, as is DocumentId, so a subclass may override these two, while AvailableAt
        /// cannot be overridden.
        /// </summary>
        [JsonProperty("DocumentContainerId")]
        public virtual string DocumentContainerId
        {
            get
            {
                return documentContainerId;
            }
            set
            {
                this.documentContainerId = value;
            }
        }

        [JsonProperty("DocumentId")]
        public virtual string DocumentId
        {
            get
            {
                return documentId;
            }
            set
            {
                this.documentId = value;
            }
        }
    }
}
