/*
 * Static login state shared by the legacy controllers; the wait time starts at 60.
 */
namespace atendimento.AtendimentoSolbenor.SolbenorDALegado
{
    public static class DadosSessaoDALegado
    {
        public static long ilTempoEsperaMono = 60;
        public static bool ibRealizandoLogin = false;
    }
}
