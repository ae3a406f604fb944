/*
 * JSON data object for one notification: a Guid id, a date, a category given as text, a
 * ContabilNotificationType, a description, and integer office and company codes. Every member is a
 * field-backed property with no checks, so any value the JSON carries is kept as is.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using Newtonsoft.Json;
using System;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class NotificacaoDTO
    {
        private Guid id;
        /// <summary>
        /// DateTime.MinValue when the JSON omits the date.
        /// </summary>
        private DateTime date;
        /// <summary>
        /// Holds text rather than the Guid id used by CategoriaNotificacaoDTO.
        /// </summary>
        private string category;
        /// <summary>
        /// A numeric value in the JSON with no matching enum member still deserializes, because C#
        /// enums accept undefined values.
        /// </summary>
        private ContabilNotificationType notificationType;
        private string description;
        /// <summary>
        /// Both codes default to zero when absent, so zero cannot be told apart from a missing
        /// code.
        /// </summary>
        private int officeCode;
        private int companyCode;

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
        [JsonProperty("Date")]
        public DateTime Date
        {
            get
            {
                return this.date;
            }
            set
            {
                this.date = value;
            }
        }
        [JsonProperty("Category")]
        public string Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
            }
        }
        [JsonProperty("NotificationType")]
        public ContabilNotificationType NotificationType
        {
            get
            {
                return this.notificationType;
            }
            set
            {
                this.notificationType = value;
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
        [JsonProperty("OfficeCode")]
        public int OfficeCode
        {
            get
            {
                return this.officeCode;
            }
            set
            {
                this.officeCode = value;
            }
        }
        [JsonProperty("CompanyCode")]
        public int CompanyCode
        {
            get
            {
                return this.companyCode;
            }
            set
            {
                this.companyCode = value;
            }
        }
    }
}
