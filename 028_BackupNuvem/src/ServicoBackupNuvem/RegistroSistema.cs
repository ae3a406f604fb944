/*
 * Reads settings from the Windows registry and lists ODBC data sources. Each read opens a key
 * under LocalMachine or CurrentUser, takes a value as text and closes the key. Any exception is
 * passed to ControleLog.inserirLogTXT, and the caller gets a default value instead of an error.
 * Callers must therefore treat that default as "not set". Sessao and UtilityGeral read their
 * registry values through LerValor.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using BackupNuvem;
using BackupNuvem.Banco;
using BackupNuvem.Comum;
using a;

namespace ServicoBackupNuvem
{
	public static class RegistroSistema
	{
		/// <summary>
		/// These are the raiz values AbrirChave accepts: 1 selects LocalMachine, and any other
		/// value, 2 included, selects CurrentUser.
		/// </summary>
		public const int RaizLocalMachine = 1;

		public const int RaizCurrentUser = 2;

		private const string ChaveFontesDadosOdbc = "Software\\ODBC\\ODBC.INI\\ODBC Data Sources";

		public const string ChaveConexao = "conexao";

		public const string ChaveDiretorio = "diretorio";

		public const string ChaveUrlBackupNuvem = "url_backup_nuvem";

		public const string ChaveAmbiente = "environment";

		public const string ChaveUrlBackupNuvemApi = "url_backup_nuvem_api";

		public const string ChaveUrlSgd = "url_sgd";

		public const string ChaveUrlAtualizacao = "url_atualizacao";

		public const string ChaveGerarLog = "gerar_log";

		public const string ChaveMonitoria = "monitoria";

		public const string ChaveRegistroSistema = "SOFTWARE\\ZenreTro Ltda.\\BackupNuvem";

		public const string NomeAplicacao = "Agente de Backup em Nuvem";

		public const string ChaveRegistroTeste = "SOFTWARE\\ZenreTro Ltda.\\Teste";

		public const string ChaveAutomacao = "Automação";

		/// <summary>
		/// Opens the subkey read-only. It returns null when the key is absent, and also when
		/// opening throws, in which case the error is logged first.
		/// </summary>
		private static RegistryKey AbrirChave(string caminho, int raiz = 1)
		{
			RegistryKey result = null;
			try
			{
				if (raiz == 1)
				{
					result = Registry.LocalMachine.OpenSubKey(caminho);
				}
				else
				{
					result = Registry.CurrentUser.OpenSubKey(caminho);
				}
			}
			catch (Exception ex)
			{
				ControleLog.inserirLogTXT(m.껙꺕(), ex);
			}
			return result;
		}

		private static RegistryKey AbrirChave(int raiz = 1)
		{
			return AbrirChave(m.껙껱(), raiz);
		}

		/// <summary>
		/// Collects the names of the value entries whose data matches either of two strings by
		/// Utils.compararString. If the key is missing, the null key throws, the error is logged
		/// and an empty array is returned.
		/// </summary>
		public static string[] ObterFontesDados()
		{
			List<string> list = new List<string>();
			try
			{
				using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(m.껙께()))
				{
					string[] valueNames = registryKey.GetValueNames();
					foreach (string nome in valueNames)
					{
						if (Utils.compararString(registryKey.GetValue(nome).ToString(), m.껙꺴()) == 0 || Utils.compararString(registryKey.GetValue(nome).ToString(), m.껙껩()) == 0)
						{
							list.Add(nome);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ControleLog.inserirLogTXT(m.껙껀(), ex);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Returns m.껫() when either the key or the value is missing. The finally block disposes
		/// the key even when the read throws.
		/// </summary>
		public static string LerValor(string nome, int raiz = 1)
		{
			string result = m.껫();
			try
			{
				RegistryKey registryKey = AbrirChave(raiz);
				try
				{
					if (registryKey != null && registryKey.GetValue(nome) != null)
					{
						result = registryKey.GetValue(nome).ToString();
					}
				}
				finally
				{
					if (registryKey != null)
					{
						((IDisposable)registryKey).Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				ControleLog.inserirLogTXT(m.껙껢(), ex);
			}
			return result;
		}

		/// <summary>
		/// A missing value makes ToString throw. The exception is logged and m.껫() is returned, so
		/// the outcome matches the other overload.
		/// </summary>
		public static string LerValor(string caminho, string nome, int raiz = 1)
		{
			string result = m.껫();
			try
			{
				RegistryKey registryKey = AbrirChave(caminho, raiz);
				try
				{
					if (registryKey != null)
					{
						result = registryKey.GetValue(nome).ToString();
					}
				}
				finally
				{
					if (registryKey != null)
					{
						((IDisposable)registryKey).Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				ControleLog.inserirLogTXT(m.껙꺙(), ex);
			}
			return result;
		}

		/// <summary>
		/// Reads under CurrentUser (raiz 2), lowercases the text and compares it with m.꺯() using
		/// ordinal Equals.
		/// </summary>
		public static bool IsAutomacao()
		{
			if (LerValor(m.껙껍(), m.껙꺤(), 2).ToLower().Equals(m.꺯()))
			{
				return true;
			}
			return false;
		}
	}
}
