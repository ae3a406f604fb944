using System.Security.Cryptography.X509Certificates;

namespace DorleVex
{
    /// <summary>
    /// The company a batch belongs to (Lote.Empresa): its certificate; without one its notes are
    /// concluded locally. Written from its caller.
    /// </summary>
    public class Empresa
    {
        public X509Certificate2 Certificado { get; set; }
    }
}
