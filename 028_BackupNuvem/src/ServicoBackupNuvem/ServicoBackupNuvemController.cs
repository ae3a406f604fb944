using System;
using System.Data.Odbc;
using System.Windows.Forms;
using System.ServiceProcess;
using BackupNuvem;
using BackupNuvem.Banco;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.ConexoesDBBase;
using a;

namespace ServicoBackupNuvem
{
	/// <summary>
	/// Starts and stops the backup run either through the Windows service or in-process through
	/// Sessao, depending on UtilityGeral.IsServico.
	/// </summary>
	public class ServicoBackupNuvemController
	{
		public const string NomeServico = "ServicoBackupNuvem";

		public const int ErroAcessoNegado = 5;

		public const int ErroLogonServico = 1069;

		private ServiceController servico;

		private 꺣 acessoDados;

		public ServicoBackupNuvemController(꺣 acessoDados)
		{
			this.acessoDados = acessoDados;
		}

		/// <summary>
		/// Asking to start while already running counts as success, so repeated clicks are
		/// harmless.
		/// </summary>
		public 꺙 IniciarServico()
		{
			꺙 retorno = new 꺙();
			if (IsParado())
			{
				if (UtilityGeral.IsServico)
				{
					retorno = Iniciar();
				}
				else
				{
					retorno = Sessao.Iniciar();
				}
			}
			else
			{
				retorno.껨껴 = true;
			}
			return retorno;
		}

		public 꺙 PararServico()
		{
			꺙 retorno = new 꺙();
			if (IsExecutando())
			{
				// When acessoDados.껂() reports true the run is not stopped and the result carries
				// the two messages set below instead.
				if (!acessoDados.껂())
				{
					if (UtilityGeral.IsServico)
					{
						retorno = Parar();
					}
					else
					{
						retorno = Sessao.Finalizar();
					}
				}
				else
				{
					retorno.껨껿 = m.꺱();
					retorno.껨껪 = m.껤();
				}
			}
			else
			{
				retorno.껨껴 = true;
			}
			return retorno;
		}

		public bool IsExecutando()
		{
			bool executando;
			if (UtilityGeral.IsServico)
			{
				// servico stays null until Inicializar succeeds, and an uninitialized controller
				// reports not running.
				if (servico != null)
				{
					executando = IsStatusExecutando();
				}
				else
				{
					executando = false;
				}
			}
			else
			{
				executando = Sessao.EmExecucao;
			}
			return executando;
		}

		public bool IsParado()
		{
			bool parado;
			if (UtilityGeral.IsServico)
			{
				if (servico != null)
				{
					parado = IsStatusParado();
				}
				else
				{
					// With no controller yet the service is treated as stopped, so IniciarServico
					// will try Iniciar and fail inside its catch.
					parado = true;
				}
			}
			else
			{
				parado = !Sessao.EmExecucao;
			}
			return parado;
		}

		public 꺙 VerificarServicoInstalado()
		{
			꺙 retorno = new 꺙();
			ServiceController[] services = ServiceController.GetServices();
			foreach (ServiceController item in services)
			{
				// The whole list is scanned because ServiceController has no lookup that reports
				// absence without throwing.
				if (꺤.꺢(item.ServiceName, m.껄()) == 0)
				{
					retorno.껨껴 = true;
					break;
				}
			}
			if (!retorno.껨껴)
			{
				retorno = UtilityMensagem.RetornarErro(Sessao.Conexao, m.껼());
			}
			return retorno;
		}

		/// <summary>
		/// Only builds the controller once the service is known to be installed, so servico is
		/// never bound to a missing name.
		/// </summary>
		public 꺙 Inicializar()
		{
			꺙 retorno = VerificarServicoInstalado();
			if (retorno.껨껴)
			{
				retorno = CriarController();
			}
			return retorno;
		}

		private 꺙 CriarController()
		{
			꺙 retorno = new 꺙();
			try
			{
				servico = new ServiceController(m.껄());
				retorno.껨껴 = true;
			}
			catch (Exception ex)
			{
				retorno = UtilityMensagem.RetornarErro(Sessao.Conexao, m.껶(), ex);
			}
			return retorno;
		}

		private 꺙 Iniciar()
		{
			꺙 retorno;
			try
			{
				// The same validations as the desktop run happen here before the service is asked
				// to start, so a failing check never starts it.
				retorno = Sessao.Validar();
				if (retorno.껨껴)
				{
					servico.Start();
					retorno = new 꺙(true);
				}
			}
			catch (Exception ex)
			{
				retorno = UtilityMensagem.RetornarErro(Sessao.Conexao, m.껵(), ex);
				// Start wraps the Windows error in an InvalidOperationException, so the native
				// code is read from InnerException.
				if (ex.InnerException != null && ex.InnerException is System.ComponentModel.Win32Exception)
				{
					switch (((System.ComponentModel.Win32Exception)ex.InnerException).NativeErrorCode)
					{
					// Error 5, matching ErroAcessoNegado, is flagged with code -4 for the caller.
					case 5:
						retorno.껨껚 = -4;
						break;
					// Error 1069, matching ErroLogonServico, replaces the user message with a
					// specific one.
					case 1069:
						retorno.껨껿 = m.껒();
						break;
					}
				}
			}
			return retorno;
		}

		private 꺙 Parar()
		{
			꺙 retorno = new 꺙();
			try
			{
				servico.Stop();
				retorno = new 꺙(true);
			}
			catch (Exception ex)
			{
				retorno = UtilityMensagem.RetornarErro(Sessao.Conexao, m.껉(), ex);
			}
			return retorno;
		}

		private bool IsStatusExecutando()
		{
			return ObterStatus() == ServiceControllerStatus.Running;
		}

		private bool IsStatusParado()
		{
			return ObterStatus() == ServiceControllerStatus.Stopped;
		}

		private ServiceControllerStatus ObterStatus()
		{
			// Refresh is needed because Status is cached from the last query and would otherwise
			// be stale.
			servico.Refresh();
			return servico.Status;
		}
	}
}
