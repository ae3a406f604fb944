/*
 * Writes log entries to the database or to a text file, and turns exceptions into a user message
 * and a longer detail. The Registrar overloads that take a connection try an insert built from
 * DadosLog's column mapping. They fall back to the file when the connection is null or closed,
 * when tipo is 1, or when the insert throws. Overloads without a connection go straight to the
 * file. File output happens only while GerarLog is true. RetornarErro logs the text and returns it
 * inside a 꺙 built with false.
 */
using System;
using System.IO;
using System.Data.Odbc;
using BackupNuvem;
using BackupNuvem.Banco;
using BackupNuvem.BancoBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.ComponentModel;
using a;

namespace ServicoBackupNuvem
{
	public static class UtilityMensagem
	{
		/// <summary>
		/// The file name is appended to UtilityGeral.Diretorio after m.꼍().
		/// </summary>
		public static string NomeArquivoLog = m.꺷();

		public static bool GerarLog;

		public static void Registrar(string mensagem)
		{
			GravarArquivo(new DadosLog(mensagem));
		}

		public static void Registrar(string mensagem, Exception excecao)
		{
			GravarArquivo(new DadosLog(mensagem), excecao);
		}

		/// <summary>
		/// The file entry keeps only the detail text and gets tipo -1. The user message built
		/// alongside it is dropped.
		/// </summary>
		private static void GravarArquivo(DadosLog dadosLog, Exception excecao)
		{
			string mensagem = dadosLog.mensagem;
			string detalhe = m.껫();
			MontarMensagem(excecao, ref mensagem, ref detalhe);
			dadosLog.mensagem = detalhe;
			dadosLog.tipo = -1;
			GravarArquivo(dadosLog);
		}

		/// <summary>
		/// Each line is built by reflection: for every pair in DadosLog.껓꺠 it appends the column
		/// name, m.껳(), the property's text and m.꺟(). All errors are swallowed, including a null
		/// property value, so this method never throws.
		/// </summary>
		private static void GravarArquivo(DadosLog dadosLog)
		{
			try
			{
				if (GerarLog)
				{
					using (StreamWriter streamWriter = new StreamWriter(UtilityGeral.Diretorio + m.꼍() + NomeArquivoLog, append: true))
					{
						string linha = m.껫();
						foreach (ParColunaPropriedade item in DadosLog.껓꺠)
						{
							linha = linha + item.isColunaBanco + m.껳() + dadosLog.GetType().GetProperty(item.isPropriedade).GetValue(dadosLog, null).ToString() + m.꺟();
						}
						streamWriter.WriteLine(linha);
					}
				}
			}
			catch
			{
			}
		}

		public static void Registrar(MultiConexaoSybase conexao, string mensagem)
		{
			if (conexao != null)
			{
				Registrar(conexao, new DadosLog(mensagem));
			}
			else
			{
				GravarArquivo(new DadosLog(mensagem));
			}
		}

		public static void Registrar(MultiConexaoSybase conexao, string mensagem, Exception excecao)
		{
			string mensagemUsuario = mensagem;
			string detalhe = mensagem;
			MontarMensagem(excecao, ref mensagemUsuario, ref detalhe);
			DadosLog dadosLog = new DadosLog(detalhe);
			dadosLog.tipo = -1;
			Registrar(conexao, dadosLog);
		}

		/// <summary>
		/// With tipo 1, the entry goes only to the file, even on an open connection. After a
		/// successful insert, a file copy is also written only when both
		/// UtilityGeral.GravarLogArquivo and GerarLog are true. On failure, the exception text is
		/// appended to the message before the file write.
		/// </summary>
		public static void Registrar(MultiConexaoSybase conexao, DadosLog dadosLog)
		{
			try
			{
				if (conexao != null && conexao.IsConexaoAberta() && dadosLog.tipo != 1)
				{
					string comando = dadosLog.preencheParametrosInsert(DadosLog.isSQLInsert, DadosLog.껓꺠);
					ODBCManager oDBCManager = new ODBCManager();
					oDBCManager.CommandModel = comando;
					conexao.ExecuteCommand(oDBCManager, false);
					if (UtilityGeral.GravarLogArquivo && GerarLog)
					{
						GravarArquivo(dadosLog);
					}
				}
				else
				{
					GravarArquivo(dadosLog);
				}
			}
			catch (OdbcException ex)
			{
				dadosLog.mensagem = dadosLog.mensagem + m.꼅() + ex.ToString();
				GravarArquivo(dadosLog);
			}
			catch (Exception ex2)
			{
				dadosLog.mensagem = dadosLog.mensagem + m.꺪() + ex2.ToString();
				GravarArquivo(dadosLog);
			}
		}

