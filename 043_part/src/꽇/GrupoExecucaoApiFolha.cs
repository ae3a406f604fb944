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

		private readonly 꼻꼵 verificador;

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
			verificador = new 꼻꼵();
		}

		protected override void 꽀()
		{
			try
			{
				if (((ThreadAcaoBase)this).꾉())
				{
					꽫();
					if (ConectarBanco())
					{
						verificador.꽀(꾉(), 0, true);
						// When 꽰() is true the routine runs once; otherwise it repeats until a
						// stop is requested.
						if (꽰꼛.ControleFalha())
						{
							꼻();
						}
						else
						{
							while (!꽰꼛.Parado())
							{
								꼻();
							}
						}
					}
					꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.Stopped);
					FecharConexao(꽰꼸);
					FecharConexao(꾉());
				}
			}
			catch (Exception e)
			{
				꽰꽁.GravarLog("DAT" + e.Message, 1L, 0L, SolutionCodes.None);
			}
			finally
			{
				FecharConexao(꽰꼸);
				if (꾉() != null)
				{
					FecharConexao(꾉());
				}
				// The flag is reset on every exit path, including after an exception.
				꽰꼛.DefinirIntegracaoEnviada(false);
			}
		}

		protected override GeneralReturns 꼻()
		{
			try
			{
				PayrollEntryImporter lDeRotina = new PayrollEntryImporter(꾉());
				lDeRotina.Import(꽰꼛);
			}
			catch (Exception e)
			{
				꽰꽁.GravarLog("DAT" + e.Message, 1L, 0L, SolutionCodes.None);
			}
			finally
			{
				// The interval wait runs in finally, so a failed run still pauses before the next
				// one.
				꼨();
			}
			return GeneralReturns.Success;
		}

		private bool ConectarBanco()
		{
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

		protected override void 꼨()
		{
			long num = ObterIntervalo();
			꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.WaitingSleep);
			// Sleeping in one-second steps lets a stop request end the wait within about a second.
			for (int i = 0; i < num; i++)
			{
				if (꽰꼛.Parado())
				{
					break;
				}
				Task.Delay(TimeSpan.FromSeconds(1.0)).Wait();
			}
			꽰꽳.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
		}

		private long ObterIntervalo()
		{
			// With no registry key the wait is 60 minutes, i.e. 3600 seconds after the final
			// multiplication.
			long result = 60L;
			try
			{
				RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\onvio\\Configuracao_Banco_Dados\\");
				if (registryKey != null)
				{
					// A missing value makes ToString throw, and a non-numeric value makes Parse
					// throw; both fall to the catch and give 30 minutes (1800 s).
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
