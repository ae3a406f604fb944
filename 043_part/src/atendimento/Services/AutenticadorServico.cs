using ConexoesDBODBC.Sybase;

namespace atendimento.Services
{
    /// <summary>The service's authenticator on its control database: the access key of the stored access data (hidden).</summary>
    public class AutenticadorServico
    {
        private readonly MultiConexaoSybase conexao;

        public AutenticadorServico(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public string ObterChaveAcesso()
        {
            return TextosInicializacao.ChaveAcesso();
        }
    }
}
