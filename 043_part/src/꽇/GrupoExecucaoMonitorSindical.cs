/*
 * Supervises six background loops, each running one ProcessadorMonitorSindical operation on its
 * own short-lived Sybase connection tagged "Sindicato". ExecutarAcoesRecebimento leaves the loops
 * alone while all six are running. Otherwise it stops and discards the remaining ones, then starts
 * a fresh set if the check on the main connection allows it. The shared interrompido flag tells
 * the loops to stop: it is raised before a restart and whenever a loop reports that the monitor is
 * disabled. Wait lengths come from one registry value in minutes, with per-loop defaults as the
 * fallback.
 */
using atendimento;
using atendimento.Enums;
using atendimento.Transmissao.Threads.Folha.Sindicato;
using atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using 꼻;
using 꽀;
using 꽒;
using 꽷;

namespace 꽇
{
	public class GrupoExecucaoMonitorSindical : IntegrationWorker
	{
		private MultiConexaoSybase conexao;

		private readonly ListaContasIntegracao verificador;

		private List<Task> tarefas;

		/// <summary>
		/// This flag is shared by all six loops and the restart logic; when true, every loop and
		/// every AguardarIntervalo wait finishes early.
		/// </summary>
		private bool interrompido;

		public MultiConexaoSybase 꾉()
		{
			return conexao;
		}

		public void 꽀(MultiConexaoSybase valor)
		{
			conexao = valor;
		}

		private bool Interrompido()
		{
			return interrompido;
		}

		private void DefinirInterrompido(bool valor)
		{
			interrompido = valor;
		}

		public GrupoExecucaoMonitorSindical()
		{
			verificador = new ListaContasIntegracao();
			tarefas = new List<Task>();
			this.DefinirInterrompido(false);
		}

		protected override void ProcessoThread()
		{
			try
			{
				if (ConectarBanco())
				{
					// The main connection opened here stays open for the whole base-class run, and
					// ExecutarAcoesRecebimento uses it for its check.
					base.ProcessoThread();
					this.FecharConexao(꾉());
				}
			}
			catch (Exception e)
			{
				if (꾉() != null)
				{
					LogGeral.GravarLog("Erro ao Iniciar " + e.Message, 1L, 0L, SolutionCodes.None);
					this.FecharConexao(꾉());
				}
			}
		}

		private Task IniciarTarefa(Action<ProcessadorMonitorSindical> acao, int intervaloPadrao, string nome)
		{
			return Task.Factory.StartNew(delegate
			{
				if (Thread.CurrentThread.Name == null)
				{
					Thread.CurrentThread.Name = "CuidarServiço" + nome + "_Thread";
				}
				int num = 0;
				MultiConexaoSybase multiConexaoSybase = null;
				do
				{
					try
					{
						// Each pass opens and closes its own connection, so the loops never share
						// a connection with each other or with the main one.
						multiConexaoSybase = this.CriarConexao();
						ProcessadorMonitorSindical Handle = new ProcessadorMonitorSindical(multiConexaoSybase);
						acao(Handle);
						num = 0;
						this.FecharConexao(multiConexaoSybase);
						continue;
					}
					catch (ExcecaoMonitorSindicalDesabilitado e1)
					{
						LogGeral.GravarLog(Thread.CurrentThread.Name + ":\t" + e1.Message, 1L, 0L, SolutionCodes.None);
						// Setting the shared flag stops all six loops, not only this one.
						this.DefinirInterrompido(true);
						if (multiConexaoSybase != null)
						{
							this.FecharConexao(multiConexaoSybase);
						}
						break;
					}
					catch (Exception e2)
					{
						num++;
						LogGeral.GravarLog(Thread.CurrentThread.Name + ":\t" + e2.Message, 1L, 0L, SolutionCodes.None);
						if (multiConexaoSybase != null)
						{
							this.FecharConexao(multiConexaoSybase);
						}
						// Three consecutive failures end the loop, and a successful pass resets
						// the count to zero; for example, fail, succeed, fail, fail keeps it
						// running.
						if (num >= 3)
						{
							break;
						}
						continue;
					}
					finally
					{
						if (multiConexaoSybase != null)
						{
							this.FecharConexao(multiConexaoSybase);
						}
						// This runs on every exit from the try, including break. After three
						// failures the loop still waits its interval before ending, while after
						// the disabled case the raised flag makes the wait return at once.
						this.AguardarIntervalo(intervaloPadrao);
					}
				}
				while (!Argumento.Parado() && !this.Interrompido());
			});
		}

