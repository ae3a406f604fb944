/*
 * Writes each log message for a processing instance to the control table through `Conexao`, and
 * can also show it at the top of `CaixaTexto`. The `Registrar` overloads pick model 3 (general), 1
 * (integration) or 2 (ERP) and call `Inserir`. `Inserir` builds an INSERT with optional ERP and
 * solution columns, reconnects when the connection asks for it, and then updates the screen. When
 * requested, the message also goes to `Log` and to `ConcatenarResposta`, which keeps a single
 * response text for the run. The public fields must be set before the first call.
 */
using atendimento.Enums;
using Comum;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Recursos;
using Seguranca;
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

namespace EnvioAutomatico
{
	public class RegistroAtendimento
	{
		public MultiConexaoSybase Conexao;

		public GerenciadorLog Log;

		public int IdInstancia;

		public bool ExibeTela;

		public RichTextBox CaixaTexto;

		/// <summary>
		/// Once a non-success message has been stored as the response, later success messages no
		/// longer overwrite it.
		/// </summary>
		private bool respostaRegistrada;

		private bool possuiResposta;

		private string resposta;

		/// <summary>
		/// These values match the model literals the `Registrar` overloads pass to `Inserir`.
		/// </summary>
		private const int ModeloIntegracao = 1;

		private const int ModeloErp = 2;

		private const int ModeloGeral = 3;

		public bool PossuiResposta() => possuiResposta;

		public void DefinirPossuiResposta(bool value)
		{
			possuiResposta = value;
		}

		public string Resposta() => resposta;

		public void DefinirResposta(string value)
		{
			resposta = value;
		}

		/// <summary>
		/// Insere os registros na tabela controle_atendimento
		/// </summary>
		/// <param name="modelo"></param>
		/// <param name="integracao"></param>
		/// <param name="erp"></param>
		/// <param name="msg"></param>
		public bool Inserir(int modelo, DadosIntegracao integracao, DadosErp erp, string msg)
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			string value;
			bool flag = false;
			bool flag2 = false;
			bool flag3 = false;
			bool flag4 = false;
			// Both branches set the flag to true, so `Inserir` always writes and returns true
			// unless it throws.
			if (!ExibeTela)
			{
				flag = true;
			}
			else
			{
				flag = true;
			}
			if (flag)
			{
				// Model 3 leaves every id at 0, so only the base columns are written. Model 1
				// needs a non-null `integracao`, and model 2 a non-null `erp`.
				switch (modelo)
				{
				case 1:
					num = integracao.Id();
					num2 = integracao.IdErp();
					break;
				case 2:
					num = erp.Id();
					num2 = erp.IdErp();
					num3 = erp.IdSolucao();
					break;
				}
				// Zero ids are left out of the INSERT entirely rather than written as 0.
				flag2 = num2 != 0;
				flag3 = num3 != 0;
				// If this call had to reconnect, it disconnects again after the insert.
				if (((ConexaoDBODBC)Conexao).VerificaReconexao())
				{
					Conexao.Conectar(ParametrosConexao.Fonte(), ChavesAcesso.Usuario(), ChavesAcesso.Senha(), Idiomas.AplicacaoConexao());
					flag4 = true;
				}
				value = MontarInsert(flag2, flag3);
				ODBCManager talho = new ODBCManager
				{
					CommandModel = value.ToString()
				};
				// Parameters are added in the same order as the placeholders from `MontarInsert`,
				// with ERP before solution.
				talho.AddArgumentsValue(Idiomas.ParametroData(), DateTime.Now);
				talho.AddArgumentsValue(Idiomas.ParametroModelo(), modelo);
				talho.AddArgumentsValue(Idiomas.ColunaId(), num);
				if (flag2)
				{
					talho.AddArgumentsValue(Idiomas.ParametroErp(), num2);
				}
				if (flag3)
				{
					talho.AddArgumentsValue(Idiomas.ParametroSolucao(), num3);
				}
				// Only the stored text carries the memory usage and the text substitution; the
				// screen gets the original `msg`.
				talho.AddArgumentsValue(Idiomas.ParametroMensagem(), MontarMensagemLog(msg).Replace(Idiomas.TextoSubstituido(), Idiomas.TextoSubstituto()));
				talho.AddArgumentsValue(Idiomas.ParametroInstancia(), IdInstancia);
				((ConexaoDBODBC)Conexao).ExecuteCommand(talho, false);
				if (flag4)
				{
					((ConexaoDBODBC)Conexao).Desconectar();
				}
				if (ExibeTela)
				{
					// The record id goes into the parameter named `modelo`, which `ExibirNaTela`
					// never prints.
					ExibirNaTela(msg.ToString(), num2, num3, DateTime.Now, num, IdInstancia);
				}
			}
			return flag;
		}

		/// <summary>
		/// Monta a mensagem com o uso de memória para ser gravada no log.
		/// </summary>
		private string MontarMensagemLog(string msg)
		{
			return msg + Idiomas.SeparadorMemoria() + Environment.NewLine + ObterUsoMemoria();
		}

		/// <summary>
		/// Calcula o uso de memória do processo.
		/// </summary>
		private string ObterUsoMemoria()
		{
			using (Process process = Process.GetCurrentProcess())
			{
				return Idiomas.RotuloMemoriaPrivada() + FormatarTamanho(process.PrivateMemorySize64) + Idiomas.RotuloMemoriaTrabalho() + FormatarTamanho(process.WorkingSet64);
			}
		}

