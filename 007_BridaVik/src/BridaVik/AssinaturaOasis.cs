using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace BridaVik
{
    /// <summary>
    /// Assinatura WS-Security (OASIS, perfil de token X.509) de um envelope SOAP: o elemento
    /// TagXml (o Body) recebe um id wsu e é assinado; no TagAnexo (o Header) entra um
    /// wsse:Security com o BinarySecurityToken do certificado e a ds:Signature, cuja KeyInfo
    /// aponta o token por uma SecurityTokenReference. A canonicalização é a exclusiva, com o
    /// prefixo do envelope em InclusiveNamespaces.
    /// </summary>
    class AssinaturaOasis
    {
        const string XMLNS = "http://www.w3.org/2000/xmlns/";

        /// <summary>Assina com a chave do certificado pelo caminho A3 (CryptoCertificado).</summary>
        public string AssinarXml(string asNomeAmigavel, string asXml, DadosAssinaturaOasis aDados)
        {
            return Assinar(asNomeAmigavel, asXml, aDados, false);
        }

        /// <summary>Igual a AssinarXml, mas com a chave RSA do certificado (GetRSAPrivateKey).</summary>
        public string AssinarXmlV2(string asNomeAmigavel, string asXml, DadosAssinaturaOasis aDados)
        {
            return Assinar(asNomeAmigavel, asXml, aDados, true);
        }

        private string Assinar(string asNomeAmigavel, string asXml, DadosAssinaturaOasis aDados, bool abChaveRSA)
        {
            Assinatura assinatura = new Assinatura();
            X509Certificate2 certificado = null;
            try
            {
                certificado = assinatura.CarregaCertificadoAmigavel(asNomeAmigavel);
                if (certificado == null)
                    return "-1 Não foi possível obter o certificado";

                AsymmetricAlgorithm chave = abChaveRSA ? certificado.GetRSAPrivateKey() : new CryptoCertificado().GetPrivateKeyA3(certificado);
                return AssinarEnvelope(certificado, chave, asXml, aDados);
            }
            catch (CryptographicException exCrypto)
            {
                return assinatura.TrataCriptoException(exCrypto);
            }
            catch (Exception ex)
            {
                return "-1 " + ex.Message;
            }
            finally
            {
                certificado?.Reset();
            }
        }

        private string AssinarEnvelope(X509Certificate2 aCertificado, AsymmetricAlgorithm aChave, string asXml, DadosAssinaturaOasis aDados)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.PreserveWhitespace = true;
            xmlDoc.LoadXml(asXml);

            XmlElement corpo = (XmlElement)xmlDoc.GetElementsByTagName(aDados.TagXml).Item(0);
            if (corpo == null)
                return "-1 Não foi possível encontrar a tag " + aDados.TagXml;
            XmlElement cabecalho = (XmlElement)xmlDoc.GetElementsByTagName(aDados.TagAnexo).Item(0);
            if (cabecalho == null)
            {
                cabecalho = xmlDoc.CreateElement(aDados.TagAnexo, corpo.NamespaceURI);
                corpo.ParentNode.InsertBefore(cabecalho, corpo);
            }

            string sufixo = Guid.NewGuid().ToString("N").ToUpperInvariant();
            string idCorpo = "id-" + sufixo;
            string idToken = DadosAssinaturaOasis.STR_PREFIXO_ID_BINARY_SECURYTY + "-" + sufixo;
            string ds = DadosAssinaturaOasis.STR_PREFIXO_ASSINATURA;

            corpo.SetAttribute("xmlns:wsu", DadosAssinaturaOasis.STR_WSU);
            Atributo(corpo, DadosAssinaturaOasis.WSU_ID, DadosAssinaturaOasis.STR_WSU, idCorpo);

            XmlElement seguranca = xmlDoc.CreateElement("wsse", "Security", DadosAssinaturaOasis.STR_WSSE);
            seguranca.SetAttribute("xmlns:wsse", DadosAssinaturaOasis.STR_WSSE);
            seguranca.SetAttribute("xmlns:wsu", DadosAssinaturaOasis.STR_WSU);
            Atributo(seguranca, aDados.PrefixoEnvelope + ":mustUnderstand", corpo.NamespaceURI, "1");
            cabecalho.AppendChild(seguranca);

            XmlElement token = Elemento(seguranca, "wsse", "BinarySecurityToken", DadosAssinaturaOasis.STR_WSSE);
            token.SetAttribute("EncodingType", DadosAssinaturaOasis.STR_ENCONDING_TYPE_BINARY_SECURITY);
            token.SetAttribute("ValueType", DadosAssinaturaOasis.STR_VALUE_TYPE);
            Atributo(token, DadosAssinaturaOasis.WSU_ID, DadosAssinaturaOasis.STR_WSU, idToken);
            token.InnerText = Convert.ToBase64String(aCertificado.GetRawCertData());

            XmlElement assinaturaXml = Elemento(seguranca, ds, "Signature", SignedXml.XmlDsigNamespaceUrl);
            assinaturaXml.SetAttribute("xmlns:" + ds, SignedXml.XmlDsigNamespaceUrl);
            XmlElement infoAssinada = Elemento(assinaturaXml, ds, "SignedInfo", SignedXml.XmlDsigNamespaceUrl);
            XmlElement canonicalizacao = Elemento(infoAssinada, ds, "CanonicalizationMethod", SignedXml.XmlDsigNamespaceUrl);
            canonicalizacao.SetAttribute("Algorithm", aDados.Canonicalization);
            NamespacesInclusivos(canonicalizacao, aDados.PrefixoEnvelope);
            Elemento(infoAssinada, ds, "SignatureMethod", SignedXml.XmlDsigNamespaceUrl).SetAttribute("Algorithm", aDados.Signature);

            XmlElement referencia = Elemento(infoAssinada, ds, "Reference", SignedXml.XmlDsigNamespaceUrl);
            referencia.SetAttribute("URI", "#" + idCorpo);
            XmlElement transformacao = Elemento(Elemento(referencia, ds, "Transforms", SignedXml.XmlDsigNamespaceUrl), ds, "Transform", SignedXml.XmlDsigNamespaceUrl);
            transformacao.SetAttribute("Algorithm", DadosAssinaturaOasis.STR_ALGORITMO_TRANSFORM);
            NamespacesInclusivos(transformacao, aDados.PrefixoEnvelope);
            Elemento(referencia, ds, "DigestMethod", SignedXml.XmlDsigNamespaceUrl).SetAttribute("Algorithm", aDados.Digest);
            using (HashAlgorithm hashDigest = (HashAlgorithm)CryptoConfig.CreateFromName(aDados.Digest))
            {
                byte[] digest = Canonicalizar(corpo, aDados.PrefixoEnvelope).GetDigestedOutput(hashDigest);
                Elemento(referencia, ds, "DigestValue", SignedXml.XmlDsigNamespaceUrl).InnerText = Convert.ToBase64String(digest);
            }

            SignatureDescription descricao = CryptoConfig.CreateFromName(aDados.Signature) as SignatureDescription;
            if (descricao == null)
                return "-1 Algoritmo de assinatura não suportado: " + aDados.Signature;
            XmlElement valorAssinatura = Elemento(assinaturaXml, ds, "SignatureValue", SignedXml.XmlDsigNamespaceUrl);
            using (HashAlgorithm hashAssinatura = descricao.CreateDigest())
            {
                hashAssinatura.ComputeHash((Stream)Canonicalizar(infoAssinada, aDados.PrefixoEnvelope).GetOutput(typeof(Stream)));
                valorAssinatura.InnerText = Convert.ToBase64String(descricao.CreateFormatter(aChave).CreateSignature(hashAssinatura));
            }

            XmlElement infoChave = Elemento(assinaturaXml, ds, "KeyInfo", SignedXml.XmlDsigNamespaceUrl);
            infoChave.SetAttribute("Id", DadosAssinaturaOasis.STR_PREFIXO_ID_KEYINFO + sufixo);
            XmlElement referenciaToken = Elemento(infoChave, "wsse", "SecurityTokenReference", DadosAssinaturaOasis.STR_WSSE);
            Atributo(referenciaToken, DadosAssinaturaOasis.WSU_ID, DadosAssinaturaOasis.STR_WSU, DadosAssinaturaOasis.STR_PREFIXO_ID_SECUTIRY_TOKEN_REFERENCE + "-" + sufixo);
            XmlElement referenciaUri = Elemento(referenciaToken, "wsse", "Reference", DadosAssinaturaOasis.STR_WSSE);
            referenciaUri.SetAttribute("URI", "#" + idToken);
            referenciaUri.SetAttribute("ValueType", DadosAssinaturaOasis.STR_VALUE_TYPE);

            return xmlDoc.OuterXml;
        }

        private static XmlElement Elemento(XmlElement aPai, string asPrefixo, string asNome, string asNamespace)
        {
            return (XmlElement)aPai.AppendChild(aPai.OwnerDocument.CreateElement(asPrefixo, asNome, asNamespace));
        }

        private static void Atributo(XmlElement aElemento, string asNomeQualificado, string asNamespace, string asValor)
        {
            XmlAttribute atributo = aElemento.OwnerDocument.CreateAttribute(asNomeQualificado, asNamespace);
            atributo.Value = asValor;
            aElemento.Attributes.Append(atributo);
        }

        private static void NamespacesInclusivos(XmlElement aPai, string asPrefixos)
        {
            string prefixo = DadosAssinaturaOasis.STR_PREFIXO_INCLUSIVE_NAMESPACE;
            XmlElement inclusivos = Elemento(aPai, prefixo, DadosAssinaturaOasis.STR_TAG_INCLUSIVE_NAMESPACE, DadosAssinaturaOasis.STR_ALGORITMO_TRANSFORM);
            inclusivos.SetAttribute("xmlns:" + prefixo, DadosAssinaturaOasis.STR_ALGORITMO_TRANSFORM);
            inclusivos.SetAttribute("PrefixList", asPrefixos);
        }

        /// <summary>
        /// Canonicalização exclusiva do elemento com os namespaces declarados nos seus ancestrais,
        /// como o verificador a faz sobre o documento inteiro.
        /// </summary>
        private static XmlDsigExcC14NTransform Canonicalizar(XmlElement aElemento, string asPrefixos)
        {
            XmlDocument copia = new XmlDocument();
            copia.PreserveWhitespace = true;
            copia.LoadXml(aElemento.OuterXml);
            for (XmlElement pai = aElemento.ParentNode as XmlElement; pai != null; pai = pai.ParentNode as XmlElement)
            {
                foreach (XmlAttribute atributo in pai.Attributes)
                {
                    if (atributo.NamespaceURI == XMLNS && !copia.DocumentElement.HasAttribute(atributo.Name))
                        copia.DocumentElement.SetAttribute(atributo.Name, atributo.Value);
                }
            }

            XmlDsigExcC14NTransform transformacao = new XmlDsigExcC14NTransform(asPrefixos);
            transformacao.LoadInput(copia);
            return transformacao;
        }
    }
}
