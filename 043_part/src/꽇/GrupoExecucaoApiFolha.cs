/*
 * Runs a payroll import worker. ProcessoThread first connects through the base class, then opens
 * its own Sybase connection tagged "Folha" and calls NucleoProcessoThread, either once or in a
 * loop until a stop is requested. Each pass builds a PayrollEntryImporter on that connection, runs
 * Import with the shared Argumento and logs any exception. It then sleeps for a
 * registry-configured number of minutes in one-second steps, so a stop request is noticed within
 * about a second.
 */
using atendimento;
using atendimento.Enums;
using System;
using System.Threading.Tasks;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using Microsoft.Win32;
using 꼻;
using 꽀;
using 꽒;
using 꽫;
using 꽷;

namespace 꽇
{
	public class GrupoExecucaoApiFolha : IntegrationWorker
	{
		private MultiConexaoSybase conexao;

		private readonly ListaContasIntegracao verificador;

		public MultiConexaoSybase 꾉()
		{
			return conexao;
		}

		public void 꽀(MultiConexaoSybase valor)
		{
			conexao = valor;
		}

		public GrupoExecucaoApiFolha()
		{
			verificador = new ListaContasIntegracao();
		}

		protected override void ProcessoThread()
		{
			try
			{
				// The base-class connection check must succeed first; the private ConectarBanco
				// below opens the separate connection that the importer uses.
				if (((ThreadAcaoBase)this).ConectarBanco())
				{
					Inicializa();
					if (ConectarBanco())
					{
						verificador.꽀(꾉(), 0, true);
						// When ControleFalha() is true the routine runs once; otherwise it repeats until a
						// stop is requested.
						if (Argumento.ControleFalha())
						{
							NucleoProcessoThread();
						}
						else
						{
							while (!Argumento.Parado())
							{
								NucleoProcessoThread();
							}
						}
					}
					ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);
					FecharConexao(Conexao);
					FecharConexao(꾉());
				}
			}
			catch (Exception e)
			{
				LogGeral.GravarLog("DAT" + e.Message, 1L, 0L, SolutionCodes.None);
			}
			finally
			{
				// This runs even after an exception, so both connections are closed and the
				// integration-sent flag is cleared however the thread ends.
				FecharConexao(Conexao);
				if (꾉() != null)
				{
					FecharConexao(꾉());
				}
				Argumento.DefinirIntegracaoEnviada(false);
			}
		}

		protected override GeneralReturns NucleoProcessoThread()
		{
			try
			{
				PayrollEntryImporter lDeRotina = new PayrollEntryImporter(꾉());
				lDeRotina.Import(Argumento);
			}
			catch (Exception e)
			{
				LogGeral.GravarLog("DAT" + e.Message, 1L, 0L, SolutionCodes.None);
			}
			finally
			{
				// Waiting in finally means a failed import still sleeps the full interval instead
				// of retrying at once.
				Aguardar();
			}
			return GeneralReturns.Success;
		}

		private bool ConectarBanco()
		{
			// A new connection object replaces the previous one on every call, and a failure in
			// Conectar is reported only as false.
			this.꽀(new MultiConexaoSybase());
			try
			{
				this.꾉().Conectar(FonteDadosServico.NomeConexao(), 꼻꼟.꽀(), 꼻꼟.꽫(), "Folha");
				this.꾉().IsDataCenter = EventLogServico.DataCenter;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private void FecharConexao(MultiConexaoSybase conexaoAberta)
		{
			((ConexaoDBODBC)conexaoAberta).Desconectar();
		}

		protected override void Aguardar()
		{
			long num = ObterIntervalo();
			ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WaitingSleep);
			for (int i = 0; i < num; i++)
			{
				if (Argumento.Parado())
				{
					break;
				}
				Task.Delay(TimeSpan.FromSeconds(1.0)).Wait();
			}
			ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
		}

		private long ObterIntervalo()
		{
			// The interval is in minutes: 60 when the registry key is absent, and 30 when the
			// value is missing or not a number. For example, a value of 5 gives 300 one-second
			// waits in Aguardar.
			long result = 60L;
			try
			{
				RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\onvio\\Configuracao_Banco_Dados\\");
				if (registryKey != null)
				{
					result = long.Parse(registryKey.GetValue("IntervaloGerarServicoGenerico").ToString() ?? "30");
				}
			}
			catch (Exception)
			{
				result = 30L;
			}
			return result * 60;
		}
	}
}
