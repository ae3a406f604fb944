using System.ComponentModel;
using System.Security.Principal;
using System.Threading;
using System.Diagnostics;
using System.ServiceProcess;
using System.Timers;

namespace ServicoAgendador
{
    /// <summary>
    /// Windows service that runs the scheduler loop on its own thread so OnStart can return at
    /// once.
    /// </summary>
    public class ServicoAB : ServiceBase
    {
        private thread_agendador iThreadAgendador;
        private System.ComponentModel.IContainer components = null;

		public ServicoAB()
		{
			InitializeComponent();
		}

		protected override void OnStart(string[] args)
		{
            EventLog.WriteEntry("ServicoAgendador", "inicio");

			//Inicializa uma thread que faz todo o processamento.
			Thread thread = new Thread(new ThreadStart(IniciaThread));
			thread.Start();
		}

		//Chamado quando o serviço for parado.
		protected override void OnStop()
		{
			//Informa a thread que processa que parar.
			iThreadAgendador.SetParar(true);
			// Blocks the stop until the current cycle ends, which can include a backup that is
			// still running.
			iThreadAgendador.AguardarThread();

		}

		//Inicializa thread responsavel pelo processamento.
		public void IniciaThread()
		{
			// The constructor reads every schedule from the registry once; later changes are seen
			// only after a restart.
			iThreadAgendador = new thread_agendador();

			//Tempo que a tarefa deve aguardar para executar (Em segundos).
			iThreadAgendador.SetSegundosAguardar(60);

			//Começa a executar
			iThreadAgendador.Executar();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.ServiceName = "ServicoAgendador";
		}
    }
}
