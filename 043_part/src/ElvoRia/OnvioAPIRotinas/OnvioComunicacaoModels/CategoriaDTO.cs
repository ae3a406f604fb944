/*
 * Data object for one category as exchanged in JSON: a Guid id, an optional parent id, a
 * ContabilCategoryType and a description, each a field-backed property with no checks.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using Newtonsoft.Json;
using System;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class CategoriaDTO
    {
        /// <summary>
        /// Guid is a value type, so an Id missing from incoming JSON reads as Guid.Empty, never
        /// null.
        /// </summary>
        private Guid id;
        /// <summary>
        /// Nullable, unlike Id, so a missing or null ParentId in the JSON stays null and is written
        /// back as JSON null.
        /// </summary>
        private System.Nullable<System.Guid> parentId;
        /// <summary>
        /// Without a StringEnumConverter in the serializer settings, Newtonsoft writes this enum as
        /// its numeric value.
        /// </summary>
        private ContabilCategoryType categoryType;
        private string description;

        [Newtonsoft.Json.JsonPropertyAttribute("Id")]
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

        [Newtonsoft.Json.JsonPropertyAttribute("ParentId")]
        public System.Nullable<Guid> ParentId
        {
            get
            {
                return this.parentId;
            }
            set
            {
                this.parentId = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("CategoryType")]
        public ContabilCategoryType CategoryType
        {
            get
            {
                return this.categoryType;
            }
            set
            {
                this.categoryType = value;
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
