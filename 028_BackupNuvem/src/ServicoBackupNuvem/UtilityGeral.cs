/*
 * Holds process-wide settings that Sessao.Conectar and Sessao.Validar fill in, and derives mode
 * flags and version text. The version methods read the entry assembly's version, and the mode
 * checks compare text through 꺤.꺢 against m.꺯().
 */
using System;
using System.Reflection;
using BackupNuvem;
using BackupNuvem.Banco;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using ConexoesDBODBC.Connection;
using a;

namespace ServicoBackupNuvem
{
	public static class UtilityGeral
	{
		public const int CodigoSistema = 2998;

		public const string VersaoBanco = "10.0A-05";

		public const string NomeInstalador = "InstalaAgenteBackup.exe";

		public const string ParametroIniciarMinimizado = "iniciarMinimizado";

		public const int CodigoIndefinido = -1;

		private static string diretorio;

		private static string nomeConexao;

		private static bool isServico;

		private static int codigoCliente;

		private static bool gravarLogArquivo;

		public static string Diretorio
		{
			get
			{
				return diretorio;
			}
			set
			{
				diretorio = value;
			}
		}

		public static string NomeConexao
		{
			get
			{
				return nomeConexao;
			}
			set
			{
				nomeConexao = value;
			}
		}

		public static bool IsServico
		{
			get
			{
				return isServico;
			}
			set
			{
				isServico = value;
			}
		}

		public static int CodigoCliente
		{
			get
			{
				return codigoCliente;
			}
			set
			{
				codigoCliente = value;
			}
		}

		public static bool GravarLogArquivo
		{
			get
			{
				return gravarLogArquivo;
			}
			set
			{
				gravarLogArquivo = value;
			}
		}

		public static bool IsModoDebug()
		{
			return 꺤.꺢(꺤.껙(m.껌(), m.껜()), m.꺯()) == 0;
		}

		public static bool IsModoTeste()
		{
			return 꺤.꺢(꺤.껙(m.꺭(), m.꺵()), m.꺯()) == 0;
		}

		/// <summary>
		/// Reads the value named by m.꺞() under LocalMachine. A missing value yields LerValor's
		/// default and is compared like any other text.
		/// </summary>
		public static bool IsMonitoria()
		{
			return 꺤.꺢(RegistroSistema.LerValor(m.꺞(), 1), m.꺯()) == 0;
		}

		/// <summary>
		/// In debug or test mode it appends the full version string plus the non-empty 껽.껓() text.
		/// Otherwise it appends only the resumed version, which is also the fallback if anything in
		/// the detailed branch throws.
		/// </summary>
		public static string ObterDescricaoVersao()
		{
			bool modoDebug = IsModoDebug();
			bool modoTeste = IsModoTeste();
			string descricao = m.껋();
			try
			{
				if (modoDebug || modoTeste)
				{
					descricao = descricao + ObterVersao() + m.껦();
					string complemento = 껽.껓();
					if (!string.IsNullOrEmpty(complemento))
					{
						descricao = descricao + m.꼔() + complemento;
					}
				}
				else
				{
					descricao += ObterVersaoResumida();
				}
			}
			catch
			{
				descricao += ObterVersaoResumida();
			}
			return descricao;
		}

		public static string ObterVersao()
		{
			return Assembly.GetEntryAssembly().GetName().Version.ToString();
		}

		public static string ObterVersaoResumida()
		{
			return Assembly.GetEntryAssembly().GetName().Version.Major.ToString() + m.꺜() + Assembly.GetEntryAssembly().GetName().Version.Minor.ToString();
		}
	}
}
