using ConexoesDBODBC.Sybase;

namespace atendimento.Services
{
    /// <summary>
    /// The manager the plain service start (LauncherThread) runs the service's work through: the
    /// service's IntegrationWorkerManager, under a controller (꽀.ExecucaoServico) on the start's control
    /// database, so it starts the workers of the active execution groups. The authenticator gives
    /// the access key the start loads its access data with.
    /// </summary>
    public class DMPServiceManager
    {
        private MultiConexaoSybase conexao;
        private global::꽀.IntegrationWorkerManager gerenciador;

        public AutenticadorServico Autenticador { get; set; }

        public void Initialize(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void Execute()
        {
            global::꽀.ExecucaoServico controlador = new global::꽀.ExecucaoServico();
            controlador.Conexao = this.conexao;
            controlador.MonoUsuario = global::꽀.EventLogServico.DataCenter;
            this.gerenciador = new global::꽀.IntegrationWorkerManager(controlador);
            this.gerenciador.Initialize(this.conexao);
        }
    }
}
