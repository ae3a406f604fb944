/*
 * Exposes one dotted metric name as a compile-time constant string.
 */
namespace Dominio.Observability.ApplicationCore.DomainModel.Metrics
{
    public static class CertificadoMetrics
    {
        public const string ImportacaoCertificadoTotal = "contabil.certificado.importacao.total";
    }
}
