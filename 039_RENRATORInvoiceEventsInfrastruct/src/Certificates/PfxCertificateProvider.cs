/*
 * Loads a PKCS#12 certificate for the event pipeline, so callers get either a certificate that is
 * not yet expired or an exception. It rejects a blank path, a null password, any extension other
 * than .pfx or .p12, a missing file and an expired certificate.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.Certificates
{
    public class PfxCertificateProvider : ICertificateProvider
    {
        public X509Certificate2 Load(string path, string password)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("Certificate path cannot be null or empty.", nameof(path));
            }

            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            // The comparison ignores case, so "CERT.PFX" passes; a path with no extension gives an
            // empty string and is rejected.
            string extension = Path.GetExtension(path)?.ToLowerInvariant();
            if (extension != ".pfx" && extension != ".p12")
            {
                throw new ArgumentException("Only PFX/P12 certificate files are supported (A1). A3 certificates are not supported.", nameof(path));
            }

            if (!File.Exists(path))
            {
                throw new FileNotFoundException("Certificate file not found.", path);
            }

            // MachineKeySet keeps the private key in the machine key store rather than the user
            // profile, and Exportable lets the key be exported later.
            var certificate = new X509Certificate2(
                path,
                password,
                X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable);

            // NotAfter is reported in local time, so it is compared with DateTime.Now rather than
            // UTC.
            if (certificate.NotAfter < DateTime.Now)
            {
                throw new InvalidOperationException(
                    $"Certificado expirado em {certificate.NotAfter:yyyy-MM-dd}. Um certificado A1 valido e necessario.");
            }

            return certificate;
        }
    }
}
