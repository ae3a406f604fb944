using ConexoesDBODBC.Sybase;

namespace 꽒
{
    /// <summary>
    /// The routine the worker 꽇.꽇꼤 runs on each pass (created on its second connection and given
    /// the job, its "DAT" entries in the log). Written from that caller: what the routine does is
    /// not in the checkout (no twin was found), so a pass does nothing and the worker goes on to its
    /// interval wait.
    /// </summary>
    public class 꽒꼹
    {
        private readonly MultiConexaoSybase conexao;

        public 꽒꼹(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void 꽀(global::꽀.꼣 tarefa)
        {
        }
    }
}
