using System.Threading.Tasks;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Services
{
    /// <summary>
    /// A background task of the plain service start (LauncherThread): the events on the control
    /// database, whose command is hidden in the start's text table.
    /// </summary>
    public class ColetorEventos
    {
        private readonly MultiConexaoSybase conexao;

        public ColetorEventos(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public Task ExecutarAsync()
        {
            return Task.Run(() => this.conexao.ExecuteCommand(new ODBCManager { CommandModel = TextosInicializacao.ComandoColetaEventos() }, false));
        }
    }
}
