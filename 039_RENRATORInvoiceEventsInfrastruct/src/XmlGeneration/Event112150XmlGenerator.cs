using System;
using System.Globalization;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Event 112150 — Atualização da Data de Previsão de Entrega (2026 schema i1.00).
    ///
    /// Atualiza a data prevista de entrega. NÃO afeta valores; os itens de
    /// EventData não são serializados neste evento.
    ///
    /// detEvento structure (e112150_v1.00.xsd):
    /// - @versao="1.00" (attribute on detEvento itself)
    /// - descEvento="Atualização da Data de Previsão de Entrega"
    /// - cOrgaoAutor (2 chars)
    /// - tpAutor
    /// - verAplic (6-20 chars)
    /// - dPrevEntrega (YYYY-MM-DD, mandatory — nova data de previsão)
    /// Note: this event has NO gIbsCbs — updates dPrevEntrega only.
    /// </summary>
    public class Event112150XmlGenerator : IEventXmlGenerator
    {
        private const string EventTypeCode = "112150";
        private const string Version = "1.00";
        private const string DescEvento = "Atualização da Data de Previsão de Entrega";

        /// <inheritdoc />
        public bool SupportsEventType(string tpEvento)
        {
            return tpEvento == EventTypeCode;
        }

        /// <inheritdoc />
        public string GenerateDetEvento(EventData eventData)
        {
            if (eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            // Items is not validated or read, because the event carries only the new date.
            if (string.IsNullOrEmpty(eventData.COrgaoAutor))
            {
                throw new ArgumentException("COrgaoAutor is required.", nameof(eventData));
            }

            if (string.IsNullOrEmpty(eventData.VerAplic))
            {
                throw new ArgumentException("VerAplic is required.", nameof(eventData));
            }

            // The date is mandatory, so a null value is rejected here rather than written as an
            // empty element.
            if (!eventData.DPrevEntrega.HasValue)
            {
                throw new ArgumentException("DPrevEntrega is required.", nameof(eventData));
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
                writer.WriteElementString("tpAutor", eventData.TpAutor.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("verAplic", eventData.VerAplic);

                // Only the date part is written, for example 2024-03-05 from a DateTime carrying
                // any time. The format is fixed, so it does not depend on culture.
                writer.WriteElementString(
                    "dPrevEntrega",
                    eventData.DPrevEntrega.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

                // No gIbsCbs in this event — only dPrevEntrega update.
                // Items array still accepted on EventData but not serialized here.

                writer.WriteEndElement();
            }

            return sb.ToString();
        }
    }
}
