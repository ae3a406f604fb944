/*
 * Reads command-line arguments into static connection names, a configuration id and execution
 * parameters, then builds the window. When the form is first shown, it connects two database
 * connections and checks a run-count limit through the control connection. It then sets the
 * web-service and temporary-directory settings from the environment type and starts the
 * processor's gerenciar method on a background thread. A four-second timer watches that thread and
 * stops and closes the form once the thread has ended. Stopping sets a stop flag in the shared
 * parameters, waits for the thread while pumping UI messages, then disconnects.
 */
namespace Agente_comunicacao
{
	using 궊;
	using a;
	using atendimento.Enums;
	using ConexoesDBODBC.Sybase;
	using ConexoesDBODBC.Util;
	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Threading;
	using System.Timers;
	using System.Windows.Forms;

	public class FormAgente : Form
	{
		/// <summary>
		/// Upper bound for the count that PodeExecutar reads. A count of 5 still allows the run,
		/// and 6 blocks it.
		/// </summary>
		private const int MaximoExecucoes = 5;

		private bool isDataCenter;

		private int idConfiguracao;

		/// <summary>
		/// Set by the first close request. Any later close request is then cancelled in
		/// FormAgente_FormClosing.
		/// </summary>
		private bool fechando;

		/// <summary>
		/// True only while Parar waits for the worker thread. Closing is cancelled during that
		/// time.
		/// </summary>
		private bool parando;

		private Thread threadProcessamento;

		private atendimento.ESocialGerenciar processador;

		private IContainer components;

		private Button btnParar;

		public RichTextBox rtbLog;

		public ConexoesDBODBC.MultiConexaoSybase conexaoBase = new ConexoesDBODBC.MultiConexaoSybase();

		public ConexoesDBODBC.MultiConexaoSybase conexaoControle = new ConexoesDBODBC.MultiConexaoSybase();

		private ParametrosExecucaoESocial parametros = new ParametrosExecucaoESocial();

		/// <summary>
		/// Elapsed fires on a thread-pool thread, not the UI thread, every 4000 ms once started.
		/// </summary>
		private readonly System.Timers.Timer timerMonitor = new System.Timers.Timer(4000.0);

		/// <summary>
		/// Static so the constructor can store the connection name before any connection exists,
		/// and Conectar can read it later. Both holders receive the same argument value.
		/// </summary>
		public static class ParametrosConexaoBase
		{
			private static string dsn;

			public static string Dsn
			{
				get { return dsn; }
				set { dsn = value; }
			}
		}

		public static class ParametrosConexaoControle
		{
			private static string dsn;

			public static string Dsn
			{
				get { return dsn; }
				set { dsn = value; }
			}
		}

		public ParametrosExecucaoESocial Parametros
		{
			get { return this.parametros; }
			set { this.parametros = value; }
		}

		public bool IsDataCenter
		{
			get { return this.isDataCenter; }
			set { this.isDataCenter = value; }
		}

		private int IdConfiguracao
		{
			get { return this.idConfiguracao; }
			set { this.idConfiguracao = value; }
		}

		private bool Fechando
		{
			get { return this.fechando; }
			set { this.fechando = value; }
		}

		private bool Parando
		{
			get { return this.parando; }
			set { this.parando = value; }
		}

		private Thread ThreadProcessamento
		{
			get { return this.threadProcessamento; }
			set { this.threadProcessamento = value; }
		}

		private atendimento.ESocialGerenciar Processador
		{
			get { return this.processador; }
			set { this.processador = value; }
		}

		/// <summary>
		/// Each argument is split into key and value on one separator. The key is upper-cased and
		/// trimmed, a missing value becomes an empty string, and unrecognised keys are ignored. A
		/// repeated key overwrites the earlier value, except the company list, which accumulates.
		/// </summary>
		public FormAgente(string[] args)
		{
			this.IsDataCenter = false;
			foreach (string argumento in args)
			{
				string[] partes = argumento.Split(new string[]
				{
					hj.궸굛()
				}, StringSplitOptions.None);
				string valor = string.Empty;
				if (partes.Length > 1)
				{
					valor = ((partes[1] != null) ? partes[1] : string.Empty);
				}
				string chave = partes[0].ToUpper().Trim();
				if (chave == hj.궨굟())
				{
					ParametrosConexaoBase.Dsn = valor;
					ParametrosConexaoControle.Dsn = valor;
				}
				else if (chave == hj.궨구())
				{
					int id;
					// TryParse leaves 0 when the value is not numeric, so a bad id becomes
					// configuration 0.
					int.TryParse(valor, out id);
					this.IdConfiguracao = id;
				}
				else if (chave == hj.궨굞())
				{
					int numero;
					int.TryParse(valor, out numero);
					this.Parametros.setEmpresaA3(numero);
				}
				else if (chave == hj.궨궬())
				{
					int numero;
					int.TryParse(valor, out numero);
					this.Parametros.setEspacoMinimoDisco(numero);
				}
				else if (chave == hj.궨귋())
				{
					this.IsDataCenter = true;
					atendimento.ControleEventLog.ibDataCenter = true;
				}
				else if (chave == hj.궨귒())
				{
					// Comma-separated list. "1, 2,,3" adds "1", "2", "" and "3", because each
					// piece is trimmed and empty pieces are kept.
					valor.Split(new char[]
					{
						','
					}).ToList<string>().ForEach(new Action<string>(this.AdicionarEmpresa));
				}
			}
			this.InitializeComponent();
			// Runs after InitializeComponent, which sets its own title, so this override is not
			// lost. The title changes only when no company was given.
			if (!this.Parametros.getEmpresas().Any<string>())
			{
				this.Text = hj.궨굿();
			}
		}

