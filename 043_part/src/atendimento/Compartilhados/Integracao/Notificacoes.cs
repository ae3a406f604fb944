/*
 * Holds the event type strings for registered admissions, registered terminations and cancelled
 * admissions.
 */
namespace atendimento.Compartilhados.Integracao
{
    internal static class Notificacoes
    {
        public const string AdmissaoRegistrada = "ADMISSION_REGISTERED";
        public const string DesligamentoRegistrado = "TERMINATION_REGISTERED";
        public const string AdmissaoCancelada = "ADMISSION_CANCELLED";
    }
}
