using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlGeneration
{
    /// <summary>
    /// Orquestrador de geracao do bloco <c>evento</c> 4.0 (sem assinatura nem envelope).
    /// Delega a construcao de <c>detEvento</c> ao <see cref="IEventXmlGenerator"/> compativel
    /// com o <c>tpEvento</c> e monta o XML final com o namespace SEFAZ / versao 1.00.
    /// </summary>
    public class EventXmlBuilder
    {
        private const string NsNfe = "http://www.portalfiscal.inf.br/nfe";
        private readonly IList<IEventXmlGenerator> _generators;

        /// <summary>
        /// Inicializa o builder com a lista de geradores disponiveis.
        /// </summary>
        public EventXmlBuilder(IEnumerable<IEventXmlGenerator> generators)
        {
            if (generators == null)
            {
                throw new ArgumentNullException(nameof(generators));
            }

            _generators = generators.ToList();
        }

        /// <summary>
        /// Gera o XML do bloco <c>evento</c> pronto para assinatura, sem declaracao XML,
        /// sem BOM e sem indentacao.
        /// </summary>
        /// <param name="eventData">Dados do evento (tpEvento, CNPJ, itens).</param>
        /// <param name="tpAmb">Ambiente: 1 = producao, 2 = homologacao.</param>
        /// <param name="cOrgao">Codigo IBGE da UF da NF-e (2 digitos).</param>
        /// <param name="dhEvento">Data/hora do evento (ex: <c>2026-06-30T12:00:00-03:00</c>).</param>
        /// <param name="verEvento">Versao do leiaute de evento (ex: <c>1.00</c>).</param>
        /// <param name="idEvento">Atributo <c>Id</c> do <c>infEvento</c> (ex: <c>ID211124{chNFe}01{nSeqEvento}</c>).</param>
        public string BuildEvento(EventData eventData, int tpAmb, string cOrgao, string dhEvento, string verEvento, string idEvento)
        {
            if (eventData == null)
            {
                throw new ArgumentNullException(nameof(eventData));
            }

            if (string.IsNullOrEmpty(cOrgao))
            {
                throw new ArgumentException("cOrgao must not be null or empty.", nameof(cOrgao));
            }

            if (string.IsNullOrEmpty(idEvento))
            {
                throw new ArgumentException("idEvento must not be null or empty.", nameof(idEvento));
            }

            IEventXmlGenerator generator = null;
            // The first generator that accepts the tpEvento wins, so registration order decides
            // the choice when two generators claim the same type.
            foreach (var candidate in _generators)
            {
                if (candidate.SupportsEventType(eventData.TpEvento))
                {
                    generator = candidate;
                    break;
                }
            }

            if (generator == null)
            {
                throw new InvalidOperationException(
                    $"No IEventXmlGenerator registered for tpEvento '{eventData.TpEvento}'.");
            }

            var detEventoXml = generator.GenerateDetEvento(eventData);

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
                writer.WriteStartElement("evento", NsNfe);
                writer.WriteAttributeString("versao", "1.00");

                writer.WriteStartElement("infEvento", NsNfe);
                writer.WriteAttributeString("Id", idEvento);

                writer.WriteElementString("cOrgao", NsNfe, cOrgao);
                writer.WriteElementString("tpAmb", NsNfe, tpAmb.ToString(CultureInfo.InvariantCulture));

                // CNPJ is written only for 14 characters and CPF only for 11; any other length
                // writes neither element and produces no error here.
                if (eventData.CnpjCpf != null && eventData.CnpjCpf.Length == 14)
                {
                    writer.WriteElementString("CNPJ", NsNfe, eventData.CnpjCpf);
                }
                else if (eventData.CnpjCpf != null && eventData.CnpjCpf.Length == 11)
                {
                    writer.WriteElementString("CPF", NsNfe, eventData.CnpjCpf);
                }

                writer.WriteElementString("chNFe", NsNfe, eventData.ChNFe);
                writer.WriteElementString("dhEvento", NsNfe, dhEvento);
                writer.WriteElementString("tpEvento", NsNfe, eventData.TpEvento);
                // nSeqEvento holds the sequence chosen by the assembler, which is the origin's
                // sequence for a cancellation.
                writer.WriteElementString("nSeqEvento", NsNfe, eventData.NSeqEvento.ToString(CultureInfo.InvariantCulture));
                writer.WriteElementString("verEvento", NsNfe, verEvento);

                // detEvento is written raw and takes no namespace from this writer; the generated
                // element carries no xmlns, so it inherits the default NFe namespace from evento.
                writer.WriteRaw(detEventoXml);

                writer.WriteEndElement(); // infEvento
                writer.WriteEndElement(); // evento
            }

            var result = sb.ToString();
            // The parse result is thrown away; this call only makes malformed output fail here,
            // before it is signed or sent.
            XDocument.Parse(result);
            return result;
        }
    }
}
