using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Services
{
    /// <summary>
    /// The start's initialization of the unknown DMP events on the control database, before their
    /// processing starts; its command is hidden in the start's text table.
    /// </summary>
    public class UnknownDMPEventInitialization
    {
        private readonly MultiConexaoSybase conexao;

        public UnknownDMPEventInitialization(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void Execute()
        {
            this.conexao.ExecuteCommand(new ODBCManager { CommandModel = TextosInicializacao.ComandoEventosDesconhecidos() }, false);
        }
    }
}
