using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Event 110001 — Cancelamento de Evento (2026 schema i1.00).
    ///
    /// Usado pelo issuer para cancelar evento previamente aceito na SEFAZ.
    ///
    /// detEvento structure (e110001_v1.00.xsd):
    /// - @versao="1.00" (attribute on the detEvento element itself,
    ///   not a child element)
    /// - descEvento="Cancelamento de Evento" (literal NT-mandated)
    /// - cOrgaoAutor (2 chars, mandatory — UF code)
    /// - verAplic (6-20 chars, mandatory)
    /// - tpEventoAut (mandatory, 6-char code of cancellable event)
    /// - nProtEvento (mandatory, protocol of evento to cancel)
    /// </summary>
    public class Event110001XmlGenerator : IEventXmlGenerator
    {
        /// <summary>
        /// SupportsEventType matches this code exactly and is case-sensitive, so no padding or
        /// trimming is applied.
        /// </summary>
        private const string EventTypeCode = "110001";
        private const string Version = "1.00";
        private const string DescEvento = "Cancelamento de Evento";

        // tpEventoAut values from the enumeração in e110001_v1.00.xsd.
        // Any other code MUST be rejected.
        private static readonly HashSet<string> TpEventosCancelaveis = new HashSet<string>
        {
            "112110",
            "112120",
            "112130",
            "112140",
            "112150",
            "211110",
            "211120",
            "211124",
            "211128",
            "211130",
            "211140",
            "211150",
            "212110",
            "212120",
            "412120",
            "412130"
        };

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

            if (string.IsNullOrEmpty(eventData.COrgaoAutor))
            {
                throw new ArgumentException("COrgaoAutor is required.", nameof(eventData));
            }

            if (string.IsNullOrEmpty(eventData.VerAplic))
            {
                throw new ArgumentException("VerAplic is required.", nameof(eventData));
            }

            // HashSet lookups are ordinal and exact. A null TpEventoAut also fails here, because
            // Contains(null) is false when no null entry exists, so no separate null check is
            // needed.
            if (!TpEventosCancelaveis.Contains(eventData.TpEventoAut))
            {
                throw new ArgumentException(
                    $"TpEventoAut '{eventData.TpEventoAut}' is not in the tpEventoAut enumeration of e110001_v1.00.xsd.",
                    nameof(eventData));
            }

            // Only null and empty are rejected; a whitespace-only protocol passes and is written
            // as given.
            if (string.IsNullOrEmpty(eventData.NProtEvento))
            {
                throw new ArgumentException(
                    "NProtEvento is required (protocolo do evento cancelado).",
                    nameof(eventData));
            }

            // With ConformanceLevel.Fragment and no declaration, the output can be embedded inside
            // the enclosing evento. Indent is false so no whitespace is added that would later be
            // signed.
            var settings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Indent = false,
                Encoding = new UTF8Encoding(false),
                ConformanceLevel = ConformanceLevel.Fragment
            };

            var sb = new StringBuilder();
            // The writer must be disposed before sb.ToString() so the closing tags are flushed
            // into the builder.
            using (var writer = XmlWriter.Create(sb, settings))
            {
                // The elements here are written without a namespace, so the caller that embeds
                // this fragment decides the namespace that the signer requires.
                writer.WriteStartElement("detEvento");
                writer.WriteAttributeString("versao", Version);

                // The child order follows the schema sequence; reordering these calls yields XML
                // the schema rejects.
                writer.WriteElementString("descEvento", DescEvento);
                writer.WriteElementString("cOrgaoAutor", eventData.COrgaoAutor);
                writer.WriteElementString("verAplic", eventData.VerAplic);
                writer.WriteElementString("tpEventoAut", eventData.TpEventoAut);
                writer.WriteElementString("nProtEvento", eventData.NProtEvento);

                writer.WriteEndElement();
            }

            return sb.ToString();
        }
    }
}
