using System;
using System.Globalization;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Event 112140 — Fornecimento não realizado com pagamento antecipado (2026 schema i1.00).
    ///
    /// Fornecedor recebeu pagamento antecipado por itens não fornecidos;
    /// o evento informa os valores IBS/CBS desses itens.
    ///
    /// detEvento structure (e112140_v1.00.xsd):
    /// - @versao="1.00" (attribute on detEvento itself)
    /// - descEvento="Fornecimento não realizado com pagamento antecipado"
    /// - cOrgaoAutor (2 chars)
    /// - tpAutor
    /// - verAplic (6-20 chars)
    /// - gItemNaoFornecido (1..n, mandatory):
    ///   - @nItem
    ///   - vIBS (0.XX, IBS/CBS value)
    ///   - vCBS (0.XX)
    ///   - gControleEstoque (opcional, 2 children only):
    ///     - qNaoFornecida (qtd NÃO entregue)
    ///     - uNaoFornecida (unidade)
    /// </summary>
    public class Event112140XmlGenerator : IEventXmlGenerator
    {
        private const string EventTypeCode = "112140";
        private const string Version = "1.00";
        private const string DescEvento = "Fornecimento não realizado com pagamento antecipado";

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

            // Empty Items are rejected because gItemNaoFornecido is 1..n.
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

                // One gItemNaoFornecido is written per item, in list order.
                foreach (var item in eventData.Items)
                {
                    WriteGItemNaoFornecido(writer, item);
                }

                writer.WriteEndElement();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes gItemNaoFornecido group per schema 2026 (e112140_v1.00.xsd).
        /// vIBS/vCBS at the gItemNaoFornecido level.
        /// gControleEstoque is OPTIONAL (when present, only qNaoFornecida+uNaoFornecida).
        /// </summary>
        private static void WriteGItemNaoFornecido(XmlWriter writer, EventItem item)
        {
            writer.WriteStartElement("gItemNaoFornecido");
            writer.WriteAttributeString("nItem", item.NItem.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString(
                "vIBS",
                item.ValorIBS.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteElementString(
                "vCBS",
                item.ValorCBS.ToString("0.00", CultureInfo.InvariantCulture));

            // Here the group is written only when Quantidade has a value; without it the item
            // carries vIBS and vCBS only.
            if (item.Quantidade.HasValue)
            {
                WriteGControleEstoque(writer, item);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes gControleEstoque with the 2-child schema for non-fornecido items
        /// (qNaoFornecida + uNaoFornecida).
        /// </summary>
        private static void WriteGControleEstoque(XmlWriter writer, EventItem item)
        {
            // Unidade is checked only once Quantidade is present. Blank or space-only values are
            // rejected after trimming.
            var unidade = (item.Unidade ?? string.Empty).Trim();

            if (string.IsNullOrEmpty(unidade))
            {
                throw new ArgumentException(
                    "Unidade is required when Quantidade is present (uNaoFornecida must be 1-6 chars per NT spec).",
                    nameof(item));
            }

            // Unlike 112130, this group has exactly two children and no proportional values, even
            // if they are set on the item.
            writer.WriteStartElement("gControleEstoque");
            writer.WriteElementString(
                "qNaoFornecida",
                item.Quantidade.Value.ToString("0.0000", CultureInfo.InvariantCulture));
            writer.WriteElementString("uNaoFornecida", unidade);
            writer.WriteEndElement();
        }
    }
}
