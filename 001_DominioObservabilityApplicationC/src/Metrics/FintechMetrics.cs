/*
 * Exposes two dotted metric names as const strings, which are inlined into calling assemblies at
 * compile time.
 */
namespace Dominio.Observability.ApplicationCore.DomainModel.Metrics
{
    public static class FintechMetrics
    {
        public const string ContaRecebidaDominioTotal = "fintech.conta.recebida_dominio.total";

        public const string ContabilidadeDigitalAtivada = "fintech.contabilidade_digital.ativada.total";
    }
}
