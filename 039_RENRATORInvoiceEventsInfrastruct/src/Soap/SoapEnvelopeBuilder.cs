/*
 * Wraps a signed event XML in a SOAP 1.2 Envelope/Body/nfeDadosMsg envelope and returns it as a
 * string with a UTF-8 XML declaration. If the signed XML already starts with an envEvento element,
 * it is inserted verbatim. Otherwise an envEvento with versao 1.00 and the given idLote is written
 * around it. The signed text goes in through WriteRaw, so it is neither escaped nor re-serialized.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.Soap
{
    public class SoapEnvelopeBuilder : IEventEnvelopeBuilder
    {
        private const string NsSoap12 = "http://www.w3.org/2003/05/soap-envelope";
        private const string NsWsdl = "http://www.portalfiscal.inf.br/nfe/wsdl/NFeRecepcaoEvento4";
        private const string NsNfe = "http://www.portalfiscal.inf.br/nfe";

        /// <summary>
        /// StringWriter reports UTF-16 by default, and XmlWriter names the encoding in the
        /// declaration after the underlying writer. Overriding Encoding makes the declaration say
        /// utf-8.
        /// </summary>
        private sealed class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }

        public string Build(string signedXml, string idLote)
        {
            if (string.IsNullOrWhiteSpace(signedXml))
            {
                throw new ArgumentException("Signed XML cannot be null or empty.", nameof(signedXml));
            }

            if (string.IsNullOrWhiteSpace(idLote))
            {
                throw new ArgumentException("IdLote cannot be null or empty.", nameof(idLote));
            }

            // Inspected before any output is written, so a malformed start of signedXml throws
            // from the reader instead of leaving a half-built envelope.
            bool isEnvEventoRoot = IsEnvEventoRoot(signedXml);

            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = false,
                OmitXmlDeclaration = false,
                Encoding = Encoding.UTF8
            };

            using (Utf8StringWriter stringWriter = new Utf8StringWriter())
            {
                using (XmlWriter writer = XmlWriter.Create(stringWriter, settings))
                {
                    writer.WriteStartDocument();

                    writer.WriteStartElement("soap12", "Envelope", NsSoap12);
                    writer.WriteStartElement("soap12", "Body", NsSoap12);
                    // Written without a prefix, so its namespace becomes the default namespace for
                    // everything inside it.
                    writer.WriteStartElement("nfeDadosMsg", NsWsdl);

                    if (isEnvEventoRoot)
                    {
                        writer.WriteRaw(signedXml);
                    }
                    else
                    {
                        writer.WriteStartElement("envEvento", NsNfe);
                        writer.WriteAttributeString("versao", "1.00");
                        writer.WriteElementString("idLote", NsNfe, idLote);
                        writer.WriteRaw(signedXml);
                        writer.WriteEndElement();
                    }

                    // These close nfeDadosMsg, Body and Envelope, in that order.
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndElement();

                    writer.WriteEndDocument();
                }

                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// Reads only up to the first content node, skipping the declaration, comments and
        /// whitespace. It compares the local name only, so an envEvento in any namespace counts.
        /// </summary>
        private static bool IsEnvEventoRoot(string xml)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
            {
                reader.MoveToContent();
                return reader.NodeType == XmlNodeType.Element && reader.LocalName == "envEvento";
            }
        }
    }
}
