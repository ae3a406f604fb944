using System.Data;
using System.Threading;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Services
{
    /// <summary>
    /// The initial load the plain service start runs after its checks: the pre-load check (a row
    /// of its query means the load may run), the load on a thread of its own, and its stop, wait
    /// and release at shutdown. Its query and command are hidden in the start's text table.
    /// </summary>
    public class ExecutadorCargaInicial
    {
        private readonly LauncherThread launcher;
        private Thread thread;
        private volatile bool parar;

        public ExecutadorCargaInicial(LauncherThread launcher)
        {
            this.launcher = launcher;
        }

        public InitializationReturn ValidarPreCarga()
        {
            ODBCManager consulta = new ODBCManager { CommandModel = TextosInicializacao.ConsultaPreCarga(), TableName = TextosInicializacao.TabelaPreCarga() };
            using (DataTable tabela = this.launcher.bancoControle.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0 ? InitializationReturn.Success : InitializationReturn.Error;
            }
        }

        public InitializationReturn Iniciar(MultiConexaoSybase conexao)
        {
            this.parar = false;
            this.thread = new Thread(() =>
            {
                if (!this.parar)
                {
                    conexao.ExecuteCommand(new ODBCManager { CommandModel = TextosInicializacao.ComandoCargaInicial() }, false);
                }
            });
            this.thread.Name = TextosInicializacao.NomeThreadCargaInicial();
            this.thread.IsBackground = true;
            this.thread.Start();
            return InitializationReturn.Success;
        }

        public void Parar()
        {
            this.parar = true;
        }

        public void AguardarTermino()
        {
            this.thread?.Join();
        }

        public void Finalizar()
        {
            this.thread = null;
        }
    }
}
