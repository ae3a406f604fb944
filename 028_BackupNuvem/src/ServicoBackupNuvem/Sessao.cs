/*
 * Runs one backup session in static, process-wide state. Conectar loads registry settings and
 * opens Conexao and acessoDados, and one of them, or DefinirConexao, must run before Iniciar,
 * whose checks use both. Iniciar validates, sets the station's situacaoProcesso to 1, then creates
 * the three process objects and a control object, calling 꺦() on each. Finalizar calls 꺢(true) on
 * the control object, calls 꺺() on each process, sets situacao 0 and clears the fields. Iniciar,
 * Conectar and Finalizar catch exceptions and return them as 꺙 values through UtilityMensagem.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Media;
using BackupNuvem;
using ConexoesDBODBC.Sybase;
using BackupNuvem.Banco;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.ConexoesDBBase;
using a;

namespace ServicoBackupNuvem
{
	public static class Sessao
	{
		/// <summary>
		/// Holds the three process objects in start order for NotificarProcessos. It is null before
		/// IniciarProcessos and after Finalizar.
		/// </summary>
		private static List<껎> processos;

		private static ThreadGerenciaBackups primeiroProcesso;

		private static 꼆 segundoProcesso;

		private static ThreadEnvio terceiroProcesso;

		private static 꼐 processoControle;

		private static MultiConexaoSybase conexao;

		private static bool emExecucao;

		private static 꺣 acessoDados;

		public static MultiConexaoSybase Conexao
		{
			get
			{
				return conexao;
			}
			set
			{
				conexao = value;
			}
		}

		public static bool EmExecucao
		{
			get
			{
				return emExecucao;
			}
			set
			{
				emExecucao = value;
			}
		}

		/// <summary>
		/// The mode, version and machine line is registered before Validar's outcome is checked, so
		/// it is logged even when validation fails. Processes start only after
		/// AtualizarSituacaoProcesso(1) succeeds.
		/// </summary>
		public static 꺙 Iniciar()
		{
			꺙 result;
			try
			{
				result = Validar();
				string modo = UtilityGeral.IsServico ? m.꺮() : m.꺝();
				UtilityMensagem.Registrar(Conexao, m.껙꺢() + modo + m.꼔() + UtilityGeral.ObterVersao() + m.껙껙() + Environment.MachineName + m.껙꺼() + 껽.껓());
				if (result.껨껴)
				{
					result = AtualizarSituacaoProcesso(1);
					if (result.껨껴)
					{
						IniciarProcessos();
						processoControle = new 꼐(m.껙껓());
						processoControle.꺦();
					}
				}
			}
			catch (Exception ex)
			{
				result = UtilityMensagem.RetornarErro(Conexao, m.껙꺺(), ex);
			}
			return result;
		}

		public static void IniciarProcessos()
		{
			processos = new List<껎>();
			primeiroProcesso = new ThreadGerenciaBackups(m.껙껠());
			primeiroProcesso.꺦();
			processos.Add(primeiroProcesso);
			segundoProcesso = new 꼆(m.껙껨());
			segundoProcesso.꺦();
			processos.Add(segundoProcesso);
			terceiroProcesso = new ThreadEnvio(m.껙꼊());
			terceiroProcesso.꺦();
			processos.Add(terceiroProcesso);
		}

		/// <summary>
		/// The finally block runs whether or not an error occurs. With a connection, it resets the
		/// station to 0 only if ValidarEstacao still passes, and it registers a closing line whose
		/// prefix depends on IsServico. In every case it clears EmExecucao and the process fields.
		/// </summary>
		public static 꺙 Finalizar()
		{
			try
			{
				if (processoControle != null)
				{
					processoControle.꺢(true);
				}
				NotificarProcessos();
				return new 꺙(true);
			}
			catch (Exception ex)
			{
				return UtilityMensagem.RetornarErro(Conexao, m.껙꼔(), ex);
			}
			finally
			{
				if (Conexao != null)
				{
					if (IsEstacaoValida())
					{
						AtualizarSituacaoProcesso(0);
					}
					if (UtilityGeral.IsServico)
					{
						UtilityMensagem.Registrar(Conexao, m.껙꼑() + UtilityGeral.ObterVersao() + m.껙껙() + Environment.MachineName);
					}
					else
					{
						UtilityMensagem.Registrar(Conexao, m.껙껝() + UtilityGeral.ObterVersao() + m.껙껙() + Environment.MachineName);
					}
				}
				EmExecucao = false;
				primeiroProcesso = null;
				segundoProcesso = null;
				terceiroProcesso = null;
				processos = null;
			}
		}

		public static void NotificarProcessos()
		{
			if (processos != null)
			{
				foreach (껎 item in processos)
				{
					if (item != null)
					{
						item.꺺();
					}
				}
			}
		}

		/// <summary>
		/// Requires an open connection before querying, so Finalizar never reaches acessoDados over
		/// a closed link.
		/// </summary>
		private static bool IsEstacaoValida()
		{
			bool result = false;
			if (Conexao != null && Conexao.IsConexaoAberta())
			{
				result = ValidarEstacao().껨껴;
			}
			return result;
		}

		/// <summary>
		/// Loads LocalMachine registry values into UtilityGeral and UtilityMensagem first. With no
		/// connection name, or when VerificaTipoConexao rejects the name, nothing is opened and an
		/// error is returned. The handler is attached before Conexao.Conectar, so state changes
		/// raised while connecting are also seen.
		/// </summary>
		public static 꺙 Conectar()
		{
			꺙 result = new 꺙();
			try
			{
				꺾 configuracao = new 꺾();
				configuracao.꺢();
				UtilityGeral.Diretorio = RegistroSistema.LerValor(m.껙껂(), 1);
				UtilityGeral.NomeConexao = RegistroSistema.LerValor(m.꺴(), 1);
				// GerarLog becomes true only when the stored text equals m.껙꼋() exactly.
				UtilityMensagem.GerarLog = RegistroSistema.LerValor(m.껢(), 1) == m.껙꼋();
				if (!string.IsNullOrEmpty(UtilityGeral.NomeConexao))
				{
					Conexao = new MultiConexaoSybase(new ConnectionString(UtilityGeral.NomeConexao, 껹.꺢(), 껹.꺼(), m.껙꺻()));
					if (Conexao.VerificaTipoConexao(UtilityGeral.NomeConexao))
					{
						Conexao.AlterouEstadoConexao += OnAlterouEstadoConexao;
						Conexao.Conectar();
						acessoDados = new 꺣(Conexao);
						result.껨껴 = true;
					}
					else
					{
						result = UtilityMensagem.RetornarErro(Conexao, m.껙꺦());
					}
				}
				else
				{
					result = UtilityMensagem.RetornarErro(Conexao, m.껙꺥());
				}
			}
			catch (Exception ex)
			{
				result = UtilityMensagem.RetornarErro(Conexao, m.껙껊(), ex);
			}
			return result;
		}

		public static void OnAlterouEstadoConexao(int estado)
		{
			if (estado == 4)
			{
				UtilityMensagem.Registrar(Conexao, m.껙껭());
			}
		}

		public static void Desconectar()
		{
			if (Conexao != null && Conexao.IsConexaoAberta())
			{
				Conexao.Desconectar();
				Conexao = null;
			}
		}

		/// <summary>
		/// Rebuilds acessoDados on the new connection so both refer to the same link. No registry
		/// read or VerificaTipoConexao check happens here.
		/// </summary>
		public static void DefinirConexao(MultiConexaoSybase novaConexao)
		{
			Conexao = novaConexao;
			acessoDados = new 꺣(Conexao);
		}

		/// <summary>
		/// The checks run in order: versions, station, running process, then client. Each runs only
		/// if the previous one left 껨껴 true. The client step requires a non-null DadosCliente with
		/// situacaoContrato 1 and copies its codigoCliente into UtilityGeral. Any failing result
		/// has its 껨껿 registered before returning.
		/// </summary>
		public static 꺙 Validar()
		{
			꺙 result = ValidarVersoes();
			if (result.껨껴)
			{
				result = ValidarEstacao();
			}
			if (result.껨껴)
			{
				result = ValidarProcessoEmExecucao();
			}
			if (result.껨껴)
			{
				try
				{
					DadosCliente cliente = acessoDados.껠();
					if (cliente != null)
					{
						if (cliente.situacaoContrato == 1)
						{
							UtilityGeral.CodigoCliente = cliente.codigoCliente;
							UtilityGeral.NomeCliente = new 꼇(Conexao).꺢();
						}
						else
						{
							result.껨껴 = false;
							result.껨껿 = m.껙꺘();
						}
					}
					else
					{
						result.껨껴 = false;
						result.껨껿 = m.껙껛();
					}
				}
				catch (Exception ex)
				{
					result = UtilityMensagem.RetornarErro(Conexao, m.껙껖(), ex);
				}
			}
			if (!result.껨껴)
			{
				UtilityMensagem.Registrar(Conexao, result.껨껿);
			}
			return result;
		}

		public static 꺙 ValidarVersoes()
		{
			꺙 result = ValidarVersaoBanco();
			if (result.껨껴)
			{
				result = ValidarVersaoAplicacao();
			}
			return result;
		}

		/// <summary>
		/// Reads Rows[0], so an empty result throws, and nothing here catches it. A seven-character
		/// value gets the m.껙꼁() prefix. The check passes if either the database or the structure
		/// value compares at or above m.껙꼀() through 꺤.꺢.
		/// </summary>
		private static 꺙 ValidarVersaoBanco()
		{
			string versaoBanco;
			string versaoEstrutura;
			꺙 result;
			ODBCManager oDBCManager = new ODBCManager();
			oDBCManager.CommandModel = m.껙껟();
			using (DataTable tabela = Conexao.GetDataTable(oDBCManager, m.껙껺(), false))
			{
				versaoBanco = tabela.Rows[0][m.껙껕()].ToString();
				versaoEstrutura = tabela.Rows[0][m.껙꼇()].ToString();
				if (versaoBanco.Length == 7)
				{
					versaoBanco = m.껙꼁() + versaoBanco;
				}
				if (versaoEstrutura.Length == 7)
				{
					versaoEstrutura = m.껙꼁() + versaoEstrutura;
				}
				if (꺤.꺢(versaoBanco, m.껙꼀()) >= 0 || 꺤.꺢(versaoEstrutura, m.껙꼀()) >= 0)
				{
					result = new 꺙(true);
				}
				else
				{
					result = UtilityMensagem.RetornarErro(Conexao, m.껙꼎());
				}
			}
			return result;
		}

		/// <summary>
		/// Fails when 꺤.꺢 ranks ObterVersaoResumida below versaoDesejada. Otherwise, if the stored
		/// current version for this mode (service or application) differs, it is overwritten,
		/// logged and passed once to acessoDados.꺢.
		/// </summary>
		private static 꺙 ValidarVersaoAplicacao()
		{
			bool alterou = false;
			꺙 result = new 꺙();
			try
			{
				DadosVersao versao = acessoDados.꺺();
				if (versao != null)
				{
					if (꺤.꺢(UtilityGeral.ObterVersaoResumida(), versao.versaoDesejada) >= 0)
					{
						if (UtilityGeral.IsServico)
						{
							if (꺤.꺢(UtilityGeral.ObterVersaoResumida(), versao.versaoAtualServico) != 0)
							{
								versao.versaoAtualServico = UtilityGeral.ObterVersaoResumida();
								alterou = true;
								UtilityMensagem.Registrar(Conexao, m.껙꺚() + UtilityGeral.ObterVersaoResumida() + m.꺜());
							}
						}
						else if (꺤.꺢(UtilityGeral.ObterVersaoResumida(), versao.versaoAtualAplicacao) != 0)
						{
							versao.versaoAtualAplicacao = UtilityGeral.ObterVersaoResumida();
							alterou = true;
							UtilityMensagem.Registrar(Conexao, m.껙껽() + UtilityGeral.ObterVersaoResumida() + m.꺜());
						}
						if (alterou)
						{
							acessoDados.꺢(versao);
						}
						result.껨껴 = true;
					}
					else if (UtilityGeral.IsServico)
					{
						result = UtilityMensagem.RetornarErro(Conexao, m.껙꼓() + UtilityGeral.ObterVersaoResumida() + m.껙꺗() + versao.versaoDesejada + m.껙껫());
					}
					else
					{
						result = UtilityMensagem.RetornarErro(Conexao, m.껙껬() + UtilityGeral.ObterVersaoResumida() + m.껙꺗() + versao.versaoDesejada + m.껙껫());
					}
				}
				else
				{
					result = UtilityMensagem.RetornarErro(Conexao, m.껙껃());
				}
			}
			catch (Exception ex)
			{
				result = UtilityMensagem.RetornarErro(Conexao, m.껙꺫(), ex);
			}
			return result;
		}

		/// <summary>
		/// Succeeds when no linked station is returned, or when 꺤.꺢 of nomeEstacao and
		/// Environment.MachineName gives 0. When acessoDados.껠() returns null, acessoDados.꼔() is
		/// called and the check succeeds without looking at the station.
		/// </summary>
		public static 꺙 ValidarEstacao()
		{
			꺙 result = new 꺙();
			try
			{
				if (acessoDados.껠() != null)
				{
					DadosEstacaoVinculada estacao = acessoDados.껓();
					if (estacao != null)
					{
						string nomeMaquina = Environment.MachineName;
						if (꺤.꺢(estacao.nomeEstacao, nomeMaquina) == 0)
						{
							result.껨껴 = true;
						}
						else
						{
							result = UtilityMensagem.RetornarErro(Conexao, m.껙꼉() + estacao.nomeEstacao + m.껙꼈());
							result.껨껪 = m.껙껆();
						}
					}
					else
					{
						result.껨껴 = true;
					}
				}
				else
				{
					acessoDados.꼔();
					result.껨껴 = true;
				}
			}
			catch (Exception ex)
			{
				result = UtilityMensagem.RetornarErro(Conexao, m.껙꺸(), ex);
			}
			return result;
		}

		private static 꺙 ValidarProcessoEmExecucao()
		{
			꺙 result = new 꺙();
			try
			{
				DadosEstacaoVinculada estacao = acessoDados.껓();
				if (estacao != null)
				{
					// A recorded process is accepted once dataHoraAlive is over a minute old. For
					// example, if it was set ninety seconds ago, AddMinutes(1) lands thirty
					// seconds in the past and the check passes even though situacaoProcesso is not
					// 0.
					if (estacao.situacaoProcesso == 0 || estacao.dataHoraAlive.AddMinutes(1d) < DateTime.Now)
					{
						result.껨껴 = true;
					}
					else
					{
						result = UtilityMensagem.RetornarErro(Conexao, m.껙껹() + estacao.nomeEstacao + m.껙껫());
					}
				}
				else
				{
					result = UtilityMensagem.RetornarErro(Conexao, m.껙꺾());
					result.껨껚 = -5;
				}
			}
			catch (Exception ex)
			{
				result = UtilityMensagem.RetornarErro(Conexao, m.껙꺿(), ex);
			}
			return result;
		}

		/// <summary>
		/// EmExecucao follows the requested situacao even when no station exists and the result
		/// stays unsuccessful with 껨껚 -5. Values other than 0 and 1 leave EmExecucao unchanged.
		/// </summary>
		private static 꺙 AtualizarSituacaoProcesso(int situacao)
		{
			꺙 result = new 꺙();
			try
			{
				DadosEstacaoVinculada estacao = acessoDados.껓();
				if (estacao != null)
				{
					estacao.situacaoProcesso = situacao;
					acessoDados.꺢(estacao);
					result.껨껴 = true;
				}
				else
				{
					result.껨껿 = m.껙꺾();
					result.껨껚 = -5;
				}
				if (situacao == 0)
				{
					EmExecucao = false;
				}
				else if (situacao == 1)
				{
					EmExecucao = true;
				}
			}
			catch (Exception ex)
			{
				result = UtilityMensagem.RetornarErro(Conexao, m.껙껷(), ex);
			}
			return result;
		}
	}
}
