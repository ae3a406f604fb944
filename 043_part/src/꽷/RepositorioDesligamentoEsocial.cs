using ConexoesDBODBC.Sybase;

namespace 꽷
{
    /// <summary>
    /// Written from its caller (CargaDesligamentoEsocial, through 꽀.ProcessadorDecisoesDesligamento): the repository of the
    /// eSocial dismissal decisions, over the run's connection (꽀()). No other member of it is
    /// called in the checkout.
    /// </summary>
    public class RepositorioDesligamentoEsocial
    {
        private readonly MultiConexaoSybase conexao;

        public RepositorioDesligamentoEsocial(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public MultiConexaoSybase 꽀()
        {
            return this.conexao;
        }
    }
}
