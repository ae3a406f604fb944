/*
 * Holds the digest, signature and canonicalization identifiers and the SOAP tag names used for a
 * signature, plus public constants naming WS-Security namespaces, token types and id prefixes.
 * Instances come from the nested Builder. Create fills defaults: SHA-1 digest, RSA-SHA1 signature,
 * exclusive canonicalization, and the SOAP-ENV Body, Header and prefix. Each setter overrides one
 * value and returns the same builder for chaining, and Build hands back the instance.
 */
using System;

namespace BridaVik
{
    public class DadosAssinaturaOasis
    {
        public class Builder
        {
            DadosAssinaturaOasis Instance { get; set; }

            /// <summary>
            /// Only Create sets Instance; a Builder made with new has no instance, so its setters
            /// throw NullReferenceException.
            /// </summary>
            public static Builder Create()
            {
                Builder builder = new Builder();
                builder.Instance = new DadosAssinaturaOasis();
                builder.Instance.Digest = "http://www.w3.org/2000/09/xmldsig#sha1";
                builder.Instance.Signature = "http://www.w3.org/2000/09/xmldsig#rsa-sha1";
                builder.Instance.Canonicalization = STR_CANONICALIZATION_PADRAO;
                builder.Instance.TagXml = STR_SOAP_BODY;
                builder.Instance.TagAnexo = STR_SOAP_HEADER;
                builder.Instance.PrefixoEnvelope = STR_SOAP_PREFIXO;
                return builder;
            }

            public Builder Digest(string asDigest)
            {
                // A null or empty argument keeps the current value, so optional settings can be
                // passed straight through: Digest("") leaves the SHA-1 default in place.
                if (string.IsNullOrEmpty(asDigest)) return this;
                Instance.Digest = asDigest;
                return this;
            }

            public Builder Signature(string asSignature)
            {
                if (string.IsNullOrEmpty(asSignature)) return this;
                Instance.Signature = asSignature;
                return this;
            }

            public Builder Canonicalization(string asCanonicalization)
            {
                if (string.IsNullOrEmpty(asCanonicalization)) return this;
                Instance.Canonicalization = asCanonicalization;
                return this;
            }

            public Builder TagXml(string asTagXml)
            {
                if (string.IsNullOrEmpty(asTagXml)) return this;
                Instance.TagXml = asTagXml;
                return this;
            }

            public Builder TagAnexo(string asTagAnexo)
            {
                if (string.IsNullOrEmpty(asTagAnexo)) return this;
                Instance.TagAnexo = asTagAnexo;
                return this;
            }

            public Builder PrefixoEnvelope(string asPrefixoEnvelope)
            {
                if (string.IsNullOrEmpty(asPrefixoEnvelope)) return this;
                Instance.PrefixoEnvelope = asPrefixoEnvelope;
                return this;
            }

            /// <summary>
            /// Returns the builder's own instance, not a copy, so setters called after Build change
            /// the object already returned.
            /// </summary>
            public DadosAssinaturaOasis Build()
            {
                return Instance;
            }

        }

        public const String STR_WSSE =
            "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

        public const String STR_WSU =
            "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        public const String STR_SOAPENV = "http://schemas.xmlsoap.org/soap/envelope/";

        public const String STR_VALUE_TYPE =
            "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-x509-token-profile-1.0#X509v3";

        public const String STR_ENCONDING_TYPE_BINARY_SECURITY =
            "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-soap-message-security-1.0#Base64Binary";

        /// <summary>
        /// Same value as STR_CANONICALIZATION_PADRAO.
        /// </summary>
        public const String STR_ALGORITMO_TRANSFORM =
            "http://www.w3.org/2001/10/xml-exc-c14n#";

        public const String WSU_ID = "wsu:id";

        public const String STR_PREFIXO_ID_BINARY_SECURYTY = "BINARYSECURIRY";

        public const String STR_PREFIXO_ID_KEYINFO = "KI-";

        public const String STR_PREFIXO_ID_SECUTIRY_TOKEN_REFERENCE = "STR";

        public const String STR_PREFIXO_ASSINATURA = "ds";

        public const String STR_TAG_INCLUSIVE_NAMESPACE = "InclusiveNamespaces";

        public const String STR_PREFIXO_INCLUSIVE_NAMESPACE = "ec";

        /// <summary>
        /// These three private constants serve only as the builder's defaults for TagXml, TagAnexo
        /// and PrefixoEnvelope.
        /// </summary>
        const String STR_SOAP_HEADER = "SOAP-ENV:Header";

        const String STR_SOAP_BODY = "SOAP-ENV:Body";

        const String STR_SOAP_PREFIXO = "SOAP-ENV";

        public const String STR_CANONICALIZATION_PADRAO = "http://www.w3.org/2001/10/xml-exc-c14n#";

        public string Digest { get; set; }

        public string Signature { get; set; }

        public string Canonicalization { get; set; }

        public string TagXml { get; set; }

        public string TagAnexo { get; set; }

        public string PrefixoEnvelope { get; set; }

    }
}
