using System;
using System.Globalization;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Event 211130 — Imobilização de Item conforme XSD
    /// e211130_v1.00.xsd (NT 2025.002).
    ///
    /// Quando o item adquirido sai do estoque de comercialização e entra no
    /// imobilizado, dispara este evento para registrar:
    ///   - vIBS + vCBS (IBS/CBS do item imobilizado)
    ///   - qtde + unidade (quantidade imobilizada + unidade de medida)
    ///
    /// Estrutura emitida:
    ///   <detEvento versao="1.00">
    ///     <descEvento>Imobilização de Item</descEvento>
    ///     <cOrgaoAutor>13</cOrgaoAutor>                <!-- CHAR(2) uf -->
    ///     <tpAutor>1</tpAutor>
    ///     <verAplic>NFCOM_RENRATOR_1.0.0</verAplic>
    ///     <gImobilizacao nItem="1">                    <!-- 1..n -->
    ///       <vIBS>0.00</vIBS>                           <!-- 2 decimais -->
    ///       <vCBS>0.00</vCBS>                           <!-- 2 decimais -->
    ///       <gControleEstoque>                          <!-- OBRIGATÓRIO -->
    ///         <qImobilizado>0.0000</qImobilizado>       <!-- 4 decimais -->
    ///         <uImobilizado>UN</uImobilizado>           <!-- 1-6 chars -->
    ///       </gControleEstoque>
    ///     </gImobilizacao>
    ///   </detEvento>
    ///
    /// CRÍTICO: gControleEstoque é sempre emitido de forma OBRIGATÓRIA neste evento,
    /// diferente do 112130 (PERECIMENTO DO FORNECEDOR) onde a mesma tag é opcional.
    /// </summary>
    public class Event211130XmlGenerator : IEventXmlGenerator
    {
        private const string EventTypeCode = "211130";
        private const string Version = "1.00";
        private const string DescEvento = "Imobilização de Item";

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

            // Empty Items are rejected because gImobilizacao is 1..n.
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

                // Validation is per item and happens while writing, so a bad later item aborts the
                // whole fragment.
                foreach (var item in eventData.Items)
                {
                    WriteGImobilizacao(writer, item);
                }

                writer.WriteEndElement();
            }

            return sb.ToString();
        }

        /// <summary>
        /// Writes gImobilizacao group per schema 2026 (e211130_v1.00.xsd).
        /// Unlike 112130/211124, gControleEstoque is MANDATORY here — every
        /// imobilization event MUST record both IBS/CBS values AND quantity/unit
        /// (no optional fallback). Therefore Quantidade is required for every item.
        /// </summary>
        private static void WriteGImobilizacao(XmlWriter writer, EventItem item)
        {
            // Quantidade is required for every item because gControleEstoque is mandatory in this
            // event.
            if (!item.Quantidade.HasValue)
            {
                throw new ArgumentException(
                    "Quantidade is required for event 211130 — gControleEstoque is mandatory (unlike event 112130 where it is conditional on Quantidade != null).",
                    nameof(item));
            }

            // Trim before testing so a space-padded unit is accepted and a blank one is not; "UN
            // " is written as "UN".
            var unidade = (item.Unidade ?? string.Empty).Trim();

            if (string.IsNullOrEmpty(unidade))
            {
                throw new ArgumentException(
                    "Unidade is required (uImobilizado must be 1-6 chars per NT spec, CHAR(6) space-pad must be trimmed before validation).",
                    nameof(item));
            }

            writer.WriteStartElement("gImobilizacao");
            writer.WriteAttributeString("nItem", item.NItem.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString(
                "vIBS",
                item.ValorIBS.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteElementString(
                "vCBS",
                item.ValorCBS.ToString("0.00", CultureInfo.InvariantCulture));

            // This group is always emitted and has only qImobilizado and uImobilizado, in that
            // order.
            writer.WriteStartElement("gControleEstoque");
            writer.WriteElementString(
                "qImobilizado",
                item.Quantidade.Value.ToString("0.0000", CultureInfo.InvariantCulture));
            writer.WriteElementString("uImobilizado", unidade);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }
    }
}
