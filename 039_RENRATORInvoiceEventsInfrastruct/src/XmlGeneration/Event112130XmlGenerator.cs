using System;
using System.Globalization;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Event 112130 — Perecimento/Perda/Roubo/Furto durante o transporte contratado
    /// pelo fornecedor (2026 schema i1.00). NEW evento in NT 2025.002.
    ///
    /// IMPORTANTE: ValorProporcionalIBS/ValorProporcionalCBS dentro de
    /// gControleEstoque — valores proporcionais do estorno de crédito
    /// (NÃO confunda com vIBS/vCBS do nível de item que são valores gerais).
    ///
    /// detEvento structure (e112130_v1.00.xsd):
    /// - @versao="1.00"
    /// - descEvento="Perecimento, perda, roubo ou furto durante o transporte contratado pelo fornecedor"
    /// - cOrgaoAutor (2 chars)
    /// - tpAutor
    /// - verAplic (6-20 chars)
    /// - gPerecimento (1..n, mandatory):
    ///   - @nItem
    ///   - vIBS (0.XX, IBS/CBS value at item level — MANDATORY for every item)
    ///   - vCBS (0.XX)
    ///   - gControleEstoque (opcional; when present, all 4 children are mandatory):
    ///     - qPerecimento (qtd)
    ///     - uPerecimento (1-6 chars)
    ///     - vIBS (IBS PROPORTIONAL of renounced credit — mandatory inside when grupo present)
    ///     - vCBS (CBS PROPORTIONAL of renounced credit — mandatory inside when grupo present)
    /// </summary>
    public class Event112130XmlGenerator : IEventXmlGenerator
    {
        private const string EventTypeCode = "112130";
        private const string Version = "1.00";
        private const string DescEvento = "Perecimento, perda, roubo ou furto durante o transporte contratado pelo fornecedor";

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

            // An empty Items list is rejected because gPerecimento occurs 1..n.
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

                // Each item produces its own gPerecimento in list order.
                foreach (var item in eventData.Items)
                {
                    WriteGPerecimento(writer, item);
                }

                writer.WriteEndElement();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes gPerecimento group per schema 2026 (e112130_v1.00.xsd).
        /// vIBS/vCBS at the gPerecimento level.
        /// gControleEstoque is OPTIONAL but contains 4 mandatory children when present:
        /// qPerecimento, uPerecimento, vIBS (proportional), vCBS (proportional).
        /// </summary>
        private static void WriteGPerecimento(XmlWriter writer, EventItem item)
        {
            writer.WriteStartElement("gPerecimento");
            writer.WriteAttributeString("nItem", item.NItem.ToString(CultureInfo.InvariantCulture));
            // These are the item-level totals; the proportional reversal values go only inside
            // gControleEstoque.
            writer.WriteElementString(
                "vIBS",
                item.ValorIBS.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteElementString(
                "vCBS",
                item.ValorCBS.ToString("0.00", CultureInfo.InvariantCulture));

            // Quantidade alone decides whether the optional group is emitted. Unidade and the
            // proportional values are ignored when Quantidade is null.
            if (item.Quantidade.HasValue)
            {
                WriteGControleEstoque(writer, item);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes gControleEstoque with all 4 mandatory children when grupo is present.
        /// qPerecimento/uPerecimento describe the loss; vIBS/vCBS are the PROPORTIONAL
        /// credit reversal — both required by the XSD when gControleEstoque appears.
        /// </summary>
        private static void WriteGControleEstoque(XmlWriter writer, EventItem item)
        {
            // Once the group is present, all four children are required, so each missing one is
            // checked before any of the group is written.
            var unidade = (item.Unidade ?? string.Empty).Trim();

            if (string.IsNullOrEmpty(unidade))
            {
                throw new ArgumentException(
                    "Unidade is required when Quantidade is present (uPerecimento must be 1-6 chars per NT spec).",
                    nameof(item));
            }

            // Both proportional values must be set together; either one missing rejects the item.
            if (!item.ValorProporcionalIBS.HasValue || !item.ValorProporcionalCBS.HasValue)
            {
                throw new ArgumentException(
                    "ValorProporcionalIBS/ValorProporcionalCBS are required when Quantidade is present (estorno de crédito vIBS/vCBS is mandatory inside gControleEstoque per e112130_v1.00.xsd).",
                    nameof(item));
            }

            writer.WriteStartElement("gControleEstoque");
            writer.WriteElementString(
                "qPerecimento",
                item.Quantidade.Value.ToString("0.0000", CultureInfo.InvariantCulture));
            writer.WriteElementString("uPerecimento", unidade);
            // This vIBS holds ValorProporcionalIBS, not ValorIBS. The two vIBS elements sit at
            // different nesting levels and mean different things.
            writer.WriteElementString(
                "vIBS",
                item.ValorProporcionalIBS.Value.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteElementString(
                "vCBS",
                item.ValorProporcionalCBS.Value.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }
}
