/*
 * Internal string codes for event fee registry events: admission registered, termination
 * registered and admission cancelled.
 */
namespace atendimento.Banking.Others
{
    internal static class GeneralServicesConstants
    {
        // Event Fee Registry
        public const string AdmissionRegistered = "ADMISSION_REGISTERED";
        public const string TerminationRegistered = "TERMINATION_REGISTERED";
        public const string AdmissionCancelled = "ADMISSION_CANCELLED";
    }
}
