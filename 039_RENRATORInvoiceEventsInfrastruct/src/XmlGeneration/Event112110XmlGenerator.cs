using System;
using System.Globalization;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Event 112110 — Informação de efetivo pagamento integral para liberar
    /// crédito presumido do adquirente (2026 schema i1.00).
    ///
    /// detEvento structure emitted (e112110_v1.00.xsd):
    /// - @versao="1.00" (attribute on detEvento itself, not a child element)
    /// - descEvento="Informação de efetivo pagamento integral para liberar crédito presumido do adquirente"
    /// - cOrgaoAutor (2 chars, mandatory)
    /// - tpAutor (mandatory)
    /// - verAplic (6-20 chars, mandatory)
    /// - indQuitacao ("1" for total settlement)
    /// </summary>
    public class Event112110XmlGenerator : IEventXmlGenerator
    {
        private const string EventTypeCode = "112110";
        private const string Version = "1.00";
        private const string DescEvento = "Informação de efetivo pagamento integral para liberar crédito presumido do adquirente";
        /// <summary>
        /// The value is fixed at "1" because this event only reports total settlement; there is no
        /// input for partial settlement.
        /// </summary>
        private const string IndQuitacao = "1";

        /// <inheritdoc />
        public bool SupportsEventType(string tpEvento)
        {
            return tpEvento == EventTypeCode;
        }

        /// <inheritdoc />
        public string GenerateDetEvento(EventData eventData)
        {
            // 112110 apropria pagamento integral — Items não são serializados;
            // o detEvento sai apenas com cabeçalho e indQuitacao.
            if (eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            // Only the header fields are validated. Items are never read here, so a null or empty
            // Items list is accepted.
            if (string.IsNullOrEmpty(eventData.COrgaoAutor))
            {
                throw new ArgumentException("COrgaoAutor is required.", nameof(eventData));
            }

            if (string.IsNullOrEmpty(eventData.VerAplic))
            {
                throw new ArgumentException("VerAplic is required.", nameof(eventData));
            }

            var settings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Indent = false,
                Encoding = new UTF8Encoding(false),
                ConformanceLevel = ConformanceLevel.Fragment
            };

            var sb = new StringBuilder();
            using (var writer = XmlWriter.Create(sb, settings))
            {
                writer.WriteStartElement("detEvento");
                writer.WriteAttributeString("versao", Version);

                writer.WriteElementString("descEvento", DescEvento);
                writer.WriteElementString("cOrgaoAutor", eventData.COrgaoAutor);
                // InvariantCulture keeps the number free of culture-specific digits or signs, so
                // it is always written the same way.
                writer.WriteElementString("tpAutor", eventData.TpAutor.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("verAplic", eventData.VerAplic);
                // indQuitacao must follow verAplic in the schema sequence.
                writer.WriteElementString("indQuitacao", IndQuitacao);

                writer.WriteEndElement();
            }

            return sb.ToString();
        }
    }
}
