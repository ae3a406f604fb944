using System.Threading.Tasks;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Services
{
    /// <summary>
    /// A background task of the plain service start (LauncherThread): the DMP events' processing on the control
    /// database, whose command is hidden in the start's text table.
    /// </summary>
    public class ProcessadorEventosDMP
    {
        private readonly MultiConexaoSybase conexao;

        public ProcessadorEventosDMP(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public Task ExecutarAsync()
        {
            return Task.Run(() => this.conexao.ExecuteCommand(new ODBCManager { CommandModel = TextosInicializacao.ComandoProcessamentoEventos() }, false));
        }
    }
}