		protected override GeneralReturns ExecutarAcoesRecebimento()
		{
			try
			{
				// A loop that has ended no longer counts as Running, so any count below six
				// restarts the whole set. Loops blocked in their one-second delays still count as
				// Running.
				if (tarefas.Count((Task Funcao) => Funcao.Status.Equals(TaskStatus.Running)) == 6)
				{
					return GeneralReturns.Success;
				}
				// Raising the flag before waiting makes the surviving loops leave their waits and
				// exit; otherwise each Wait could block for up to a full interval.
				this.DefinirInterrompido(true);
				tarefas.ForEach(delegate(Task T)
				{
					try
					{
						T.Wait();
					}
					catch (AggregateException e)
					{
						LogGeral.GravarLog("Erro ao Iniciar " + e.Message, 1L, 0L, SolutionCodes.None);
					}
					T.Dispose();
				});
				tarefas.Clear();
				this.DefinirInterrompido(false);
				ProcessadorMonitorSindical Parametros = new ProcessadorMonitorSindical(this.꾉());
				if (!Parametros.꽷())
				{
					return GeneralReturns.Success;
				}
				// The defaults are in minutes, and 1440 is one day. For example, with no registry
				// value ENVIO waits 1 × 60 = 60 one-second steps between passes.
				tarefas.Add(this.IniciarTarefa(delegate(ProcessadorMonitorSindical S)
				{
					S.꼲();
				}, 1440, ""));
				tarefas.Add(this.IniciarTarefa(delegate(ProcessadorMonitorSindical S)
				{
					S.꾅();
				}, 1, "ENVIO"));
				tarefas.Add(this.IniciarTarefa(delegate(ProcessadorMonitorSindical S)
				{
					S.꽇();
				}, 1, "CONFIRMAR_ENVIO"));
				tarefas.Add(this.IniciarTarefa(delegate(ProcessadorMonitorSindical S)
				{
					S.꼨();
				}, 1, "MONITOR_RETORNO"));
				tarefas.Add(this.IniciarTarefa(delegate(ProcessadorMonitorSindical S)
				{
					S.꽀(StatusMonitoramentoEnum.PendenteSegundoSincronismo);
				}, 10, "MONITOR_SINDICAL_PENDENTE_SEGUNDO_SINCRONISMO"));
				tarefas.Add(this.IniciarTarefa(delegate(ProcessadorMonitorSindical S)
				{
					S.꽀(StatusMonitoramentoEnum.Sucesso);
				}, 1440, "MONITOR_SINDICAL_SUCESSO"));
				return GeneralReturns.Success;
			}
			catch (Exception e)
			{
				LogGeral.GravarLog("Erro ao Iniciar " + e.Message, 1L, 0L, SolutionCodes.None);
				return GeneralReturns.None;
			}
		}

		private bool ConectarBanco()
		{
			this.꽀(new MultiConexaoSybase());
			try
			{
				this.꾉().Conectar(FonteDadosServico.NomeConexao(), 꼻꼟.꽀(), 꼻꼟.꽫(), "Sindicato");
				this.꾉().IsDataCenter = EventLogServico.DataCenter;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private MultiConexaoSybase CriarConexao()
		{
			MultiConexaoSybase multiConexaoSybase = new MultiConexaoSybase();
			multiConexaoSybase.Conectar(FonteDadosServico.NomeConexao(), 꼻꼟.꽀(), 꼻꼟.꽫(), "Sindicato");
			multiConexaoSybase.IsDataCenter = EventLogServico.DataCenter;
			return multiConexaoSybase;
		}

		private void FecharConexao(MultiConexaoSybase conexaoAberta)
		{
			((ConexaoDBODBC)conexaoAberta).Desconectar();
		}

		protected override void Aguardar()
		{
			// Unlike AguardarIntervalo, this wait ignores the interrupt flag and falls back to 30
			// minutes, which is 1800 one-second steps.
			long num = this.ObterIntervaloMinutos().GetValueOrDefault(30L) * 60;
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

		private void AguardarIntervalo(int AValorPadrao)
		{
			// A registry value overrides every loop's default, so setting it to 5 makes all six
			// loops wait 300 seconds.
			long num = this.ObterIntervaloMinutos() ?? AValorPadrao;
			long num2 = num * 60;
			ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.WaitingSleep);
			for (int i = 0; i < num2; i++)
			{
				if (Argumento.Parado() || this.Interrompido())
				{
					break;
				}
				Task.Delay(TimeSpan.FromSeconds(1.0)).Wait();
			}
			ControleStatusGrupo.AtualizarStatusGrupo(ExecutionGroupStatus.Started);
		}

		private long? ObterIntervaloMinutos()
		{
			try
			{
				RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\onvio\\Configuracao_Banco_Dados\\");
				if (registryKey != null)
				{
					// TryParse returns false for a null string, so a missing or non-numeric entry
					// yields null and the caller's default applies.
					if (!long.TryParse(registryKey.GetValue("IntervaloGerarServicoSindicatoMonitoramento")?.ToString(), out var result))
					{
						long? num = null;
						return num;
					}
					return result;
				}
			}
			catch (Exception)
			{
				return null;
			}
			return null;
		}
	}
}
