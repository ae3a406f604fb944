/*
 * Turns a retEnvEvento response document into a ParsedEventResponse. It builds one ReturnMessage
 * per retEvento child and takes a summary code, reason and protocol number from the first
 * retEvento. When the response has no retEvento at all, the batch-level cStat and xMotivo on the
 * root become both the summary and the single message. Message titles and descriptions are cut to
 * fixed maximum lengths, but the summary reason is not.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using RENRATOR.InvoiceEvents.Application.Models;
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Domain.Entities;

namespace RENRATOR.InvoiceEvents.Infrastructure.Soap
{
    public class RetEnvEventoParser : IEventResponseParser
    {
        /// <summary>
        /// Character limits for message titles (from xEvento) and descriptions (from xMotivo).
        /// Longer text is truncated by Clamp, not rejected.
        /// </summary>
        private const int MaxTituloLength = 100;
        private const int MaxDescricaoLength = 500;

        /// <summary>
        /// Every element lookup uses this namespace, so elements written without it are not found
        /// and read as absent.
        /// </summary>
        private static readonly XNamespace Nfe = "http://www.portalfiscal.inf.br/nfe";

        public ParsedEventResponse Parse(string responseXml)
        {
            if (string.IsNullOrWhiteSpace(responseXml))
            {
                throw new ArgumentException("Response XML cannot be null or empty.", nameof(responseXml));
            }

            XDocument document = XDocument.Parse(responseXml);
            XElement root = document.Root;

            // Only direct children of the root are taken; a retEvento nested deeper is not seen.
            System.Collections.Generic.List<XElement> retEventos = new List<XElement>(root.Elements(Nfe + "retEvento"));

            // With no per-event results the batch status is used instead, and parsing fails only
            // when even that is missing.
            if (retEventos.Count == 0)
            {
                string cStatLote = root.Element(Nfe + "cStat")?.Value;
                if (cStatLote == null)
                {
                    throw new InvalidOperationException("Nem retEvento nem cStat de lote encontrados na resposta (retEnvEvento malformado).");
                }

                // A non-numeric batch cStat leaves loteCode at 0 rather than throwing.
                int.TryParse(cStatLote, out int loteCode);
                string loteXMotivo = root.Element(Nfe + "xMotivo")?.Value ?? string.Empty;

                List<ReturnMessage> loteMessages = new List<ReturnMessage>
                {
                    new ReturnMessage(loteCode, null, Clamp(loteXMotivo, MaxDescricaoLength))
                };

                // The batch path has no protocol number, so nProt is null.
                return new ParsedEventResponse(loteCode, loteXMotivo, null, loteMessages);
            }

            var messages = new List<ReturnMessage>();
            int firstCode = 0;
            string firstXMotivo = string.Empty;
            string firstNProt = null;
            bool firstSet = false;

            foreach (XElement retEvento in retEventos)
            {
                // Each retEvento must carry infEvento; one missing entry aborts the whole parse
                // and discards the messages already collected.
                XElement infEvento = retEvento.Element(Nfe + "infEvento");
                if (infEvento == null)
                {
                    throw new InvalidOperationException("infEvento element not found in retEvento.");
                }

                string cStatValue = infEvento.Element(Nfe + "cStat")?.Value;
                // A missing or non-numeric cStat both yield 0.
                int cStat = 0;
                if (cStatValue != null)
                {
                    int.TryParse(cStatValue, out cStat);
                }
                string xMotivo = infEvento.Element(Nfe + "xMotivo")?.Value ?? string.Empty;
                string nProt = infEvento.Element(Nfe + "nProt")?.Value;
                string xEvento = infEvento.Element(Nfe + "xEvento")?.Value;

                // Example: a 620-character xMotivo becomes a 500-character description, and a
                // missing xEvento gives a null title rather than an empty one.
                string title = xEvento != null ? Clamp(xEvento, MaxTituloLength) : null;
                string description = Clamp(xMotivo, MaxDescricaoLength);

                messages.Add(new ReturnMessage(cStat, title, description));

                // A flag marks the first entry instead of a test on firstCode, because 0 is also
                // what an unparsed cStat produces.
                if (!firstSet)
                {
                    firstCode = cStat;
                    firstXMotivo = xMotivo;
                    firstNProt = nProt;
                    firstSet = true;
                }
            }

            return new ParsedEventResponse(firstCode, firstXMotivo, firstNProt, messages);
        }

        /// <summary>
        /// Truncates to at most maxLength characters with a plain Substring; null passes through
        /// unchanged.
        /// </summary>
        private static string Clamp(string value, int maxLength)
        {
            if (value == null)
            {
                return null;
            }

            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }
    }
}
