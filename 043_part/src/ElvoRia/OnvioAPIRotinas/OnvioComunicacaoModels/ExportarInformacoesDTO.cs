/*
 * Defines three JSON data objects for exported information. InformacaoExportadaDTO is one item
 * with an id, a parent id, a ContabilIntegrationInformationType, a date and an XmlDocument body.
 * ExportarInformacoesDTO and ExportarInformacoesVersaoDTO each wrap a list of those items with an
 * information date, and the second also carries a release date and an integer release version.
 * Neither wrapper creates its list, so Data stays null until it is assigned or deserialized.
 */
using atendimento.Solbenor.Comunicacao.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Xml;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class InformacaoExportadaDTO
    {
        private Guid id;
        /// <summary>
        /// Not nullable, unlike CategoriaDTO.ParentId, so an item without a parent reads as
        /// Guid.Empty.
        /// </summary>
        private Guid parentId;
        private ContabilIntegrationInformationType informationType;
        /// <summary>
        /// DateTime is a value type, so an omitted date reads as DateTime.MinValue, and time-zone
        /// handling follows the serializer's DateTimeZoneHandling setting.
        /// </summary>
        private DateTime informationDate;
        /// <summary>
        /// By default Newtonsoft converts an XmlDocument to and from a JSON object that mirrors its
        /// XML nodes, not a single XML string; it is null when the item has no body.
        /// </summary>
        private XmlDocument information;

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
        public Guid ParentId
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

        [Newtonsoft.Json.JsonPropertyAttribute("InformationType")]
        public ContabilIntegrationInformationType InformationType
        {
            get
            {
                return this.informationType;
            }
            set
            {
                this.informationType = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("InformationDate")]
        public DateTime InformationDate
        {
            get
            {
                return this.informationDate;
            }
            set
            {
                this.informationDate = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Information")]
        public XmlDocument Information
        {
            get
            {
                return this.information;
            }
            set
            {
                this.information = value;
            }
        }
    }

    public class ExportarInformacoesDTO
    {
        private DateTime informationDate;
        /// <summary>
        /// Null until assigned; each JSON array element becomes one InformacaoExportadaDTO.
        /// </summary>
        private IList<InformacaoExportadaDTO> data;

        [Newtonsoft.Json.JsonPropertyAttribute("InformationDate")]
        public DateTime InformationDate
        {
            get
            {
                return this.informationDate;
            }
            set
            {
                this.informationDate = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Data")]
        public IList<InformacaoExportadaDTO> Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }
    }

    /// <summary>
    /// Has the same fields as ExportarInformacoesDTO plus release fields, but the two classes are
    /// unrelated by inheritance, so code typed for one does not accept the other.
    /// </summary>
    public class ExportarInformacoesVersaoDTO
    {
        private DateTime informationDate;

        private DateTime releaseDate;

        /// <summary>
        /// Plain int with no range check; zero when the JSON omits it.
        /// </summary>
        private int releaseVersion;

        /// <summary>
        /// Null until assigned or deserialized, as in ExportarInformacoesDTO.
        /// </summary>
        private IList<InformacaoExportadaDTO> data;

        [Newtonsoft.Json.JsonPropertyAttribute("InformationDate")]
        public DateTime InformationDate
        {
            get
            {
                return this.informationDate;
            }
            set
            {
                this.informationDate = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("ReleaseDate")]
        public DateTime ReleaseDate
        {
            get
            {
                return this.releaseDate;
            }
            set
            {
                this.releaseDate = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("ReleaseVersion")]
        public int ReleaseVersion
        {
            get
            {
                return this.releaseVersion;
            }
            set
            {
                this.releaseVersion = value;
            }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Data")]
        public IList<InformacaoExportadaDTO> Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }
    }

}
