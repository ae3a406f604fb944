/*
 * Produces enveloped XML digital signatures and returns the signed document as a string, reporting
 * failures as text that starts with "-1 " instead of throwing. There are two entry points for
 * choosing the certificate. One loads a PFX from a file, either raw or base64 text, with a
 * password. The other searches the current user's personal store by friendly or subject name. Both
 * get a private key from CryptoCertificado and pass into the shared AssinarXml core, which builds
 * the Reference, the KeyInfo and the signature. TrataCriptoException turns cryptographic failures
 * into messages, and each entry point releases its certificate in a finally block.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace BridaVik
{
    /// <summary>
    /// Has no fields, so every method depends only on its arguments and the certificate store; the
    /// callers create a fresh instance for each call.
    /// </summary>
    class Assinatura
    {
        #region "MÉTODOS PARA A ASSINATURA DE XML"

        /// <summary>
        /// Carrega o certificado no arquivo do XML
        /// </summary>
        public X509Certificate2 CarregaCertificado(string asDiretorio, string asSenha)
        {
            // The file is read as text only to decide its format; the base64 branch reads it a
            // second time.
            string base64String = System.IO.File.ReadAllText(asDiretorio);
            X509Certificate2 cert = null;

            // Content that is empty, has a length not divisible by 4, or contains any space, tab
            // or line break is not a single-line base64 string, so the path is passed to the
            // constructor, which loads the PFX bytes from disk. Example: a 10-character text fails
            // 10 % 4 and goes this way, while an unbroken 2,000-character string goes to the
            // decode branch.
            if (string.IsNullOrEmpty(base64String) || base64String.Length % 4 != 0 || base64String.Contains(" ") || base64String.Contains("\t") || base64String.Contains("\r") || base64String.Contains("\n"))
            {
                // Both branches use Exportable, which marks the imported private key as
                // exportable.
                cert = new X509Certificate2(asDiretorio, asSenha, X509KeyStorageFlags.Exportable);
            }
            else
            {
                // Decodes the text into PFX bytes; FromBase64String throws FormatException on
                // characters outside base64, and that exception reaches the caller.
                cert = new X509Certificate2(Convert.FromBase64String(System.IO.File.ReadAllText(asDiretorio)), asSenha, X509KeyStorageFlags.Exportable);
            }
            return cert;

        }

        /// <summary>
        /// Método responsavel por assinar o XML com o certificado carregado
        /// </summary>
        public string AssinarXml(X509Certificate2 acertificado, string asTag, string asXml, string asDigest, string asSignature, string asCanonicalization, AsymmetricAlgorithm key)
        {
            // Line breaks are removed before parsing, so neither the signed content nor the
            // returned document contains CR or LF.
            asXml = asXml.Replace("\r", "").Replace("\n", "");
            string xmlReturn;

            try
            {
                //usar quando o padrão de assinatura é sha256
                CryptoConfig.AddAlgorithm(typeof(RSAPKCS1SHA256SignatureDescription), asSignature);
                XmlDocument xmlDoc = new XmlDocument();
                // Must be set before LoadXml so whitespace nodes survive and the signed text
                // matches the returned text.
                xmlDoc.PreserveWhitespace = true;
                xmlDoc.LoadXml(asXml);
                //create signature and set values
                SignedXml signedXML = new SignedXml(xmlDoc);
                signedXML.SigningKey = key;
                signedXML.SignedInfo.CanonicalizationMethod = asCanonicalization;
                signedXML.SignedInfo.SignatureMethod = asSignature;
                //Get reference attributes and update values
                Reference reference = new Reference("");

                // Only the first element named asTag is examined, and an attribute named id in any
                // letter case sets the URI, e.g. Id="evt1" gives "#evt1". If no such element
                // exists, Item(0) is null and the resulting NullReferenceException ends in the
                // general catch as "-1 " plus its message.
                foreach (XmlAttribute att in xmlDoc.GetElementsByTagName(asTag).Item(0).Attributes)
                {
                    if (att.Name.ToLower() == "id")
                    {
                        reference.Uri = "#" + att.InnerText;
                    }
                }

                // The enveloped transform keeps the Signature element out of its own digest. The
                // second transform object is given the inclusive C14N URI, and both are applied in
                // the order they are added.
                XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                env.Algorithm = "http://www.w3.org/2000/09/xmldsig#enveloped-signature";
                XmlDsigEnvelopedSignatureTransform c14 = new XmlDsigEnvelopedSignatureTransform();
                c14.Algorithm = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
                reference.AddTransform(env);
                reference.AddTransform(c14);
                reference.DigestMethod = asDigest;
                signedXML.AddReference(reference);
                // The KeyInfo carries only the signer's certificate, as built by GetKeyInfo.
                signedXML.KeyInfo = GetKeyInfo(acertificado);
                signedXML.ComputeSignature();
                // Checks the new signature against the certificate's public key only; passing true
                // skips building the certificate chain.
                signedXML.CheckSignature(acertificado, true);
                XmlElement xmlDigitalSignature = signedXML.GetXml();
                // The Signature element becomes the last child of the root element, not of the
                // asTag element. ImportNode is needed because GetXml returns a node owned by a
                // different XmlDocument.
                xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));
                xmlReturn = xmlDoc.InnerXml;
            }
            catch (NotSupportedException)
            {
                xmlReturn = "-1 Não foi possível encontrar o .NET 4.0, favor reinstalar o Domínio Contábil.";
            }
            catch (NotImplementedException)
            {
                xmlReturn = "-1 Não foi possível encontrar o .NET 4.0, favor reinstalar o Domínio Contábil.";
            }
            catch (InvalidOperationException)
            {
                xmlReturn = "-1 Não foi possível encontrar o .NET 4.0, favor reinstalar o Domínio Contábil.";
            }
            catch (CryptographicException exCrypto)
            {
                // Cryptographic failures are translated by their HRESULT instead of passing on the
                // raw message.
                xmlReturn = TrataCriptoException(exCrypto);
            }
            catch (Exception e)
            {
                xmlReturn = "-1 " + e.Message;
            }
            return xmlReturn;
        }

        /// <summary>
        /// Coleta as informações da chave X509
        /// </summary>
        /// <param name="X509Cert"></param>
        /// <returns>Um objeto KeyInfo</returns>
        public static KeyInfo GetKeyInfo(X509Certificate2 X509Cert)
        {
            // Cria uma instância KeyInfo
            KeyInfo keyInfo = new KeyInfo();
            // Cria um XML vazio
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();

            // Cria o elemento da chave X509
            System.Xml.XmlElement ArqKey =
                        xmlDoc.CreateElement("KeyInfo", SignedXml.XmlDsigNamespaceUrl);
            // Adiciona os dados
            System.Xml.XmlElement x509Data =
                xmlDoc.CreateElement("X509Data", SignedXml.XmlDsigNamespaceUrl);
            // Builds KeyInfo/X509Data/X509Certificate in the XML-DSig namespace by hand and then
            // loads it. The result holds the base64 DER of this one certificate, with no chain and
            // no key values.
            System.Xml.XmlElement x509Certificate =
                xmlDoc.CreateElement("X509Certificate", SignedXml.XmlDsigNamespaceUrl);

            //Adiciona a chave pública e o ciclo do objeto keyInfo
            x509Certificate.AppendChild(
                xmlDoc.CreateTextNode(
                    Convert.ToBase64String(X509Cert.GetRawCertData())
                )
            );
            x509Data.AppendChild(x509Certificate);
            ArqKey.AppendChild(x509Data);
            keyInfo.LoadXml(ArqKey);
            return keyInfo;
        }



        /// <summary>
        /// Entry point for a certificate file (A1): loads it with the password, gets an RSA key
        /// from CryptoCertificado and signs through the core overload. The core catches its own
        /// errors, so this catch only sees failures while loading the file or getting the key. It
        /// reports them, CryptographicException included, as "-1 " plus the message, without going
        /// through TrataCriptoException.
        /// </summary>
        public string AssinarXml(string asArquivoCertificado, string asSenha, string asTag, string asXml, string asDigest, string asSignature, string asCanonicalization)
        {
            X509Certificate2 cert = null;
            RSACryptoServiceProvider rsaKey = null;
            string xmlResult = "";
            try
            {
                cert = CarregaCertificado(asArquivoCertificado, asSenha);
                if (cert != null)
                {
                    CryptoCertificado cryptoCertificado = new CryptoCertificado();
                    rsaKey = cryptoCertificado.GetPrivateKeyA1(cert);
                    xmlResult = AssinarXml(cert, asTag, asXml, asDigest, asSignature, asCanonicalization, rsaKey);
                }
                else
                {
                    xmlResult = "-1 Não foi possível obter o certificado";
                }

            }
            catch (Exception ex)
            {
                xmlResult = "-1 " + ex.Message;
            }

            finally
            {
                // Runs on success and on failure. Clear releases the key and Reset releases the
                // certificate's handle, and the null-conditional calls cover a load that failed
                // before either was assigned.
                rsaKey?.Clear();
                cert?.Reset();
            }
            return xmlResult;

        }



        /// <summary>
        /// Same flow for a certificate found in the user's store by name (A3). The key from
        /// GetPrivateKeyA3 is not cleared here, and cryptographic errors raised while finding the
        /// certificate or the key go through TrataCriptoException.
        /// </summary>
        public string AssinarXmlA3(string asnome_amigavel, string asTag, string asXml, string asDigest, string asSignature, string asCanonicalization)
        {
            X509Certificate2 cert = null;
            string xmlResult = "";
            try
            {
                cert = CarregaCertificadoAmigavel(asnome_amigavel);
                if (cert != null)
                {
                    CryptoCertificado cryptoCertificado = new CryptoCertificado();
                    var key = cryptoCertificado.GetPrivateKeyA3(cert);
                    xmlResult = AssinarXml(cert, asTag, asXml, asDigest, asSignature, asCanonicalization, key);
                }
                else
                {
                    xmlResult = "-1 Não foi possível obter o certificado";
                }

            }
            catch (CryptographicException exCrypto)
            {
                xmlResult = TrataCriptoException(exCrypto);
            }
            catch (Exception ex)
            {
                xmlResult = "-1 " + ex.Message;
            }
            finally
            {
                cert?.Reset();
            }
            return xmlResult;
        }

        /// <summary>
        /// Carrega o certificado atráves do Nome Amigavel e verifica se o certificado
        /// está vigente
        /// </summary>
        public X509Certificate2 CarregaCertificadoAmigavel(string asNomeAmigavel)
        {
            // Uses the current user's personal store; OpenExistingOnly makes Open fail instead of
            // creating the store.
            var UserCaStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            UserCaStore.Open(OpenFlags.OpenExistingOnly);
            var col2 = UserCaStore.Certificates;
            X509Certificate2 x509cert = null;

            // A certificate matches by FriendlyName, or by subject simple name when FriendlyName
            // is empty. Each match resets and replaces the previous candidate, and the loop stops
            // at the first match whose chain passes Verify. The result is the first verified
            // match, otherwise the last match found, otherwise null. Certificates that don't match
            // are reset at once.
            foreach (var cert in col2)
            {
                bool pass = false;
                if (cert.FriendlyName.Length == 0)
                {
                    if (cert.GetNameInfo(X509NameType.SimpleName, false) == asNomeAmigavel)
                    {
                        x509cert?.Reset();
                        x509cert = cert;
                        pass = true;
                    }
                }
                else if (cert.FriendlyName == asNomeAmigavel)
                {
                    x509cert?.Reset();
                    x509cert = cert;
                    pass = true;
                }
                if (pass)
                {
                    if (x509cert.Verify())
                        break;
                }
                else
                {
                    cert.Reset();
                }
            }
            UserCaStore.Close();
            return x509cert;

        }

        #endregion




        #region "TRATAMENTO DE ERROS E EXCEÇÕES"

        /// <summary>
        /// Trata as exceções conhecidas para a criptografia
        /// </summary>
        public string TrataCriptoException(CryptographicException exCrypto)
        {
            string retorno = "";
            // Keeps only the low 16 bits of the HRESULT; e.g. 0x8007006E & 65535 gives 0x006E,
            // which is 110, the cancelled case. The ToString and int.Parse pair yields the same
            // number.
            int erro = int.Parse((Marshal.GetHRForException(exCrypto) & 65535).ToString());
            switch (erro)
            {
                case 25:
                    retorno = "-1 Não foi possível encontrar o certificado";

                    break;
                case 110:
                    retorno = "-1 Processo cancelado pelo usuário";

                    break;
                default:
                    retorno = "-1 Não foi possível efetuar a assinatura do arquivo";
                    break;
            }
            return retorno;
        }
        #endregion

    }



}
