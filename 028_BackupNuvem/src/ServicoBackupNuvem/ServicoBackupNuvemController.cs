/*
 * Starts, stops and queries the backup run in one of two ways, chosen by
 * DadosAplicacao.ibModoServico: through a ServiceController for the installed Windows service, or
 * through ControleThreads in this process. In service mode, Inicializar must succeed first because
 * it creates the servico field. Until then the run is reported as stopped and not running, and a
 * start attempt fails inside Iniciar's catch. Start and stop report their outcome as a Retorno.
 */
using System;
using System.Data.Odbc;
using System.Windows.Forms;
using System.ServiceProcess;
using BackupNuvem;
using BackupNuvem.Banco;
using BackupNuvem.Comum;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.ConexoesDBBase;
using a;

namespace ServicoBackupNuvem
{
	/// <summary>
	/// Starts and stops the backup run either through the Windows service or in-process through
	/// Sessao, depending on DadosAplicacao.ibModoServico.
	/// </summary>
	public class ServicoBackupNuvemController
	{
		public const string NomeServico = "ServicoBackupNuvem";

		public const int ErroAcessoNegado = 5;

		public const int ErroLogonServico = 1069;

		private ServiceController servico;

		private ControleBanco acessoDados;

		public ServicoBackupNuvemController(ControleBanco acessoDados)
		{
			this.acessoDados = acessoDados;
		}

		/// <summary>
		/// Any service status other than Stopped, such as a pending start, counts as already
		/// started, and the method returns ibSucesso true without doing anything.
		/// </summary>
		public Retorno IniciarServico()
		{
			Retorno retorno = new Retorno();
			if (IsParado())
			{
				if (DadosAplicacao.ibModoServico)
				{
					retorno = Iniciar();
				}
				else
				{
					retorno = ControleThreads.iniciarProcesso();
				}
			}
			else
			{
				retorno.ibSucesso = true;
			}
			return retorno;
		}

		/// <summary>
		/// Only a Running status, or a started process, leads to a stop. Every other state returns
		/// ibSucesso true unchanged.
		/// </summary>
		public Retorno PararServico()
		{
			Retorno retorno = new Retorno();
			if (IsExecutando())
			{
				// When acessoDados.verificarBackupEmExecucao() reports true the run is not stopped and the result carries
				// the two messages set below instead.
				if (!acessoDados.verificarBackupEmExecucao())
				{
					if (DadosAplicacao.ibModoServico)
					{
						retorno = Parar();
					}
					else
					{
						retorno = ControleThreads.interromperProcesso();
					}
				}
				else
				{
					retorno.isMensagemRetorno = m.꺱();
					retorno.isSolucaoOnline = m.껤();
				}
			}
			else
			{
				retorno.ibSucesso = true;
			}
			return retorno;
		}

		/// <summary>
		/// In service mode, IsExecutando and IsParado are not opposites. During StartPending or
		/// StopPending both return false, because each checks one exact status.
		/// </summary>
		public bool IsExecutando()
		{
			bool executando;
			if (DadosAplicacao.ibModoServico)
			{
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
				executando = ControleThreads.ibProcessoIniciado;
			}
			return executando;
		}

		public bool IsParado()
		{
			bool parado;
			if (DadosAplicacao.ibModoServico)
			{
				if (servico != null)
				{
					parado = IsStatusParado();
				}
				else
				{
					parado = true;
				}
			}
			else
			{
				parado = !ControleThreads.ibProcessoIniciado;
			}
			return parado;
		}

		/// <summary>
		/// Scans every installed service for a name matching m.껄(). If none matches, an error is
		/// logged against ControleThreads.iConexao and returned.
		/// </summary>
		public Retorno VerificarServicoInstalado()
		{
			Retorno retorno = new Retorno();
			ServiceController[] services = ServiceController.GetServices();
			foreach (ServiceController item in services)
			{
				if (Utils.compararString(item.ServiceName, m.껄()) == 0)
				{
					retorno.ibSucesso = true;
					break;
				}
			}
			if (!retorno.ibSucesso)
			{
				retorno = ControleLog.novoRetornoErroComLog(ControleThreads.iConexao, m.껼());
			}
			return retorno;
		}

		public Retorno Inicializar()
		{
			Retorno retorno = VerificarServicoInstalado();
			if (retorno.ibSucesso)
			{
				retorno = CriarController();
			}
			return retorno;
		}

		private Retorno CriarController()
		{
			Retorno retorno = new Retorno();
			try
			{
				servico = new ServiceController(m.껄());
				retorno.ibSucesso = true;
			}
			catch (Exception ex)
			{
				retorno = ControleLog.novoRetornoErroComLog(ControleThreads.iConexao, m.껶(), ex);
			}
			return retorno;
		}

		/// <summary>
		/// ControleThreads.validarInicializacao must succeed before Start is called. Start returns
		/// without waiting for the service to reach Running.
		/// </summary>
		private Retorno Iniciar()
		{
			Retorno retorno;
			try
			{
				retorno = ControleThreads.validarInicializacao();
				if (retorno.ibSucesso)
				{
					servico.Start();
					retorno = new Retorno(true);
				}
			}
			catch (Exception ex)
			{
				retorno = ControleLog.novoRetornoErroComLog(ControleThreads.iConexao, m.껵(), ex);
				// Service manager failures arrive as an exception whose InnerException is a
				// Win32Exception. Code 5 (ErroAcessoNegado) sets iiCodigoAdicional to -4, and code
				// 1069 (ErroLogonServico) replaces the message.
				if (ex.InnerException != null && ex.InnerException is System.ComponentModel.Win32Exception)
				{
					switch (((System.ComponentModel.Win32Exception)ex.InnerException).NativeErrorCode)
					{
					case 5:
						retorno.iiCodigoAdicional = -4;
						break;
					case 1069:
						retorno.isMensagemRetorno = m.껒();
						break;
					}
				}
			}
			return retorno;
		}

		private Retorno Parar()
		{
			Retorno retorno = new Retorno();
			try
			{
				servico.Stop();
				retorno = new Retorno(true);
			}
			catch (Exception ex)
			{
				retorno = ControleLog.novoRetornoErroComLog(ControleThreads.iConexao, m.껉(), ex);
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

		/// <summary>
		/// Refresh is needed because ServiceController caches Status from its last query.
		/// </summary>
		private ServiceControllerStatus ObterStatus()
		{
			servico.Refresh();
			return servico.Status;
		}
	}
}