		private void Iniciar()
		{
			// If the connection fails, nothing else starts. The window stays open with no worker
			// thread.
			if (this.Conectar())
			{
				if (!this.PodeExecutar())
				{
					this.Desconectar();
					MessageBox.Show(hj.궨궩(), hj.귀궹(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					Environment.Exit(0);
					return;
				}
				// Must run before the processor is built, because the processor receives this same
				// parameters object.
				this.ConfigurarParametros(this.Parametros, this.IdConfiguracao);
				Control.CheckForIllegalCrossThreadCalls = false;
				this.Processador = new atendimento.ESocialGerenciar(conexaoBase, conexaoControle, this.Parametros, null);
				this.ThreadProcessamento = new Thread(new ThreadStart(this.Processador.gerenciar))
				{
					Name = hj.궨궺() + this.IdConfiguracao.ToString()
				};
				// The thread is assigned and started before the monitor, since the timer handler
				// reads its IsAlive state.
				this.ThreadProcessamento.Start();
				this.IniciarMonitor();
			}
		}

		private void IniciarMonitor()
		{
			// The handler is added on every call. Iniciar is the only caller, through the Shown
			// event.
			this.timerMonitor.Elapsed += new ElapsedEventHandler(this.timerMonitor_Elapsed);
			this.timerMonitor.AutoReset = true;
			this.timerMonitor.Interval = 4000.0;
			this.timerMonitor.Start();
		}

		private void timerMonitor_Elapsed(object sender, ElapsedEventArgs e)
		{
			// A disabled button means Parar has already run, so this path does not stop twice. The
			// thread ending on its own triggers stop and close.
			if (!this.ThreadProcessamento.IsAlive && btnParar.Enabled)
			{
				this.Parar();
				this.Close();
			}
		}

		/// <summary>
		/// Disables the button first, so further clicks and the monitor cannot re-enter. The stop
		/// is signalled only through the shared parameters object, which the processor holds. The
		/// loop polls every 500 ms and pumps messages so the window keeps responding, and
		/// connections close only after the thread ends.
		/// </summary>
		private void Parar()
		{
			btnParar.Enabled = false;
			this.Parametros.setParar(true);
			this.timerMonitor.Stop();
			btnParar.Text = hj.궨궕();
			this.Parando = true;
			while (this.ThreadProcessamento != null && this.ThreadProcessamento.IsAlive)
			{
				Application.DoEvents();
				Thread.Sleep(500);
			}
			btnParar.Text = hj.궨궃();
			this.Desconectar();
			this.Parando = false;
			// Shown only when a processor exists, its log asks for the message, and no company
			// list was passed.
			if (this.Processador != null && this.Processador.eSocialLog.ibEmitirMensagemA3 && !this.Parametros.getEmpresas().Any<string>())
			{
				MessageBox.Show(this.Processador.eSocialLog.isMensagemA3, hj.궨귃(), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Environment type 1 selects the restricted web service, group and table; any other value
		/// selects the official ones. In data-center mode, the temporary directory moves under the
		/// system temp path with a new GUID folder, so each run gets its own directory.
		/// </summary>
		private void ConfigurarParametros(ParametrosExecucaoESocial config, int id)
		{
			if (this.ObterTipoAmbiente(id) == 1)
			{
				config.setTipoWebService(atendimento.ESocialConstantes.WEB_SERVICE_RESTRITO);
				config.setCodigoGrupo(ExecutionGroup.RestrictedESocial);
				config.setCodigoTabela(TransferTables.ESocialRestrito);
				config.setURLConsulta(hj.궨궱());
				config.setURLEnvio(hj.궨궐());
			}
			else
			{
				config.setTipoWebService(atendimento.ESocialConstantes.WEB_SERVICE_OFICIAL);
				config.setCodigoGrupo(ExecutionGroup.OfficialESocial);
				config.setCodigoTabela(TransferTables.ESocialOficial);
				config.setURLConsulta(hj.궨귄());
				config.setURLEnvio(hj.궨궴());
			}
			config.setDiretorioTemporario(Environment.CurrentDirectory + hj.궨굖());
			if (atendimento.ControleEventLog.ibDataCenter)
			{
				config.setDiretorioTemporario(Path.GetTempPath() + hj.궨굖() + Guid.NewGuid().ToString() + hj.굶궽());
			}
			config.setIdConfiguracao(id);
			config.setLogA3(rtbLog);
		}

		private int ObterTipoAmbiente(int id)
		{
			int tipo;
			string comando = 궿.궍();
			ODBCManager manager = new ODBCManager()
			{
				CommandModel = comando,
				TableName = hj.궨궑()
			};
			manager.AddArgumentsValue(hj.굾(), id);
			using (DataTable tabela = conexaoControle.GetDataTable(manager, false))
			{
				// Takes the first row only. An empty result or a non-numeric value throws here.
				tipo = int.Parse(tabela.Rows[0][hj.귇궮()].ToString());
			}
			return tipo;
		}

		/// <summary>
		/// The control connection opens before the base one. Any exception from either shows a
		/// message and returns false.
		/// </summary>
		public bool Conectar()
		{
			bool conectado = true;
			try
			{
				conexaoControle.IsESocial = true;
				conexaoControle.IsDataCenter = this.IsDataCenter;
				conexaoControle.Conectar(ParametrosConexaoControle.Dsn, atendimento.DadosConexao.isUsuario, atendimento.DadosConexao.isSenha, hj.궨굣());
				conexaoBase.IsESocial = true;
				conexaoBase.IsDataCenter = this.IsDataCenter;
				conexaoBase.Conectar(ParametrosConexaoBase.Dsn, atendimento.DadosConexao.isUsuario, atendimento.DadosConexao.isSenha, hj.궨궂());
			}
			catch
			{
				MessageBox.Show(hj.궨궒(), hj.귀궹(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				conectado = false;
			}
			return conectado;
		}

		public void Desconectar()
		{
			conexaoControle.Desconectar();
			conexaoBase.Desconectar();
		}

		public bool PodeExecutar()
		{
			int execucoes;
			string comando = 궿.궫();
			ODBCManager manager = new ODBCManager()
			{
				CommandModel = comando,
				TableName = hj.궨궭()
			};
			using (DataTable tabela = conexaoControle.GetDataTable(manager, false))
			{
				// Same first-row rule as ObterTipoAmbiente: no row or a non-numeric count throws.
				execucoes = int.Parse(tabela.Rows[0][hj.궨군()].ToString());
			}
			return MaximoExecucoes >= execucoes;
		}

		private void FormAgente_Shown(object sender, EventArgs e)
		{
			// Paints the form before Iniciar's database calls block the UI thread.
			this.Refresh();
			this.Iniciar();
		}

		private void FormAgente_FormClosing(object sender, FormClosingEventArgs e)
		{
			// On the monitor path, Parar has finished and disabled the button, so Close passes
			// through here without stopping again.
			if (!this.Fechando && !this.Parando)
			{
				this.Fechando = true;
				if (btnParar.Enabled)
				{
					this.Parar();
				}
			}
			else
			{
				e.Cancel = true;
			}
		}

		private void btnParar_Click(object sender, EventArgs e)
		{
			this.Parar();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormAgente));
			this.btnParar = new Button();
			this.rtbLog = new RichTextBox();
			this.SuspendLayout();
			this.btnParar.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnParar.Location = new Point(732, 214);
			this.btnParar.Name = hj.궨귂();
			this.btnParar.Size = new Size(75, 23);
			this.btnParar.TabIndex = 0;
			this.btnParar.Text = hj.궨굢();
			this.btnParar.UseVisualStyleBackColor = true;
			this.btnParar.Click += new EventHandler(this.btnParar_Click);
			this.rtbLog.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.rtbLog.BackColor = SystemColors.ButtonFace;
			this.rtbLog.CausesValidation = false;
			this.rtbLog.Cursor = Cursors.IBeam;
			this.rtbLog.Font = new Font(hj.궨굪(), 8f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			this.rtbLog.ForeColor = Color.Black;
			this.rtbLog.Location = new Point(5, 8);
			this.rtbLog.Name = hj.궨귊();
			this.rtbLog.ReadOnly = true;
			this.rtbLog.Size = new Size(802, 199);
			this.rtbLog.TabIndex = 1;
			this.rtbLog.Text = hj.굘귆();
			this.rtbLog.WordWrap = false;
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.ButtonFace;
			this.ClientSize = new Size(812, 241);
			this.Controls.Add(this.btnParar);
			this.Controls.Add(this.rtbLog);
			this.Icon = (Icon)resources.GetObject(hj.궨궇());
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = hj.궨궀();
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = hj.궨굵();
			this.FormClosing += new FormClosingEventHandler(this.FormAgente_FormClosing);
			this.Shown += new EventHandler(this.FormAgente_Shown);
			this.ResumeLayout(false);
		}

		private void AdicionarEmpresa(string empresa)
		{
			// Adds to the list that Parar and the constructor check with Any.
			this.Parametros.getEmpresas().Add(empresa.Trim());
		}
	}
}
