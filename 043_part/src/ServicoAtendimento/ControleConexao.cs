/*
 * Static run flag and interval shared by both connector types.
 */
namespace ServicoAtendimento
{
    public static class ControleConexao
    {
        public static long Intervalo = 60L;

        public static bool EmExecucao = false;
    }
}
