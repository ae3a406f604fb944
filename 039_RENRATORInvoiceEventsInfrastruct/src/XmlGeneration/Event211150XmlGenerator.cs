using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Gerador de detEvento para o evento 211150 (Solicitação de Apropriação de Crédito para
    /// bens e serviços que dependem de atividade do adquirente).
    /// Estrutura do detEvento: versao (atributo) -> descEvento -> cOrgaoAutor -> tpAutor -> verAplic
    ///                        -> gCredito+ (nItem (atributo), vCredIBS, vCredCBS).
    /// Sem BOM (UTF-8) e sem indentacao.
    /// </summary>
    public class Event211150XmlGenerator : IEventXmlGenerator
    {
        private const string EventTypeCode = "211150";
        private const string Version = "1.00";
        private const string DescEvento = "Solicitação de Apropriação de Crédito para bens e serviços que dependem de atividade do adquirente";

        /// <summary>
        /// Informa se este gerador suporta o tpEvento informado.
        /// </summary>
        public bool SupportsEventType(string tpEvento)
        {
            return tpEvento == EventTypeCode;
        }

        /// <summary>
        /// Gera o XML do detEvento para o evento 211150 com base nos dados do evento.
        /// </summary>
        public string GenerateDetEvento(EventData eventData)
        {
            if (eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            // At least one gCredito is required, so an empty or null item list is rejected before
            // any XML is written.
            if (eventData.Items == null || eventData.Items.Count == 0)
            {
                throw new ArgumentException("Items must contain at least one element.", nameof(eventData));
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
            // The writer runs in fragment mode without an XML declaration, so the returned string
            // can be placed raw inside infEvento by the caller.
            using (var writer = XmlWriter.Create(sb, settings))
            {
                writer.WriteStartElement("detEvento");
                writer.WriteAttributeString("versao", Version);
                writer.WriteElementString("descEvento", DescEvento);
                writer.WriteElementString("cOrgaoAutor", eventData.COrgaoAutor);
                // Invariant culture keeps tpAutor as plain ASCII digits.
                writer.WriteElementString("tpAutor", eventData.TpAutor.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("verAplic", eventData.VerAplic);

                // Items are written in list order, so gCredito order and nItem values follow the
                // caller's order exactly, with no sorting or deduplication.
                foreach (var item in eventData.Items)
                {
                    WriteGCredito(writer, item);
                }

                writer.WriteEndElement();
            }

            return sb.ToString();
        }

        private static void WriteGCredito(XmlWriter writer, EventItem item)
        {
            writer.WriteStartElement("gCredito");
            writer.WriteAttributeString("nItem", item.NItem.ToString(CultureInfo.InvariantCulture));
            // Fixed two-decimal format with invariant culture, so a value such as 1234.5 is
            // written as "1234.50" with a dot separator whatever the thread culture is; longer
            // fractions are rounded to two places.
            writer.WriteElementString("vCredIBS", item.ValorIBS.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteElementString("vCredCBS", item.ValorCBS.ToString("0.00", CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }
    }
}
