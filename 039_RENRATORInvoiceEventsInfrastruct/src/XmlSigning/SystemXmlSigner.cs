using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.XmlSigning
{
    /// <summary>
    /// Concrete XML digital signer using System.Security.Cryptography.Xml.SignedXml.
    /// Implements enveloped XML-DSig signature following NT 2025.002 SEFAZ specifications.
    ///
    /// NT 2025.002 specifications:
    /// - Signature method: RSA with SHA1
    /// - Digest method: SHA1 (XmlDsigSHA1)
    /// - Canonicalization: C14N without comments (W3C standard)
    /// - Transform: Enveloped signature (remove Signature element before canonicalization)
    /// - Certificate: A1 (PFX/P12) with RSA private key only
    /// </summary>
    /// <remarks>
    /// This implementation:
    /// - Signs the infEvento element with Id attribute (required by SEFAZ)
    /// - Includes X509 certificate in KeyInfo (required for SEFAZ validation)
    /// - Appends Signature as sibling of infEvento within evento element
    /// - Returns signed XML as string (no disk persistence)
    /// </remarks>
    public class SystemXmlSigner : IXmlSigner
    {
        /// <summary>
        /// Signs the provided event XML document with the given certificate.
        /// Hardened XXE configuration prevents external entity resolution.
        /// </summary>
        /// <param name="xml">XML document string containing evento element with infEvento having Id attribute</param>
        /// <param name="certificate">X509 certificate with RSA private key (A1 PFX/P12)</param>
        /// <returns>XML string with enveloped XML-DSig Signature element appended as sibling of infEvento</returns>
        /// <exception cref="ArgumentNullException">Throws if xml or certificate is null</exception>
        /// <exception cref="ArgumentException">Throws if XML structure is invalid (missing infEvento or Id)</exception>
        /// <exception cref="InvalidOperationException">Throws if certificate has no private key or uses non-RSA algorithm</exception>
        public string Sign(string xml, X509Certificate2 certificate)
        {
            // The null checks run before any parsing so a missing argument fails fast with
            // ArgumentNullException instead of a later parse or key error.
            if (xml == null)
            {
                throw new ArgumentNullException(nameof(xml));
            }

            if (certificate == null)
            {
                throw new ArgumentNullException(nameof(certificate));
            }

            // A certificate without a private key cannot sign, so it is rejected before the XML is
            // parsed.
            if (!certificate.HasPrivateKey)
            {
                throw new InvalidOperationException(
                    "Certificate does not contain a private key. Only A1 (PFX/P12) certificates with private key are supported.");
            }

            // 1. Load XML safely with XXE hardening
            var xmlReaderSettings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null,
            };

            // PreserveWhitespace must stay true: the digest is computed over the document as
            // loaded, and dropping whitespace here would make the signed bytes differ from what is
            // sent.
            var xmlDoc = new XmlDocument
            {
                PreserveWhitespace = true,
                XmlResolver = null,
            };

            // Loading through an XmlReader with DTDs prohibited and no resolver means a DOCTYPE
            // makes Load throw rather than expand entities or fetch external resources.
            using (var stringReader = new StringReader(xml))
            using (var xmlReader = XmlReader.Create(stringReader, xmlReaderSettings))
            {
                xmlDoc.Load(xmlReader);
            }

            // 2. Find infEvento element with Id attribute
            var infEventoElement = FindInfEventoElement(xmlDoc);
            // The XPath in FindInfEventoElement only matches an infEvento that has an Id
            // attribute, so this lookup cannot return null; an empty or whitespace value is still
            // possible and is checked next.
            var eventoId = infEventoElement.Attributes["Id"].Value;

            // The Id becomes the Reference URI fragment, so an empty value would produce "#" and
            // reference nothing.
            if (string.IsNullOrWhiteSpace(eventoId))
            {
                throw new ArgumentException("The infEvento element has an empty Id attribute. A non-empty Id is required for signing.");
            }

            // 3. Extract RSA private key from the certificate
            // GetRSAPrivateKey returns null if the certificate doesn't use the RSA algorithm (e.g., ECDSA)
            var rsaKey = certificate.GetRSAPrivateKey();

            // GetRSAPrivateKey returns null for non-RSA keys such as ECDSA, which RSA-SHA1 cannot
            // use.
            if (rsaKey == null)
            {
                throw new InvalidOperationException("Failed to retrieve RSA private key from certificate. Ensure certificate uses RSA key algorithm.");
            }

            // 4. Configure SignedXml for NT 2025.002 SEFAZ
            // NT 2025.002: Signature method (RSA-SHA1), Digest method (SHA1), C14N, Enveloped
            var signedXml = new SignedXml(xmlDoc)
            {
                SigningKey = rsaKey,
                SignedInfo =
                {
                    CanonicalizationMethod = SignedXml.XmlDsigC14NTransformUrl,
                    SignatureMethod = SignedXml.XmlDsigRSASHA1Url
                }
            };

            // 5. Create reference to signed element with enveloped transform and C14N transform
            // URI must start with "#" followed by the Id of the element to sign
            var reference = new Reference($"#{eventoId}")
            {
                DigestMethod = SignedXml.XmlDsigSHA1Url
            };

            // Transform 1: Enveloped signature - removes Signature element from canonicalization
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

            // Transform 2: C14N without comments - canonicalizes referenced XML
            reference.AddTransform(new XmlDsigC14NTransform());

            // The reference is resolved by Id at ComputeSignature time, so the Id must be unique
            // in the document or the wrong element could be digested.
            signedXml.AddReference(reference);

            // 6. Add KeyInfo with X509 certificate data for SEFAZ validation
            var keyInfo = new KeyInfo();
            // Only the end-entity certificate is placed in X509Data, so the validator gets the
            // public key it needs without a separate lookup.
            var keyInfoX509Data = new KeyInfoX509Data(certificate);
            keyInfo.AddClause(keyInfoX509Data);
            signedXml.KeyInfo = keyInfo;

            // 7. Compute signature
            signedXml.ComputeSignature();

            // 8. Get signed XML element (Signature element from SignedXml object)
            var signedXmlElement = signedXml.GetXml();

            // 9. Append signature as sibling of infEvento within its parent (evento) element.
            var parentNode = infEventoElement.ParentNode;
            // The signature is appended as the last child of infEvento's parent, after infEvento.
            // ImportNode is needed because GetXml may return a node owned by another document.
            parentNode.AppendChild(xmlDoc.ImportNode(signedXmlElement, true));

            // 10. Return signed XML as string (no disk persistence)
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Locates the infEvento element by XML namespace-aware XPath lookup,
        /// mapping the nfe prefix to the NF-e namespace.
        /// </summary>
        private static XmlElement FindInfEventoElement(XmlDocument doc)
        {
            // The prefix is local to this query; "nfe" need not appear in the input. What matters
            // is that infEvento sits in the NF-e namespace URI.
            var nsMgr = new XmlNamespaceManager(doc.NameTable);
            nsMgr.AddNamespace("nfe", "http://www.portalfiscal.inf.br/nfe");

            // "//" takes the first matching infEvento in document order. If several are present,
            // only the first is signed.
            var element = doc.SelectSingleNode("//nfe:infEvento[@Id]", nsMgr) as XmlElement;

            if (element == null)
            {
                // Throwing here stops an unnamespaced event from being signed, which would give a
                // digest the tax authority rejects.
                throw new ArgumentException(
                    "XML does not contain an infEvento element in the NF-e namespace " +
                    "(http://www.portalfiscal.inf.br/nfe). The <evento> and all its children " +
                    "must be emitted with that namespace so that the signature canonicalization " +
                    "produces the correct digest. Without the namespace the digest diverges " +
                    "from the SEFAZ-calculated value, causing cStat 297 (Assinatura difere do " +
                    "calculado). Ensure EventXmlBuilder.BuildEvento uses " +
                    "WriteStartElement(\"evento\", NsNfe) and WriteElementString(name, NsNfe, value) " +
                    "for every child of infEvento.");
            }

            return element;
        }
    }
}