		/// <summary>
		/// Divides at most once by 1024, so 52428800 bytes becomes 51200 with the Kb unit. Values
		/// below 1024 keep the `TextoPadrao` unit.
		/// </summary>
		private string FormatarTamanho(long value)
		{
			string unidade = Idiomas.TextoPadrao();
			if (value >= 1024)
			{
				value /= 1024L;
				unidade = Idiomas.UnidadeKb();
			}
			return string.Format(Idiomas.FormatoMemoria(), value, unidade);
		}

		/// <summary>
		/// Registra a resposta a partir da mensagem.
		/// </summary>
		/// <param name="msg"></param>
		private void ConcatenarResposta(string msg)
		{
			// Only screen runs build a response, and messages with the SQL marker are ignored.
			if (!msg.Contains(Idiomas.MarcadorSql()) && ExibeTela)
			{
				if (!msg.EndsWith(Idiomas.Terminador()) && !msg.EndsWith(Idiomas.TerminadorAlternativo()) && !msg.EndsWith(Idiomas.TerminadorFinal()))
				{
					msg += Idiomas.Terminador();
				}
				// A success message sets the response only while no failure is stored. Any other
				// message always replaces it, so the last failure wins, and the internal-error
				// marker is replaced by a fixed text.
				if (msg.Contains(Idiomas.MarcadorSucesso()))
				{
					if (!respostaRegistrada)
					{
						DefinirPossuiResposta(true);
						DefinirResposta(Idiomas.RespostaSucesso());
					}
				}
				else
				{
					if (msg.Contains(Idiomas.MarcadorErroInterno()))
					{
						msg = Idiomas.RespostaErroInterno();
					}
					DefinirPossuiResposta(true);
					DefinirResposta(msg);
					respostaRegistrada = true;
				}
			}
		}

		/// <summary>
		/// Insere o registro na controle_atendimento e, se indicado, concatena a resposta.
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="seConcatenaResponse"></param>
		public void Registrar(string msg, bool seConcatenaResponse = false)
		{
			Inserir(3, null, null, msg);
			if (seConcatenaResponse)
			{
				Log.Registrar(msg, 1L, 0L, SolutionCodes.None);
				ConcatenarResposta(msg);
			}
		}

		public void Registrar(DadosIntegracao integracao, string msg, bool seConcatenaResponse = false)
		{
			Inserir(1, integracao, null, msg);
			if (seConcatenaResponse)
			{
				Log.Registrar(msg, 1L, 0L, SolutionCodes.None);
				ConcatenarResposta(msg);
			}
		}

		/// <summary>
		/// Same as the integration overload, but the given solution code is passed to `Log`.
		/// </summary>
		public void Registrar(DadosIntegracao integracao, string msg, SolutionCodes solucao, bool seConcatenaResponse = false)
		{
			Inserir(1, integracao, null, msg);
			if (seConcatenaResponse)
			{
				Log.Registrar(msg, 1L, 0L, solucao);
				ConcatenarResposta(msg);
			}
		}

		public void Registrar(DadosErp erp, string msg, bool seConcatenaResponse = false)
		{
			Inserir(2, null, erp, msg);
			if (seConcatenaResponse)
			{
				Log.Registrar(msg, 1L, 0L, SolutionCodes.None);
				ConcatenarResposta(msg);
			}
		}

		/// <summary>
		/// Monta a query da controle_atendimento.
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="flag1"></param>
		private string MontarInsert(bool flag, bool flag1)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(Idiomas.InsertInicio());
			if (flag)
			{
				stringBuilder.Append(Idiomas.InsertColunaErp());
			}
			if (flag1)
			{
				stringBuilder.Append(Idiomas.InsertColunaSolucao());
			}
			stringBuilder.Append(Idiomas.InsertColunasFim());
			stringBuilder.Append(Idiomas.InsertValores());
			if (flag)
			{
				stringBuilder.Append(Idiomas.InsertParametro());
			}
			if (flag1)
			{
				stringBuilder.Append(Idiomas.InsertParametro());
			}
			stringBuilder.Append(Idiomas.InsertFim());
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Registra a mensagem na tela
		/// </summary>
		/// <param name="msg"></param>
		/// <param name="erp"></param>
		/// <param name="id_solucao"></param>
		/// <param name="dt"></param>
		private void ExibirNaTela(string msg, int erp, int id_solucao, DateTime dt, int modelo, int id_instancia)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(dt.ToString(Idiomas.FormatoData()));
			if (erp != 0)
			{
				stringBuilder.Append(Idiomas.RotuloErp() + erp.ToString() + Idiomas.FechaRotulo());
			}
			if (id_solucao != 0)
			{
				stringBuilder.Append(Idiomas.RotuloSolucao() + id_solucao.ToString() + Idiomas.FechaRotulo());
			}
			if (!(msg.ToString() == Idiomas.MensagemOcultaA() || msg.ToString() == Idiomas.MensagemOcultaB()))
			{
				int num = 47;
				if (stringBuilder.Length < 47)
				{
					num -= stringBuilder.Length;
				}
				else
				{
					num = 0;
				}
				stringBuilder.Append(new string(' ', num) + msg.ToString().TrimEnd());
				stringBuilder.Append(Environment.NewLine);
				if (msg.Contains(Idiomas.MarcadorQuebra()) || msg.Contains(Idiomas.MarcadorSucesso()))
				{
					stringBuilder.Append(Environment.NewLine);
				}
				if (CaixaTexto.Text == Idiomas.TextoInicialTela())
				{
					CaixaTexto.Clear();
				}
				CaixaTexto.Text = stringBuilder.ToString() + CaixaTexto.Text;
				CaixaTexto.Refresh();
			}
		}
	}
}
