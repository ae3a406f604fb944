/*
 * Runs a database backup, archives the produced files under a random password and records the
 * result. A public entry point picks one of two copy routines from the value
 * ControleBanco.ObterPrefixoPropriedade returns, and each routine writes into the folder from
 * ObterPastaTemporaria. On success, CompactarERegistrar archives those files, checks and hashes
 * the archive, copies it to a local folder, deletes the temporary copies and hands the record to
 * ThreadEnvio. The DadosBackup record and nomeArquivoResultado are shared state filled step by
 * step, so the archive name and password must be produced before archiving and copying. The entry
 * points and the copy and archive routines catch their exceptions, log them through ControleLog
 * and return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ConexoesDBODBC;
using BackupNuvem.Banco;
using BackupNuvem;
using BackupNuvem.Comum;
using ServicoBackupNuvem;
using 꺢;

namespace 꺢
{
	public class ExecutorBackup : IDisposable
	{
		private ControleBanco gerenciador;

		private MultiConexaoSybase conexao;

		/// <summary>
		/// Read once in the constructor; when it is null, both entry points return false and
		/// ObterPastaTemporaria returns an empty string.
		/// </summary>
		private DadosConfiguracoes configuracoes;

		/// <summary>
		/// Record filled across a run: the second copy routine sets tipo and the scheduled time,
		/// then CompactarERegistrar sets the path, password, size and hash before SalvarBackup
		/// sends it.
		/// </summary>
		private DadosBackup backup;

		/// <summary>
		/// Set by MontarCaminhoResultado and reused by CopiarParaPastaLocal as the file name inside
		/// the local copy folder.
		/// </summary>
		private string nomeArquivoResultado;

		public ExecutorBackup(MultiConexaoSybase conexao)
		{
			this.conexao = conexao;
			this.gerenciador = new ControleBanco(conexao);
			this.configuracoes = this.gerenciador.getDadosConfiguracoes();
			this.backup = new DadosBackup();
		}

		/// <summary>
		/// Full backup: the database copy plus the second file from ControleBanco.getNomeBanco are archived together.
		/// </summary>
		public bool ExecutarBackupCompleto()
		{
			try
			{
				if (this.configuracoes == null)
				{
					return false;
				}
				bool sucesso = false;
				// The value from ControleBanco.ObterPrefixoPropriedade selects the copy routine; each routine checks it again and
				// returns false on a mismatch.
				if (this.gerenciador.ObterPrefixoPropriedade(this.conexao).Equals(a.i.꼇()))
				{
					sucesso = this.GerarCopiaPrimeiroTipo(true);
				}
				else
				{
					sucesso = this.GerarCopiaSegundoTipo(true);
				}
				// Archiving runs only after a successful copy; the same flag goes to both steps
				// and decides whether the database file is archived.
				if (sucesso)
				{
					sucesso = this.CompactarERegistrar(true);
				}
				return sucesso;
			}
			catch (Exception ex)
			{
				ControleLog.inserirLogBanco(this.conexao, a.i.꼁(), ex);
			}
			return false;
		}

		/// <summary>
		/// Simple backup: only the file from ControleBanco.getNomeLog is archived.
		/// </summary>
		public bool ExecutarBackupSimples()
		{
			try
			{
				if (this.configuracoes == null)
				{
					return false;
				}
				bool sucesso = false;
				// Same selection as the full backup, but passes false, so CompactarERegistrar
				// archives only the file from getNomeLog.
				if (this.gerenciador.ObterPrefixoPropriedade(this.conexao).Equals(a.i.꼇()))
				{
					sucesso = this.GerarCopiaPrimeiroTipo(false);
				}
				else
				{
					sucesso = this.GerarCopiaSegundoTipo(false);
				}
				if (sucesso)
				{
					sucesso = this.CompactarERegistrar(false);
				}
				return sucesso;
			}
			catch (Exception ex)
			{
				ControleLog.inserirLogBanco(this.conexao, a.i.꼁(), ex);
			}
			return false;
		}

		/// <summary>
		/// Fills the InteracaoUtilSyb16 settings from the DadosAplicacao credentials and runs its
		/// backup into the temporary folder, sending utility messages to AoReceberMensagem.
		/// </summary>
		private bool GerarCopiaPrimeiroTipo(bool completo = false)
		{
			try
			{
				this.RegistrarDetalhe(a.i.꼀());
				// A direct call under any other property value returns false after the first log
				// line.
				if (!this.gerenciador.ObterPrefixoPropriedade(this.conexao).Equals(a.i.꼇()))
				{
					return false;
				}
				InteracaoUtilSyb16.ConfiguracoesBackup parametros = new InteracaoUtilSyb16.ConfiguracoesBackup();
				this.RegistrarDetalhe(a.i.꼎());
				parametros.isConexao = DadosAplicacao.isConexao;
				parametros.isUsuario = DadosAplicacao.USUARIO_BANCO;
				parametros.isSenha = DadosAplicacao.SENHA_BANCO;
				parametros.ibArquivoLog = true;
				this.RegistrarDetalhe(a.i.꺚());
				if (completo)
				{
					parametros.ibArquivoBanco = true;
					parametros.ibApagarLog = true;
				}
				else
				{
					parametros.ibApagarLog = true;
				}
				parametros.ibArquivoBanco = true;
				parametros.ibApagarLog = true;
				// This is the folder from which CompactarERegistrar later reads the copied files.
				parametros.isDiretorioBackup = this.ObterPastaTemporaria();
				this.RegistrarDetalhe(a.i.껽());
				this.RegistrarDetalhe(a.i.꼓() + this.ObterPastaTemporaria());
				InteracaoUtilSyb16.FuncaoCallback callback = new InteracaoUtilSyb16.FuncaoCallback(this.AoReceberMensagem);
				ControleLog.inserirLogBanco(this.conexao, a.i.꺗());
				this.RegistrarDetalhe(a.i.껫());
				// The utility's result is returned as is, and archiving happens only when it is
				// true.
				bool result = InteracaoUtilSyb16.executarBackup(parametros, callback);
				this.RegistrarDetalhe(a.i.껬());
				return result;
			}
			catch (Exception ex)
			{
				ControleLog.inserirLogBanco(this.conexao, a.i.껃(), ex);
			}
			return false;
		}

		/// <summary>
		/// Plays the same role for UtilSybase17 and also sets tipo, the scheduled time and
		/// adaptarUploadS3 on the shared record.
		/// </summary>
		private bool GerarCopiaSegundoTipo(bool completo = false)
		{
			try
			{
				this.RegistrarDetalhe(a.i.꺫());
				// This routine is reached whenever the value differs from the first routine's, but
				// it only proceeds for its own expected value, so any third value fails the backup
				// here.
				if (!this.gerenciador.ObterPrefixoPropriedade(this.conexao).Equals(a.i.꼉()))
				{
					return false;
				}
				this.RegistrarDetalhe(a.i.꼈());
				UtilSybase17.BackupOptions parametros = new UtilSybase17.BackupOptions();
				this.RegistrarDetalhe(a.i.꺚());
				parametros.SetServer(DadosAplicacao.isConexao);
				parametros.SetUser(DadosAplicacao.USUARIO_BANCO);
				parametros.SetPassword(DadosAplicacao.SENHA_BANCO);
				parametros.SetLogFile(true);
				this.RegistrarDetalhe(a.i.껽());
				if (completo)
				{
					this.RegistrarDetalhe(a.i.껆());
					parametros.SetDatabaseFile(true);
					parametros.SetTruncateLog(true);
					// A tipo of 2 marks a full backup; the simple branch sets 1.
					this.backup.tipo = 2;
					this.RegistrarDetalhe(a.i.꺸());
				}
				else
				{
					this.RegistrarDetalhe(a.i.껹());
					parametros.SetTruncateLog(true);
					this.backup.tipo = 1;
					this.RegistrarDetalhe(a.i.꺾());
				}
				this.RegistrarDetalhe(a.i.꺿());
				this.backup.dataHoraAgendada = DateTime.Now;
				this.backup.adaptarUploadS3 = 3;
				this.RegistrarDetalhe(a.i.껷());
				parametros.SetDirectory(this.ObterPastaTemporaria());
				this.RegistrarDetalhe(a.i.꼓() + this.ObterPastaTemporaria());
				UtilSybase17.Callback callback = new UtilSybase17.Callback(this.AoReceberMensagem);
				this.RegistrarDetalhe(a.i.꺕());
				this.RegistrarDetalhe(a.i.껱());
				bool result = UtilSybase17.RunBackup(parametros, callback);
				this.RegistrarDetalhe(a.i.께());
				return result;
			}
			catch (Exception ex)
			{
				ControleLog.inserirLogBanco(this.conexao, a.i.꺴(), ex);
			}
			return false;
		}

		/// <summary>
		/// Returns the configured folder when definirCaminhoTemporario is 1 and a fixed subfolder
		/// of the system temp path otherwise, creating the folder first if it does not exist.
		/// </summary>
		private string ObterPastaTemporaria()
		{
			if (this.configuracoes == null)
			{
				return string.Empty;
			}
			if (this.configuracoes.definirCaminhoTemporario == 1)
			{
				if (!Directory.Exists(this.configuracoes.caminhoTemporario))
				{
					Directory.CreateDirectory(this.configuracoes.caminhoTemporario);
				}
				return this.configuracoes.caminhoTemporario;
			}
			if (!Directory.Exists(Path.GetTempPath() + a.i.껩()))
			{
				Directory.CreateDirectory(Path.GetTempPath() + a.i.껩());
			}
			return Path.Combine(Path.GetTempPath(), a.i.껩());
		}

		/// <summary>
		/// Gathers the copied file paths, names the archive, creates its password and archives with
		/// ezEncrypt. After archiving, each step runs only while sucesso stays true.
		/// </summary>
		private bool CompactarERegistrar(bool completo = false)
		{
			try
			{
				List<string> arquivos = new List<string>();
				bool sucesso = true;
				string caminho = string.Empty;
				// The file from getNomeLog is always included; the file from getNomeBanco is added
				// only for a full backup.
				caminho = this.ObterPastaTemporaria() + a.i.껀() + this.gerenciador.getNomeLog();
				arquivos.Add(caminho);
				this.RegistrarDetalhe(a.i.껢() + caminho + a.i.꺙());
				if (completo && sucesso)
				{
					caminho = this.ObterPastaTemporaria() + a.i.껀() + this.gerenciador.getNomeBanco();
					arquivos.Add(caminho);
					this.RegistrarDetalhe(a.i.껢() + caminho + a.i.꺙());
				}
				if (sucesso)
				{
					// From here on, caminho holds the archive path rather than an input file, and
					// every later step uses it.
					caminho = this.MontarCaminhoResultado(completo);
					this.backup.caminhoArquivoResultado = caminho;
					sucesso = this.GerarSenhaArquivo();
					this.RegistrarDetalhe(string.Format(a.i.껍(), sucesso));
				}
				sucesso = ezEncrypt.Criptografar(arquivos, caminho, this.backup.senhaArquivoCompactado);
				if (!sucesso)
				{
					// When archiving fails, situacao becomes -4 and the record is not saved,
					// because sucesso stays false to the end.
					this.backup.situacao = -4;
				}
				this.RegistrarDetalhe(string.Format(a.i.꺤(), sucesso));
				// A true result from Criptografar is not enough: the archive must also exist on
				// disk before its size and hash are taken.
				if (!File.Exists(caminho))
				{
					this.RegistrarDetalhe(a.i.꺣() + caminho);
					sucesso = false;
				}
				if (sucesso)
				{
					// The size is stored in bytes.
					this.backup.tamanhoArquivo = new FileInfo(caminho).Length;
					this.RegistrarDetalhe(a.i.껸());
					sucesso = this.CalcularHashResultado();
				}
				else
				{
					this.RegistrarDetalhe(a.i.꺣() + caminho);
				}
				if (sucesso)
				{
					// CopiarParaPastaLocal handles its own errors, so a failed local copy still
					// lets cleanup and saving go ahead.
					this.CopiarParaPastaLocal();
					this.RegistrarDetalhe(string.Format(a.i.꺲(), sucesso));
					// Only the copied input files are deleted; the archive stays in the temporary
					// folder.
					this.ExcluirArquivosTemporarios();
					this.RegistrarDetalhe(a.i.꺧());
				}
				if (sucesso)
				{
					sucesso = this.SalvarBackup(this.backup);
					this.RegistrarDetalhe(a.i.껯());
				}
				return sucesso;
			}
			catch (Exception ex)
			{
				ControleLog.inserirLogBanco(this.conexao, a.i.껞(), ex);
			}
			return false;
		}

		/// <summary>
		/// File.Copy is called without overwrite, so it throws if that name already exists in the
		/// local folder; like any other error here, this is only written to the text log.
		/// </summary>
		private void CopiarParaPastaLocal()
		{
			try
			{
				if (!Directory.Exists(this.configuracoes.caminhoCopiaLocal))
				{
					Directory.CreateDirectory(this.configuracoes.caminhoCopiaLocal);
				}
				File.Copy(this.backup.caminhoArquivoResultado, this.configuracoes.caminhoCopiaLocal + a.i.껀() + this.nomeArquivoResultado);
			}
			catch (Exception ex)
			{
				string mensagem = string.Empty;
				string detalhe = string.Empty;
				mensagem = a.i.꺹();
				// mensagem is passed in and detalhe is passed by reference, and only detalhe is
				// logged; RegistrarDetalhe ignores null.
				ControleLog.detalharMensagemFormal(ex, ref mensagem, ref detalhe);
				this.RegistrarDetalhe(detalhe);
			}
		}

		/// <summary>
		/// Resets each file's attributes to Normal before deleting it, so read-only copies can be
		/// removed. There is no try here, so a failure fails the whole run through
		/// CompactarERegistrar's catch.
		/// </summary>
		private void ExcluirArquivosTemporarios()
		{
			string arquivoBanco = this.ObterPastaTemporaria() + a.i.껀() + this.gerenciador.getNomeLog();
			string arquivoLog = this.ObterPastaTemporaria() + a.i.껀() + this.gerenciador.getNomeBanco();
			if (Directory.Exists(this.ObterPastaTemporaria()))
			{
				if (File.Exists(arquivoLog))
				{
					File.SetAttributes(arquivoLog, FileAttributes.Normal);
					File.Delete(arquivoLog);
				}
				if (File.Exists(arquivoBanco))
				{
					File.SetAttributes(arquivoBanco, FileAttributes.Normal);
					File.Delete(arquivoBanco);
				}
			}
		}

		/// <summary>
		/// Returns true only when Utils.calcularHashArquivoS3 yields a non-empty string for the
		/// archive, and stores that string on the record.
		/// </summary>
		private bool CalcularHashResultado()
		{
			bool result = false;
			this.RegistrarDetalhe(a.i.껣());
			string hash = Utils.calcularHashArquivoS3(this.backup.caminhoArquivoResultado);
			if (!string.IsNullOrEmpty(hash))
			{
				this.backup.hashArquivoResultado = hash;
				result = true;
			}
			this.RegistrarDetalhe(a.i.꺠());
			return result;
		}

		/// <summary>
		/// Builds the name from the client code, the current time and a suffix that differs between
		/// full and simple backups, keeps it in nomeArquivoResultado and returns it appended to the
		/// temporary folder.
		/// </summary>
		private string MontarCaminhoResultado(bool completo = false)
		{
			string sufixo = completo ? a.i.껅() : a.i.껇();
			this.nomeArquivoResultado = a.i.껀() + DadosAplicacao.iiCodigoCliente.ToString() + a.i.껁() + DateTime.Now.ToString(a.i.꺩()) + sufixo + a.i.꼏();
			return this.ObterPastaTemporaria() + this.nomeArquivoResultado;
		}

		private bool GerarSenhaArquivo()
		{
			bool result = false;
			using (RandomNumberGenerator gerador = RandomNumberGenerator.Create())
			{
				byte[] bytesSenha = new byte[16];
				gerador.GetBytes(bytesSenha);
				// The 16 random bytes become BitConverter text such as 0A-1B-…, two hex digits per
				// byte joined by hyphens (47 characters); the replacement is then applied and
				// ToLower turns A–F into a–f.
				string senha = BitConverter.ToString(bytesSenha).Replace(a.i.껎(), a.i.껮()).ToLower();
				if (!string.IsNullOrEmpty(senha))
				{
					this.backup.senhaArquivoCompactado = senha;
					result = true;
				}
			}
			return result;
		}

		/// <summary>
		/// Clears the static ControleLog.ibGerarLogTxt flag before writing to the database.
		/// RegistrarDetalhe sets that same flag, and AoReceberMensagem reads it.
		/// </summary>
		private void GravarLog(string mensagem, int tipo = 0)
		{
			BackupNuvem.Banco.DadosLog dadosLog = new BackupNuvem.Banco.DadosLog();
			dadosLog.mensagem = mensagem.Trim();
			dadosLog.tipo = tipo;
			ControleLog.ibGerarLogTxt = false;
			ControleLog.inserirLogBanco(this.conexao, dadosLog);
		}

		private void RegistrarDetalhe(string mensagem)
		{
			if (mensagem == null)
			{
				return;
			}
			// Sets the shared flag that lets AoReceberMensagem forward utility messages.
			ControleLog.ibGerarLogTxt = true;
			ControleLog.inserirLogTXT(mensagem);
		}

		/// <summary>
		/// Callback given to both backup utilities; a message is stored in the database with tipo 1
		/// only while the shared flag is set.
		/// </summary>
		private void AoReceberMensagem(string mensagem)
		{
			if (ControleLog.ibGerarLogTxt)
			{
				this.GravarLog(mensagem, 1);
			}
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Returns false for null without creating a ThreadEnvio; otherwise it starts a new one,
		/// sends this single record and returns its ibSucesso.
		/// </summary>
		private bool SalvarBackup(DadosBackup dados)
		{
			if (dados == null)
			{
				return false;
			}
			ThreadEnvio gravador = new ThreadEnvio(a.i.껏());
			gravador.OnStart();
			return gravador.SendSingleBackup(dados).ibSucesso;
		}
	}
}
