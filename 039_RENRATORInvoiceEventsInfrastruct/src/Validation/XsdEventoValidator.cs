/*
 * Checks the detEvento element of an event XML against XSD schemas when validation is enabled in
 * XsdValidationOptions. The first detEvento in the NFe namespace, found anywhere in the document,
 * is copied into a document of its own and validated alone. The schema set holds the configured
 * event schema plus the supporting schemas found in its folder. Only the first schema error is
 * reported, as an XmlSchemaValidationException.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Schema;

namespace RENRATOR.InvoiceEvents.Infrastructure.Validation
{
    /// <summary>
    /// Valida o conteudo do &lt;detEvento&gt; do XML passado contra o schema configurado em EventoXsdPath.
    /// </summary>
    public class XsdEventoValidator
    {
        private const string NsNfe = "http://www.portalfiscal.inf.br/nfe";
        private const string NsDsig = "http://www.w3.org/2000/09/xmldsig#";
        private readonly XsdValidationOptions _options;

        public XsdEventoValidator(XsdValidationOptions options)
        {
            _options = options ?? throw new ArgumentNullException(nameof(options));
        }

        /// <summary>
        /// Valida o &lt;detEvento&gt; contra o schema configurado.
        /// Se Enabled=false, retorna sem fazer nada.
        /// </summary>
        public void Validate(string eventoXml)
        {
            // The Enabled check comes first, so when validation is off even a null argument
            // returns without error.
            if (!_options.Enabled)
            {
                return;
            }

            if (eventoXml == null)
            {
                throw new ArgumentNullException(nameof(eventoXml));
            }

            var doc = XDocument.Parse(eventoXml);
            XNamespace ns = NsNfe;

            var detEvento = doc.Descendants(ns + "detEvento").FirstOrDefault();
            if (detEvento == null)
            {
                throw new InvalidOperationException(
                    "O XML fornecido nao contem o elemento <detEvento> no namespace \"http://www.portalfiscal.inf.br/nfe\". " +
                    "Verifique se o XML e um <evento> 211124 bem formado.");
            }

            // Copying into a new document makes detEvento the root, so it is validated without the
            // surrounding evento and signature.
            var detDoc = new XDocument(new XElement(detEvento));
            // Supporting schemas are looked up in the same folder as EventoXsdPath.
            var xsdDir = Path.GetDirectoryName(_options.EventoXsdPath);

            var schemaSet = new XmlSchemaSet();
            // Each supporting schema is optional and is skipped when its file is absent. The event
            // schema itself is added without that check, so errors loading it propagate.
            AddIfExists(schemaSet, NsDsig, Path.Combine(xsdDir, "xmldsig-core-schema_v1.01.xsd"));
            AddIfExists(schemaSet, NsNfe, Path.Combine(xsdDir, "tiposBasico_v1.03.xsd"));
            AddIfExists(schemaSet, NsNfe, Path.Combine(xsdDir, "leiauteEvento_v1.00.xsd"));
            AddIfExists(schemaSet, NsNfe, Path.Combine(xsdDir, "envEvento_v1.00.xsd"));
            schemaSet.Add(NsNfe, _options.EventoXsdPath);

            string firstError = null;
            // Warnings are ignored, and later errors are dropped once the first one is kept.
            detDoc.Validate(schemaSet, (sender, e) =>
            {
                if (e.Severity == XmlSeverityType.Error && firstError == null)
                {
                    firstError = e.Message;
                }
            });

            if (firstError != null)
            {
                throw new XmlSchemaValidationException(firstError);
            }
        }

        private static void AddIfExists(XmlSchemaSet schemaSet, string targetNamespace, string path)
        {
            if (File.Exists(path))
            {
                schemaSet.Add(targetNamespace, path);
            }
        }
    }
}
