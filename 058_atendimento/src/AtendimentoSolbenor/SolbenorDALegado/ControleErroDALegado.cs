/*
 * Process-wide static error state for the legacy path; the legacy request controllers set
 * ibOcorreuErroLogin here.
 */
namespace atendimento.AtendimentoSolbenor.SolbenorDALegado
{
    public static class ControleErroDALegado
    {
        public static bool ibOcorreuErroInternet { get; set; }
        public static bool ibOcorreuErroLogin { get; set; }
        public static bool ibOcorreuErroPing { get; set; }
        public static string isErroLogin { get; set; }
    }
}
