/*
 * Signs XML with an X.509 certificate using XML digital signatures and returns the signed XML as a
 * string, or error text in its place. The AssinarXMLLote overloads load a certificate by friendly
 * name or from a file with a password. They then sign each item element under a principal element
 * before signing the lote, both through Assina, which builds one reference from an element's Id
 * attribute. AppendXML places each signature as the last child of its target. The NFS-e path runs
 * AssinarNfse twice over the ABRASF namespace, with SetAtributoSignatureValue between the passes,
 * so item signatures exist before the lote is signed. Algorithm identifiers for Assina come from
 * DadosAssinatura, while AssinarNfse uses fixed SHA-1 ones.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;

namespace BridaVik
{
    class AssinaturaLote
    {
        /// <summary>
        /// Failures are reported in the returned string, prefixed "-1 ", rather than thrown; a null
        /// certificate gives the fixed "-1" message.
        /// </summary>
        public string AssinarXMLLote(String asNomeAmigavel, String asTagPrincipal, String asTagLote, String asTagItems, String asTagIDItem, String asXml)
        {
            X509Certificate2 certificado = null;

            String retorno = "";

            try
            {
                certificado = CarregaCertificadoAmigavel(asNomeAmigavel);

                if (certificado != null)
                {
                    retorno = this.AssinarXMLLote(certificado, asTagPrincipal, asTagLote, asTagItems, asTagIDItem, asXml);
                }
                else
                {
                    retorno = "-1 Não foi possível obter o certificado";
                }
            }
            catch (Exception ex)
            {
                retorno = "-1 " + ex.Message;
            }
            finally
            {
                if (certificado != null)
                {
                    // Reset releases the certificate's resources after signing, whether it
                    // succeeded or threw.
                    certificado.Reset();
                }
            }

            return retorno;
        }

        /// <summary>
        /// Same flow as the friendly-name overload, except that the certificate is loaded from a
        /// file opened with asSenha.
        /// </summary>
        public string AssinarXMLLote(String asArquivoCertificado, String asSenha, String asTagPrincipal, String asTagLote, String asTagItems, String asTagIDItem, String asXml)
        {
            X509Certificate2 certificado = null;

            String retorno = "";

            try
            {
                certificado = CarregaCertificado(asArquivoCertificado, asSenha);
                if (certificado != null)
                {
                    retorno = this.AssinarXMLLote(certificado, asTagPrincipal, asTagLote, asTagItems, asTagIDItem, asXml);
                }
                else
                {
                    retorno = "-1 Não foi possível obter o certificado";
                }
            }
            catch (Exception ex)
            {
                retorno = "-1 " + ex.Message;
            }
            finally
            {
                if (certificado != null)
                {
                    certificado.Reset();
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns the signed document's InnerXml, an empty string when no asTagPrincipal element
        /// exists, or a "-1 "-prefixed message on any exception.
        /// </summary>
        public string AssinarXMLLote(X509Certificate2 aCertificado, String asTagPrincipal, String asTagLote, String asTagItems, String asTagIDItem, String asXml)
        {
            String retorno = "";
            XmlElement element = null;

            // CR, LF and tab characters are removed everywhere, including inside text content,
            // before loading with whitespace preserved, so the returned XML carries no formatting
            // characters.
            asXml = asXml.Replace("\r", "").Replace("\n", "").Replace("\t", "");

            try
            {
                if (DadosAssinatura.IsSHA256)
                {
                    // Registers the signature description type under the configured signature
                    // method identifier so SignedXml can resolve that method when computing and
                    // checking the signature.
                    CryptoConfig.AddAlgorithm(typeof(RSAPKCS1SHA256SignatureDescription), new string[] { DadosAssinatura.Signature });
                }

                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.PreserveWhitespace = true;
                xmlDocument.LoadXml(asXml);

                if (xmlDocument.GetElementsByTagName(Convert.ToString(asTagPrincipal)).Count > 0)
                {
                    // Only the first element with the principal tag is signed; any later ones are
                    // left as they are.
                    element = (XmlElement)xmlDocument.GetElementsByTagName(Convert.ToString(asTagPrincipal)).Item(0);
                }

                if (element != null)
                {
                    // The inner search runs on the principal element rather than on lote, so every
                    // matching item below the principal element is visited, and that pass repeats
                    // once for each lote element found.
                    foreach (XmlElement lote in element.GetElementsByTagName(Convert.ToString(asTagLote)))
                    {
                        foreach (XmlElement item in element.GetElementsByTagName(asTagItems))
                        {
                            // Items with no asTagIDItem descendant get no signature of their own.
                            if ((item.GetElementsByTagName(asTagIDItem) != null) && (item.GetElementsByTagName(asTagIDItem).Count > 0))
                            {
                                this.AssinaXMLFilho(item, aCertificado, asTagIDItem);
                            }
                        }
                    }

                    // Items are signed first so that their signatures are already in the document
                    // when the lote digest is computed.
                    SignedXml signedXml = new SignedXml(xmlDocument);

                    // The Id is read from the first lote element only; if there is none, Item(0)
                    // is null, the access throws, and the generic catch returns the error text.
                    XmlAttributeCollection colecaoAtributos = element.GetElementsByTagName(Convert.ToString(asTagLote)).Item(0).Attributes;

                    Assina(signedXml, aCertificado, colecaoAtributos);

                    XmlElement xentityRootSignedXML = signedXml.GetXml();

                    // The lote signature goes in as the last child of the principal element, not
                    // inside the lote itself.
                    this.AppendXML(element, xentityRootSignedXML, xmlDocument);

                    retorno = xmlDocument.InnerXml;
                }
            }
            catch (NotSupportedException)
            {
                // These three exception types all map to the same fixed message about the .NET 4.0
                // installation, whatever actually raised them.
                retorno = "-1 Não foi possível encontrar o .NET 4.0, favor reinstalar o Domínio Contábil.";
            }
            catch (NotImplementedException)
            {
                retorno = "-1 Não foi possível encontrar o .NET 4.0, favor reinstalar o Domínio Contábil.";
            }
            catch (InvalidOperationException)
            {
                retorno = "-1 Não foi possível encontrar o .NET 4.0, favor reinstalar o Domínio Contábil.";
            }
            catch (Exception ex)
            {
                // Other failures return "-1 " followed by the exception source and message, joined
                // with no separator.
                retorno = "-1 " + ex.Source + ex.Message;
            }

            return retorno;
        }

        /// <summary>
        /// Signs one item in place: the reference Id comes from the first asTag descendant of
        /// element, which the caller has checked exists, and the signature becomes the last child
        /// of element.
        /// </summary>
        public void AssinaXMLFilho(XmlElement element, X509Certificate2 aCertificado, String asTag)
        {
            SignedXml signedXml = new SignedXml(element);

            XmlAttributeCollection colecaoAtributos = element.GetElementsByTagName(Convert.ToString(asTag)).Item(0).Attributes;

            Assina(signedXml, aCertificado, colecaoAtributos);

            XmlElement xentityRootSignedXML = signedXml.GetXml();

            this.AppendXML(element, xentityRootSignedXML, element.OwnerDocument);
        }

        /// <summary>
        /// Builds one reference and computes the signature with the certificate's RSA private key.
        /// It returns whether the result verifies against that certificate, in signature-only mode
        /// with no chain validation.
        /// </summary>
        public bool Assina(SignedXml signedXml, X509Certificate2 X509Cert, XmlAttributeCollection colecaoAtributos)
        {
            AsymmetricAlgorithm key = null;
            bool result;

            try
            {
                key = X509Cert.GetRSAPrivateKey();
                signedXml.SigningKey = key;

                signedXml.SignedInfo.CanonicalizationMethod = DadosAssinatura.Canonicalization;
                signedXml.SignedInfo.SignatureMethod = DadosAssinatura.Signature;

                // An empty URI refers to the whole document; it stays empty when no attribute is
                // named exactly "Id".
                Reference reference = new Reference("");

                foreach (XmlAttribute attribute in colecaoAtributos)
                {
                    // Se for o atributo id (ReferenceUri) toma posse dele
                    if (attribute.Name == "Id")
                    {
                        // For example, Id="L1" gives the URI "#L1".
                        reference.Uri = "#" + attribute.InnerText;
                    }
                }

                // The enveloped transform leaves this signature out of its own digest, which is
                // needed because the signature is later placed inside the signed content.
                XmlDsigEnvelopedSignatureTransform envelopedSignature = new XmlDsigEnvelopedSignatureTransform();
                envelopedSignature.Algorithm = "http://www.w3.org/2000/09/xmldsig#enveloped-signature";

                XmlDsigEnvelopedSignatureTransform canonicalization = new XmlDsigEnvelopedSignatureTransform();
                canonicalization.Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";

                reference.AddTransform(envelopedSignature);
                reference.AddTransform(canonicalization);

                reference.DigestMethod = DadosAssinatura.Digest;

                signedXml.AddReference(reference);

                //Pega a chave pública do certificado digital e adiciona a KeyInfo
                signedXml.KeyInfo = Assinatura.GetKeyInfo(X509Cert);

                //Computa a assinatura através da chave privada
                signedXml.ComputeSignature();

                result = signedXml.CheckSignature(X509Cert, true);
            }
            finally
            {
                // The private key object is cleared whether signing succeeds or throws; any
                // exception still reaches the caller.
                if (key != null)
                {
                    key.Clear();
                }
            }

            return result;
        }

        /// <summary>
        /// Delegates loading to a new Assinatura instance; callers handle a null result.
        /// </summary>
        public X509Certificate2 CarregaCertificado(String asDiretorio, String asSenha)
        {
            Assinatura dadosassinatura = new Assinatura();
            return dadosassinatura.CarregaCertificado(asDiretorio, asSenha);
        }

        public X509Certificate2 CarregaCertificadoAmigavel(String asNomeAmigavel)
        {
            Assinatura dadosassinatura = new Assinatura();
            return dadosassinatura.CarregaCertificadoAmigavel(asNomeAmigavel);
        }

        /// <summary>
        /// ImportNode deep-copies the signature into ownerDocument, because GetXml builds it
        /// outside that document, and the copy is added as the last child.
        /// </summary>
        public void AppendXML(XmlElement element, XmlElement signedElement, XmlDocument ownerDocument)
        {
            element.AppendChild(ownerDocument.ImportNode(signedElement, true));
        }

        /// <summary>
        /// Signs each asTagIdItem element, stamps Ids on the resulting SignatureValue elements, and
        /// then signs each asTagLote element, so the lote digest includes the item signatures. The
        /// certificate is loaded before the try, so a failure there is thrown. Later errors come
        /// back as text starting with a newline and "Erro::" plus the stack trace, not in the "-1"
        /// form.
        /// </summary>
        public string AssinarXMLLoteNfse(string asXml, string asTagPrincipal, string asTagLote, string asTagItem, string asTagIdItem, string asCertificadoNomeAmigavel)
        {
            var assinatura = new Assinatura();

            string retornoAssinaturaLote;

            var x509Certificate2 = assinatura.CarregaCertificadoAmigavel(asCertificadoNomeAmigavel);

            try
            {
                string xmlComAssinaturaInf = AssinarNfse(asXml, asTagItem, asTagIdItem, x509Certificate2);

                xmlComAssinaturaInf = SetAtributoSignatureValue(xmlComAssinaturaInf);

                retornoAssinaturaLote = AssinarNfse(xmlComAssinaturaInf, asTagPrincipal, asTagLote, x509Certificate2);
            }
            catch (Exception ex)
            {
                retornoAssinaturaLote = "\n Erro::" + ex.Message + "\n" + ex.StackTrace;
            }
            return retornoAssinaturaLote;
        }

        /// <summary>
        /// Signs each element named asTagIdAssinatura in the ABRASF namespace that carries an Id,
        /// appends each signature to that element's parent, and returns the whole document
        /// reserialized. Throws when nothing matches or the certificate is null.
        /// </summary>
        public string AssinarNfse(string asXml, string asTagAssinatura,
            string asTagIdAssinatura, X509Certificate2 certificado)
        {
            var embedXml = new XmlDocument();
            // Whitespace is not preserved, so insignificant whitespace in the input is dropped on
            // load and is absent from the output.
            embedXml.PreserveWhitespace = false;
            embedXml.LoadXml(asXml);

            if (embedXml == null)
                throw new ArgumentNullException("xmlDoc");

            if (certificado == null)
                throw new ArgumentNullException("certificado");

            const string assNamespace = "ns";
            var nsMgr = new XmlNamespaceManager(embedXml.NameTable);
            nsMgr.AddNamespace(assNamespace, "http://www.abrasf.org.br/nfse.xsd");

            // Elements in another namespace, or without an Id attribute, are not selected.
            var elementosParaAssinar = embedXml.SelectNodes(
                $"//{assNamespace}:{asTagIdAssinatura}[@Id]", nsMgr);

            if (elementosParaAssinar == null || elementosParaAssinar.Count == 0)
                throw new InvalidOperationException(
                    $"Não foi possível encontrar a tag '{asTagIdAssinatura}' com o atributo 'Id'.");

            foreach (XmlElement elemento in elementosParaAssinar)
            {
                string idElemento = elemento.GetAttribute("Id");

                // Each element gets its own SignedXml over the whole document, so a signature
                // appended in an earlier iteration is already present when later digests are
                // computed.
                var signedXml = new SignedXml(embedXml)
                {
                    SigningKey = certificado.GetRSAPrivateKey()
                };

                var reference = new Reference
                {
                    Uri = "#" + idElemento
                };

                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                reference.AddTransform(new XmlDsigC14NTransform());

                // RSA-SHA1 and SHA-1 are fixed here, independent of the DadosAssinatura settings
                // that Assina uses.
                signedXml.SignedInfo.SignatureMethod = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
                reference.DigestMethod = "http://www.w3.org/2000/09/xmldsig#sha1";
                signedXml.AddReference(reference);
                signedXml.GetIdElement(embedXml, idElemento);

                var keyInfo = new KeyInfo();
                // KeyInfo carries the certificate itself as X509Data.
                keyInfo.AddClause(new KeyInfoX509Data(certificado));
                signedXml.KeyInfo = keyInfo;

                signedXml.ComputeSignature();

                XmlElement xmlDigitalSignature = signedXml.GetXml();

                XmlElement elementoPai = (XmlElement)elemento.ParentNode;
                if (elementoPai == null)
                    throw new InvalidOperationException(
                        $"Não foi possível encontrar o elemento pai para inserir a assinatura do elemento '{idElemento}'.");

                // The signature ends up as a sibling of the signed element, as the last child of
                // its parent.
                elementoPai.AppendChild(embedXml.ImportNode(xmlDigitalSignature, true));
            }

            using (var stringWriter = new System.IO.StringWriter())
            {
                // Output has no XML declaration and no indentation.
                var xmlWriterSettings = new System.Xml.XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(false),
                    Indent = false,
                    OmitXmlDeclaration = true
                };

                // usar tratamento para gerar o XML no return
                using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringWriter, xmlWriterSettings))
                {
                    embedXml.WriteTo(xmlWriter);
                    xmlWriter.Flush();
                    return stringWriter.GetStringBuilder().ToString();
                }
            }
        }


        /// <summary>
        /// Gives each ds:SignatureValue an Id derived from an InfDeclaracaoPrestacaoServico Id.
        /// They are paired by position in document order, and pairing stops at the shorter of the
        /// two lists.
        /// </summary>
        public string SetAtributoSignatureValue(string xml)
        {
            XmlDocument xmlDoc = new XmlDocument();

            xmlDoc.PreserveWhitespace = true;
            xmlDoc.LoadXml(xml);

            if (xmlDoc == null)
                throw new ArgumentNullException("xmlDoc");

            var nsMgr = new XmlNamespaceManager(xmlDoc.NameTable);
            nsMgr.AddNamespace("nfse", "http://www.abrasf.org.br/nfse.xsd");
            nsMgr.AddNamespace("ds", "http://www.w3.org/2000/09/xmldsig#");

            // Throws when no InfDeclaracaoPrestacaoServico with an Id exists.
            XmlNodeList infDeclaraoPrestacaoServicoNodes = xmlDoc.SelectNodes("//nfse:InfDeclaracaoPrestacaoServico[@Id]", nsMgr);

            if (infDeclaraoPrestacaoServicoNodes == null || infDeclaraoPrestacaoServicoNodes.Count == 0)
                throw new InvalidOperationException(
                    "Não foi possível encontrar a tag 'InfDeclaracaoPrestacaoServico' com o atributo 'Id'.");

            XmlNodeList signatureValueNodes = xmlDoc.SelectNodes("//ds:Signature/ds:SignatureValue", nsMgr);

            for (int i = 0; i < infDeclaraoPrestacaoServicoNodes.Count && i < signatureValueNodes.Count; i++)
            {
                XmlElement infNode = (XmlElement)infDeclaraoPrestacaoServicoNodes[i];
                XmlNode sigValueNode = signatureValueNodes[i];

                // The first three characters are dropped: Id "INF7" yields "7" and then
                // "ID_ASSINATURA_7". An Id shorter than three characters throws here.
                string idValue = infNode.GetAttribute("Id").Substring(3);

                if (sigValueNode != null)
                {
                    // An existing Id attribute is overwritten; otherwise one is created.
                    XmlAttribute idAttrib = sigValueNode.Attributes["Id"];
                    if (idAttrib == null)
                    {
                        idAttrib = xmlDoc.CreateAttribute("Id");
                        sigValueNode.Attributes.Append(idAttrib);
                    }
                    idAttrib.Value = "ID_ASSINATURA_" + idValue;
                }
            }

            // Serialized with the same settings as AssinarNfse: no declaration and no indentation.
            using (var stringWriter = new System.IO.StringWriter())
            {
                var xmlWriterSettings = new System.Xml.XmlWriterSettings
                {
                    Encoding = new UTF8Encoding(false),
                    Indent = false,
                    OmitXmlDeclaration = true
                };

                using (System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create(stringWriter, xmlWriterSettings))
                {
                    xmlDoc.WriteTo(xmlWriter);
                    xmlWriter.Flush();
                    return stringWriter.GetStringBuilder().ToString();
                }
            }
        }
    }
}
