using TorreTro.Modelo;

namespace TorreTro.Executor
{
    /// <summary>
    /// The shapes of the solution test payload (TesteSolucoes imports them with using static):
    /// Teste.STokTesteSolucao for a record that is a solution and Teste.STokTesteNaoSolucao for one
    /// that is not; both carry the StrERP fields.
    /// </summary>
    public static class ExecutorTesteEstrutura
    {
        public static class Teste
        {
            public class STokTesteSolucao : StrERP
            {
            }

            public class STokTesteNaoSolucao : StrERP
            {
            }
        }
    }
}
