using System;
using System.Threading;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace 꽀
{
    /// <summary>
    /// The service's execution (the counterpart of the window's ControleServico, 058): connects to
    /// the data source the agent is set to, starts the workers of the active execution groups
    /// through IntegrationWorkerManager and, a while later, the banking integration workers; stops
    /// them all again. The connection and the mono-user flag are what the manager reads from it.
    /// </summary>
    public class ExecucaoServico
    {
        /// <summary>
        /// How long the banking integration waits after the groups' workers start (the manager asks
        /// for a delay): one minute, the shortest cycle of a group (GEATENDIMENTOGRUPOEXECUCAO.MINUTOS).
        /// </summary>
        public static readonly TimeSpan AtrasoIntegracaoBancaria = TimeSpan.FromMinutes(1);

        /// <summary>The service's connection, which the manager and its control threads use.</summary>
        public MultiConexaoSybase Conexao = new MultiConexaoSybase();

        /// <summary>Workers take turns on one action (data-center mode), as the window's ibMonoUsuario.</summary>
        public bool MonoUsuario;

        /// <summary>True while the service runs (set by the service around start and stop).</summary>
        public bool ExecutandoServico;

        private IntegrationWorkerManager gerenciador;
        private CancellationTokenSource cancelamentoBancario;
        private Thread threadBancaria;

        /// <summary>
        /// Connects and starts the workers. Any failure stops what was started and returns Error
        /// (AppAbort when a thread could not start).
        /// </summary>
        public InitializationReturn IniciarProcesso()
        {
            InitializationReturn retorno;
            try
            {
                this.MonoUsuario = EventLogServico.DataCenter;
                this.Conexao.IsDataCenter = EventLogServico.DataCenter;
                this.Conexao.Conectar(FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), "TorreTro");

                this.gerenciador = new IntegrationWorkerManager(this);
                retorno = this.gerenciador.Initialize();
                if (retorno == InitializationReturn.Success)
                {
                    this.IniciarIntegracaoBancaria();
                }
            }
            catch (Exception ex)
            {
                EventLogServico.IncluirLog("Erro ao iniciar a transmissão: " + ex.Message, Thread.CurrentThread.Name, "TorreTro", "Erro", null);
                retorno = InitializationReturn.Error;
            }

            if (retorno != InitializationReturn.Success)
            {
                this.InterromperProcesso();
            }
            return retorno;
        }

        /// <summary>
        /// Stops the banking integration (or its pending start) and the groups' workers, waits for
        /// them, and closes the connection.
        /// </summary>
        public void InterromperProcesso()
        {
            if (this.cancelamentoBancario != null)
            {
                this.cancelamentoBancario.Cancel();
                this.threadBancaria?.Join();
                this.cancelamentoBancario = null;
                this.threadBancaria = null;
            }

            if (this.gerenciador != null)
            {
                this.gerenciador.StopIntegrationBanking();
                this.gerenciador.Stop();
                this.gerenciador = null;
            }

            try
            {
                this.Conexao.Desconectar();
            }
            catch (Exception)
            {
            }
        }

        private void IniciarIntegracaoBancaria()
        {
            CancellationTokenSource cancelamento = new CancellationTokenSource();
            IntegrationWorkerManager manager = this.gerenciador;
            this.cancelamentoBancario = cancelamento;
            this.threadBancaria = new Thread(() =>
            {
                if (!cancelamento.Token.WaitHandle.WaitOne(AtrasoIntegracaoBancaria))
                {
                    manager.InitializeIntegrationBanking(this.Conexao);
                }
            });
            this.threadBancaria.Name = "IntegracaoBancaria";
            this.threadBancaria.IsBackground = true;
            this.threadBancaria.Start();
        }
    }
}
