using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using ConexoesDBODBC.Sybase;
using BackupNuvem.Banco;
using InterfaceAcoesADM;
using 꺢;

namespace 꺢
{
	public class ExecutorBackup : IDisposable
	{
		private 꺣 gerenciador;

		private MultiConexaoSybase conexao;

		private DadosConfiguracoes configuracoes;

		private DadosBackup backup;

		private string nomeArquivoResultado;

		public ExecutorBackup(MultiConexaoSybase conexao)
		{
			this.conexao = conexao;
			this.gerenciador = new 꺣(conexao);
			this.configuracoes = this.gerenciador.꺼();
			this.backup = new DadosBackup();
		}

		/// <summary>
		/// Full backup: the database copy plus the second file from 꺣.꺻 are archived together.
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
				// The value from 꺣.꺢 selects the copy routine; each routine checks it again and
				// returns false on a mismatch.
				if (this.gerenciador.꺢(this.conexao).Equals(a.i.꼇()))
				{
					sucesso = this.GerarCopiaPrimeiroTipo(true);
				}
				else
				{
					sucesso = this.GerarCopiaSegundoTipo(true);
				}
				if (sucesso)
				{
					sucesso = this.CompactarERegistrar(true);
				}
				return sucesso;
			}
			catch (Exception ex)
			{
				껫.꺢(this.conexao, a.i.꼁(), ex);
			}
			return false;
		}

		/// <summary>
		/// Simple backup: only the file from 꺣.꺦 is archived.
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
				if (this.gerenciador.꺢(this.conexao).Equals(a.i.꼇()))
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
				껫.꺢(this.conexao, a.i.꼁(), ex);
			}
			return false;
		}

		private bool GerarCopiaPrimeiroTipo(bool completo = false)
		{
			try
			{
				this.RegistrarDetalhe(a.i.꼀());
				if (!this.gerenciador.꺢(this.conexao).Equals(a.i.꼇()))
				{
					return false;
				}
				껷.껙 parametros = new 껷.껙();
				this.RegistrarDetalhe(a.i.꼎());
				parametros.꺢(껬.껙());
				parametros.껙(껹.꺢());
				parametros.꺼(껹.껙());
				parametros.껙(true);
				this.RegistrarDetalhe(a.i.꺚());
				if (completo)
				{
					parametros.꺢(true);
					parametros.껓(true);
				}
				else
				{
					parametros.껓(true);
				}
				// These calls run whether completo is true or false, so both branches end with the
				// same settings here.
				parametros.꺢(true);
				parametros.껓(true);
				parametros.껓(this.ObterPastaTemporaria());
				this.RegistrarDetalhe(a.i.껽());
				this.RegistrarDetalhe(a.i.꼓() + this.ObterPastaTemporaria());
				껷.꺢 callback = new 껷.꺢(this.AoReceberMensagem);
				껫.꺢(this.conexao, a.i.꺗());
				this.RegistrarDetalhe(a.i.껫());
				bool result = 껷.꺢(parametros, callback);
				this.RegistrarDetalhe(a.i.껬());
				return result;
			}
			catch (Exception ex)
			{
				껫.꺢(this.conexao, a.i.껃(), ex);
			}
			return false;
		}

		private bool GerarCopiaSegundoTipo(bool completo = false)
		{
			try
			{
				this.RegistrarDetalhe(a.i.꺫());
				if (!this.gerenciador.꺢(this.conexao).Equals(a.i.꼉()))
				{
					return false;
				}
				this.RegistrarDetalhe(a.i.꼈());
				껢.껙 parametros = new 껢.껙();
				this.RegistrarDetalhe(a.i.꺚());
				parametros.꺢(껬.껙());
				parametros.껙(껹.꺢());
				parametros.꺼(껹.껙());
				parametros.껙(true);
				this.RegistrarDetalhe(a.i.껽());
				if (completo)
				{
					this.RegistrarDetalhe(a.i.껆());
					parametros.꺢(true);
					parametros.껓(true);
					// tipo is 2 for full and 1 for simple; only this routine sets it.
					this.backup.tipo = 2;
					this.RegistrarDetalhe(a.i.꺸());
				}
				else
				{
					this.RegistrarDetalhe(a.i.껹());
					parametros.껓(true);
					this.backup.tipo = 1;
					this.RegistrarDetalhe(a.i.꺾());
				}
				this.RegistrarDetalhe(a.i.꺿());
				this.backup.dataHoraAgendada = DateTime.Now;
				this.backup.adaptarUploadS3 = 3;
				this.RegistrarDetalhe(a.i.껷());
				parametros.껓(this.ObterPastaTemporaria());
				this.RegistrarDetalhe(a.i.꼓() + this.ObterPastaTemporaria());
				껢.꺢 callback = new 껢.꺢(this.AoReceberMensagem);
				this.RegistrarDetalhe(a.i.꺕());
				this.RegistrarDetalhe(a.i.껱());
				bool result = 껢.꺢(parametros, callback);
				this.RegistrarDetalhe(a.i.께());
				return result;
			}
			catch (Exception ex)
			{
				껫.꺢(this.conexao, a.i.꺴(), ex);
			}
			return false;
		}

		private string ObterPastaTemporaria()
		{
			if (this.configuracoes == null)
			{
				return string.Empty;
			}
			// A configured temp folder is used only when definirCaminhoTemporario is 1; otherwise
			// a subfolder of the system temp path, created on demand.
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

		private bool CompactarERegistrar(bool completo = false)
		{
			try
			{
				List<string> arquivos = new List<string>();
				bool sucesso = true;
				string caminho = string.Empty;
				caminho = this.ObterPastaTemporaria() + a.i.껀() + this.gerenciador.꺦();
				arquivos.Add(caminho);
				this.RegistrarDetalhe(a.i.껢() + caminho + a.i.꺙());
				// sucesso is still true here, so this depends only on completo.
				if (completo && sucesso)
				{
					caminho = this.ObterPastaTemporaria() + a.i.껀() + this.gerenciador.꺻();
					arquivos.Add(caminho);
					this.RegistrarDetalhe(a.i.껢() + caminho + a.i.꺙());
				}
				if (sucesso)
				{
					caminho = this.MontarCaminhoResultado(completo);
					this.backup.caminhoArquivoResultado = caminho;
					sucesso = this.GerarSenhaArquivo();
					this.RegistrarDetalhe(string.Format(a.i.껍(), sucesso));
				}
				// Runs even if GerarSenhaArquivo returned false; Compactar then gets the previous
				// password and rejects null or blank values.
				sucesso = CompactadorArquivos.Compactar(arquivos, caminho, this.backup.senhaArquivoCompactado);
				if (!sucesso)
				{
					// -4 marks the backup as failed at compression.
					this.backup.situacao = -4;
				}
				this.RegistrarDetalhe(string.Format(a.i.꺤(), sucesso));
				// The archive must exist on disk even when the archiver reported success.
				if (!File.Exists(caminho))
				{
					this.RegistrarDetalhe(a.i.꺣() + caminho);
					sucesso = false;
				}
				if (sucesso)
				{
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
					// A failed local copy is only logged and does not stop deletion or saving.
					this.CopiarParaPastaLocal();
					this.RegistrarDetalhe(string.Format(a.i.꺲(), sucesso));
					// Temporary inputs are removed only after the archive, its size and hash
					// exist.
					this.ExcluirArquivosTemporarios();
					this.RegistrarDetalhe(a.i.꺧());
				}
				if (sucesso)
				{
					// The record is saved only when every earlier step succeeded.
					sucesso = this.SalvarBackup(this.backup);
					this.RegistrarDetalhe(a.i.껯());
				}
				return sucesso;
			}
			catch (Exception ex)
			{
				껫.꺢(this.conexao, a.i.껞(), ex);
			}
			return false;
		}

		private void CopiarParaPastaLocal()
		{
			try
			{
				if (!Directory.Exists(this.configuracoes.caminhoCopiaLocal))
				{
					Directory.CreateDirectory(this.configuracoes.caminhoCopiaLocal);
				}
				// Uses nomeArquivoResultado set by MontarCaminhoResultado, so that must run first;
				// File.Copy throws if the target exists, which lands in the catch.
				File.Copy(this.backup.caminhoArquivoResultado, this.configuracoes.caminhoCopiaLocal + a.i.껀() + this.nomeArquivoResultado);
			}
			catch (Exception ex)
			{
				string mensagem = string.Empty;
				string detalhe = string.Empty;
				mensagem = a.i.꺹();
				껫.꺢(ex, ref mensagem, ref detalhe);
				this.RegistrarDetalhe(detalhe);
			}
		}

		private void ExcluirArquivosTemporarios()
		{
			string arquivoBanco = this.ObterPastaTemporaria() + a.i.껀() + this.gerenciador.꺦();
			string arquivoLog = this.ObterPastaTemporaria() + a.i.껀() + this.gerenciador.꺻();
			if (Directory.Exists(this.ObterPastaTemporaria()))
			{
				if (File.Exists(arquivoLog))
				{
					// Clears read-only and similar attributes so File.Delete does not fail on
					// them.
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

		private bool CalcularHashResultado()
		{
			bool result = false;
			this.RegistrarDetalhe(a.i.껣());
			string hash = 꺤.껓(this.backup.caminhoArquivoResultado);
			if (!string.IsNullOrEmpty(hash))
			{
				this.backup.hashArquivoResultado = hash;
				result = true;
			}
			this.RegistrarDetalhe(a.i.꺠());
			return result;
		}

		private string MontarCaminhoResultado(bool completo = false)
		{
			string sufixo = completo ? a.i.껅() : a.i.껇();
			this.nomeArquivoResultado = a.i.껀() + 껬.껓().ToString() + a.i.껁() + DateTime.Now.ToString(a.i.꺩()) + sufixo + a.i.꼏();
			// The temp folder and the name are joined with no separator here, while the name
			// itself begins with the string from a.i.껀.
			return this.ObterPastaTemporaria() + this.nomeArquivoResultado;
		}

		private bool GerarSenhaArquivo()
		{
			bool result = false;
			using (RandomNumberGenerator gerador = RandomNumberGenerator.Create())
			{
				// 16 random bytes give 32 hex digits once the dashes BitConverter inserts are
				// replaced, e.g. "0A-FF" becomes "0aff".
				byte[] bytesSenha = new byte[16];
				gerador.GetBytes(bytesSenha);
				string senha = BitConverter.ToString(bytesSenha).Replace(a.i.껎(), a.i.껮()).ToLower();
				if (!string.IsNullOrEmpty(senha))
				{
					this.backup.senhaArquivoCompactado = senha;
					result = true;
				}
			}
			return result;
		}

		private void GravarLog(string mensagem, int tipo = 0)
		{
			BackupNuvem.Banco.DadosLog dadosLog = new BackupNuvem.Banco.DadosLog();
			dadosLog.mensagem = mensagem.Trim();
			dadosLog.tipo = tipo;
			// The flag is cleared before writing so messages raised while logging are not logged
			// again through AoReceberMensagem.
			껫.껙껭 = false;
			껫.꺢(this.conexao, dadosLog);
		}

		private void RegistrarDetalhe(string mensagem)
		{
			if (mensagem == null)
			{
				return;
			}
			// Setting the flag lets callback messages reach GravarLog as tipo 1.
			껫.껙껭 = true;
			껫.꺢(mensagem);
		}

		private void AoReceberMensagem(string mensagem)
		{
			if (껫.껙껭)
			{
				this.GravarLog(mensagem, 1);
			}
		}

		public void Dispose()
		{
		}

		private bool SalvarBackup(DadosBackup dados)
		{
			if (dados == null)
			{
				return false;
			}
			꺡 gravador = new 꺡(a.i.껏());
			((껀)gravador).껙();
			return gravador.껙(dados).꺢();
		}
	}
}
