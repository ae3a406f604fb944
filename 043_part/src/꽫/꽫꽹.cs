using ConexoesDBODBC.Sybase;

namespace 꽫
{
    /// <summary>
    /// The complementary data of the office that the attendance repository (AtendimentoRepositorio)
    /// carries over the same connection; nothing in the project reads from it yet.
    /// </summary>
    public class 꽫꽹
    {
        private readonly MultiConexaoSybase conexao;

        public 꽫꽹(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }
    }
}
