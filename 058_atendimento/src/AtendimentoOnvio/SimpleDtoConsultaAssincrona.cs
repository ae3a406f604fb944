/*
 * Holds a batch result status and the errors reported per item, each a description and item id.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using atendimento.Enums;

namespace atendimento.AtendimentoOnvio
{
    [XmlRoot]
    public class SimpleDtoConsultaAssincrona
    {
        [XmlElement]
        public Enums.CostItemBatchResultStatus status { get; set; }

        /// <summary>
        /// With XmlElement on a list, each error becomes its own errors element, with no wrapper.
        /// </summary>
        [XmlElement]
        public List<Error> errors { get; set; }

        public class Error
        {
          public string description { get; set; }
          public string itemId { get; set; }
        }

    }
}
