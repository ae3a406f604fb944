/*
 * Builds the detEvento XML fragment for event 112120. It checks the header fields and the item
 * list, then writes the header elements and one gConsumo group per item, which always holds a
 * mandatory gControleEstoque. The fragment is returned as a string, with no XML declaration and no
 * indentation, for the caller to embed.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Event 112120 — Importação em ALC/ZFM não convertida em isenção (2026 schema i1.00).
    ///
    /// Indica os valores IBS/CBS a serem recompostos por item.
    ///
    /// detEvento structure (e112120_v1.00.xsd):
    /// - @versao="1.00" (attribute on detEvento itself)
    /// - descEvento="Importação em ALC/ZFM não convertida em isenção"
    /// - cOrgaoAutor (2 chars)
    /// - tpAutor
    /// - verAplic (6-20 chars)
    /// - gConsumo (1..n, mandatory):
    ///   - @nItem (positive integer attribute)
    ///   - vIBS (0.XX, 2 decimals)
    ///   - vCBS (0.XX, 2 decimals)
    ///   - gControleEstoque (mandatory):
    ///     - qtde (4 decimals)
    ///     - unidade (1-6 chars)
    /// </summary>
    public class Event112120XmlGenerator : IEventXmlGenerator
    {
        private const string EventTypeCode = "112120";
        private const string Version = "1.00";
        private const string DescEvento = "Importação em ALC/ZFM não convertida em isenção";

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

            // Checked before the header fields, so an empty or null item list is reported even
            // when COrgaoAutor or VerAplic are also missing.
            if (eventData.Items == null || eventData.Items.Count == 0)
            {
                throw new ArgumentException(
                    "Items must contain at least one element.",
                    nameof(eventData));
            }

            if (string.IsNullOrEmpty(eventData.COrgaoAutor))
            {
                throw new ArgumentException("COrgaoAutor is required.", nameof(eventData));
            }

            if (string.IsNullOrEmpty(eventData.VerAplic))
            {
                throw new ArgumentException("VerAplic is required.", nameof(eventData));
            }

            // Fragment conformance without a declaration lets the detEvento element be written as
            // a bare piece that can be placed inside a larger event document.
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
                // TpAutor is formatted with the invariant culture, so the digits never pick up
                // locale-specific formatting.
                writer.WriteElementString("tpAutor", eventData.TpAutor.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("verAplic", eventData.VerAplic);

                // Items are written in list order. If any item fails validation in WriteGConsumo,
                // the exception escapes the using block and the partly built string is never
                // returned.
                foreach (var item in eventData.Items)
                {
                    WriteGConsumo(writer, item);
                }

                writer.WriteEndElement();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes gConsumo group per schema 2026 (e112120_v1.00.xsd).
        /// vIBS/vCBS at the gConsumo level; gControleEstoque is MANDATORY,
        /// so Quantidade and Unidade are required for every item.
        /// </summary>
        private static void WriteGConsumo(XmlWriter writer, EventItem item)
        {
            // Both required values are checked before any gConsumo element is opened, so no
            // element is started for an item that is rejected.
            if (!item.Quantidade.HasValue)
            {
                throw new ArgumentException(
                    "Quantidade is required for event 112120 — gControleEstoque is mandatory.",
                    nameof(item));
            }

            // A null unit becomes empty and is then rejected. Padding is trimmed, so "UN    " is
            // written as "UN", and a unit made only of spaces throws.
            var unidade = (item.Unidade ?? string.Empty).Trim();

            if (string.IsNullOrEmpty(unidade))
            {
                throw new ArgumentException(
                    "Unidade is required (unidade must be 1-6 chars per NT spec, CHAR(6) space-pad must be trimmed before validation).",
                    nameof(item));
            }

            writer.WriteStartElement("gConsumo");
            writer.WriteAttributeString("nItem", item.NItem.ToString(CultureInfo.InvariantCulture));
            // The fixed "0.00" pattern with the invariant culture always gives two decimals and a
            // dot separator, so 12.3 is written as "12.30".
            writer.WriteElementString(
                "vIBS",
                item.ValorIBS.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteElementString(
                "vCBS",
                item.ValorCBS.ToString("0.00", CultureInfo.InvariantCulture));

            writer.WriteStartElement("gControleEstoque");
            // Quantities use four decimals, so 3 is written as "3.0000".
            writer.WriteElementString(
                "qtde",
                item.Quantidade.Value.ToString("0.0000", CultureInfo.InvariantCulture));
            writer.WriteElementString("unidade", unidade);
            // Closes gControleEstoque first, and the next call closes gConsumo, keeping the
            // nesting required by the schema.
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
