/*
 * Builds the detEvento XML fragment for event 211124. It checks the header fields and the item
 * list, then writes one gPerecimento group per item. Each group carries the item's vIBS and vCBS,
 * and a gControleEstoque group is added only when the item has a quantity. The output is an
 * undeclared, unindented fragment returned as a string.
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
    /// Event 211124 — Perecimento/Perda/Roubo/Furto durante o transporte contratado
    /// pelo adquirente. NEW evento in NT 2025.002.
    ///
    /// Cenário oposto ao 112130 (aqui o adquirente sofreu, lá foi o fornecedor).
    ///
    /// detEvento structure (e211124_v1.00.xsd):
    /// - @versao="1.00"
    /// - descEvento="Perecimento, perda, roubo ou furto durante o transporte contratado pelo adquirente"
    /// - cOrgaoAutor, tpAutor, verAplic
    /// - gPerecimento (1..n, mandatory): @nItem, vIBS, vCBS, gControleEstoque (opcional)
    /// </summary>
    public class Event211124XmlGenerator : IEventXmlGenerator
    {
        private const string EventTypeCode = "211124";
        private const string Version = "1.00";
        private const string DescEvento = "Perecimento, perda, roubo ou furto durante o transporte contratado pelo adquirente";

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

            // Item presence is checked first, so a null or empty list throws before the header
            // fields are checked.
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

            // These writer settings produce a single bare detEvento element with no declaration,
            // so it can be embedded by the caller.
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

                // Each item becomes one gPerecimento in list order. A validation failure in
                // WriteGControleEstoque aborts the whole fragment.
                foreach (var item in eventData.Items)
                {
                    WriteGPerecimento(writer, item);
                }

                writer.WriteEndElement();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes gPerecimento group per schema 2026 (e211124_v1.00.xsd).
        /// vIBS/vCBS at the gPerecimento level.
        /// gControleEstoque is OPTIONAL, written only when Quantidade is informed.
        /// </summary>
        private static void WriteGPerecimento(XmlWriter writer, EventItem item)
        {
            writer.WriteStartElement("gPerecimento");
            writer.WriteAttributeString("nItem", item.NItem.ToString(CultureInfo.InvariantCulture));
            // Item-level values use two invariant decimals, so 5 is written as "5.00".
            writer.WriteElementString(
                "vIBS",
                item.ValorIBS.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteElementString(
                "vCBS",
                item.ValorCBS.ToString("0.00", CultureInfo.InvariantCulture));

            // When Quantidade is null, the stock group is left out and Unidade is never read or
            // checked for that item.
            if (item.Quantidade.HasValue)
            {
                WriteGControleEstoque(writer, item);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes gControleEstoque with qPerecimento/uPerecimento describing the loss.
        /// </summary>
        private static void WriteGControleEstoque(XmlWriter writer, EventItem item)
        {
            // Null and all-space units both end up empty and are rejected. Surrounding padding
            // such as "KG  " is trimmed to "KG".
            var unidade = (item.Unidade ?? string.Empty).Trim();

            if (string.IsNullOrEmpty(unidade))
            {
                throw new ArgumentException(
                    "Unidade is required when Quantidade is present (uPerecimento must be 1-6 chars per NT spec).",
                    nameof(item));
            }

            // The unit check runs before the group is opened, so a rejected item does not leave an
            // open gControleEstoque element behind.
            writer.WriteStartElement("gControleEstoque");
            // Quantities use four invariant decimals, so 2.5 is written as "2.5000".
            writer.WriteElementString(
                "qPerecimento",
                item.Quantidade.Value.ToString("0.0000", CultureInfo.InvariantCulture));
            writer.WriteElementString("uPerecimento", unidade);
            // Closes gControleEstoque only. The caller closes gPerecimento after this returns.
            writer.WriteEndElement();
        }
    }
}
