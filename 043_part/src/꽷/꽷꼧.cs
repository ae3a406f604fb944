using ConexoesDBODBC.Sybase;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (CargaDesligamentoEsocial, through 꽀.꾄): the repository of the
    /// eSocial dismissal decisions, over the run's connection (꽀()). No other member of it is
    /// called in the checkout.
    /// </summary>
    public class 꽷꼧
    {
        private readonly MultiConexaoSybase conexao;

        public 꽷꼧(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public MultiConexaoSybase 꽀()
        {
            return this.conexao;
        }
    }
}