		public static 꺙 RetornarErro(MultiConexaoSybase conexao, string mensagem)
		{
			꺙 result = new 꺙(false, mensagem);
			Registrar(conexao, mensagem);
			return result;
		}

		public static 꺙 RetornarErro(MultiConexaoSybase conexao, Exception excecao)
		{
			return RetornarErro(conexao, m.껫(), excecao);
		}

		/// <summary>
		/// The returned 꺙 carries the user message in 껨껿, while the log receives the longer detail.
		/// </summary>
		public static 꺙 RetornarErro(MultiConexaoSybase conexao, string mensagem, Exception excecao)
		{
			꺙 retorno = new 꺙(false);
			string mensagemUsuario = mensagem;
			string detalhe = mensagem;
			MontarMensagem(excecao, ref mensagemUsuario, ref detalhe);
			retorno.껨껿 = mensagemUsuario;
			DadosLog dadosLog = new DadosLog(detalhe);
			dadosLog.tipo = -1;
			Registrar(conexao, dadosLog);
			return retorno;
		}

		/// <summary>
		/// Recognises an OdbcException either thrown directly or wrapped in an
		/// InvalidOperationException, and a Win32Exception only when wrapped. Both append their
		/// text to the caller's message, joined by m.꼔(), or replace an empty message. The ODBC
		/// detail also includes the first native code. Any other exception puts its whole inner
		/// chain into detail, and into mensagem only in debug or test mode. With no exception, only
		/// detail changes.
		/// </summary>
		public static void MontarMensagem(Exception excecao, ref string mensagem, ref string detalhe)
		{
			string detalheExcecao = null;
			string mensagemErro = null;
			bool modoDebug = false;
			bool modoTeste = false;
			Exception interna = null;
			OdbcException odbcException = null;
			Win32Exception win32Exception = null;
			if (excecao != null)
			{
				if (excecao is OdbcException)
				{
					odbcException = (OdbcException)excecao;
				}
				if (excecao is InvalidOperationException)
				{
					interna = excecao.InnerException;
					if (interna != null)
					{
						if (interna is OdbcException)
						{
							odbcException = (OdbcException)interna;
						}
						if (interna is System.ComponentModel.Win32Exception)
						{
							win32Exception = (System.ComponentModel.Win32Exception)interna;
						}
					}
				}
				if (odbcException != null)
				{
					int codigoNativo = 0;
					// Errors may be empty, which leaves codigoNativo at 0 in the detail.
					if (odbcException.Errors.Count > 0)
					{
						codigoNativo = odbcException.Errors[0].NativeError;
					}
					mensagemErro = MensagemSybaseExceptionODBC.GetMensagemODBCException(odbcException);
					if (!string.IsNullOrEmpty(mensagem))
					{
						mensagem = mensagem + m.꼔() + mensagemErro;
					}
					else
					{
						mensagem = mensagemErro;
					}
					detalhe = mensagem + m.꺟() + codigoNativo.ToString() + m.꺟() + odbcException.ToString();
				}
				else if (win32Exception != null)
				{
					mensagemErro = win32Exception.Message;
					if (!string.IsNullOrEmpty(mensagem))
					{
						mensagem = mensagem + m.꼔() + mensagemErro;
					}
					else
					{
						mensagem = mensagemErro;
					}
					detalhe = mensagem + m.꺟() + win32Exception.ToString();
				}
				else
				{
					modoDebug = UtilityGeral.IsModoDebug();
					modoTeste = UtilityGeral.IsModoTeste();
					detalheExcecao = excecao.ToString();
					for (interna = excecao.InnerException; interna != null; interna = interna.InnerException)
					{
						detalheExcecao = detalheExcecao + m.껔() + interna.ToString();
					}
					if (modoDebug || modoTeste)
					{
						mensagem = mensagem + m.꺛() + detalheExcecao;
					}
					detalhe = mensagem + m.꺟() + detalheExcecao;
				}
			}
			else
			{
				detalhe = mensagem + m.꺳();
			}
		}
	}
}
