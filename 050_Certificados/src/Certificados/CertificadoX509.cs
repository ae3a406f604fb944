/*
 * Wraps an X509Certificate2 and copies its main fields into plain properties that
 * ControleCertificados and its callers read, such as the names used for lookup and the end of
 * validity used for the expiry check.
 */
using System;
using System.Security.Cryptography.X509Certificates;
namespace Certificados
{
    public class CertificadoX509
    {
        public int versao { get; set; }
        public string nome { get; set; }
        public string assinatura { get; set; }
        public string numeroSerial { get; set; }
        public string nomeAmigavel { get; set; }
        public string nomeFornecedor { get; set; }
        public string nomeAlgoritmoAssinatura { get; set; }
        public DateTime validadeFinal { get; set; }
        public DateTime validadeInicial { get; set; }
        public X509Certificate2 x509Certificate { get; set; }

        public CertificadoX509(X509Certificate2 x509Certificate)
        {
            this.x509Certificate = x509Certificate;
            // An exception while reading stops the copying silently, and fields not yet set keep
            // their defaults. For example, validadeFinal then stays DateTime.MinValue.
            try
            {
                this.versao = this.x509Certificate.Version;
                // GetNameInfo with false reads the subject and with true the issuer, giving nome
                // and nomeFornecedor; assinatura below receives the thumbprint.
                this.nome = this.x509Certificate.GetNameInfo(X509NameType.SimpleName, false);
                this.assinatura = this.x509Certificate.Thumbprint;
                this.numeroSerial = this.x509Certificate.SerialNumber;
                this.nomeAmigavel = this.x509Certificate.FriendlyName;
                this.nomeFornecedor = this.x509Certificate.GetNameInfo(X509NameType.SimpleName, true);
                this.nomeAlgoritmoAssinatura = this.x509Certificate.SignatureAlgorithm.FriendlyName;
                this.validadeFinal = this.x509Certificate.NotAfter;
                this.validadeInicial = this.x509Certificate.NotBefore;
            }
            catch { }

        }
    }
}
