/*
 * Wraps two native routines of UtilSyb16.dll, one taking a database backup and one validating a
 * database file, behind static methods. Each method turns its option object into a
 * connection-parameter string and 0/1 integer flags, passes a caller-supplied StdCall callback for
 * messages, and reports success only when the native call returns SUCESSO (0).
 */
using System;
using System.Runtime.InteropServices;

namespace BackupNuvem.Comum
{
    public static class InteracaoUtilSyb16
    {
        public const int SUCESSO = 0;

        /// <summary>
        /// Marshaled as a StdCall function pointer so native code can call back with message text
        /// while the operation runs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void FuncaoCallback(String asMensagem);

        /// <summary>
        /// No CharSet is set, so strings are marshaled as ANSI by default.
        /// </summary>
        [DllImport("UtilSyb16.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int ExecutarBackup(String asParametros,
            String asDiretorioSaida,
            int aiBanco,
            int aiArquivoLog,
            int aiRenomearLog,
            int aiTruncarLog,
            int aiRenomearLogLocal,
            FuncaoCallback handleCallback);

        [DllImport("UtilSyb16.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern int ExecutarValida(String asParametros, String asBanco, FuncaoCallback handleCallback, int aiValidateComplete);

        public static bool executarBackup(ConfiguracoesBackup aConfiguracoesBackup, FuncaoCallback aCallback)
        {
            int liRetorno = 0;
            int liArquivoBanco = 0;
            int liArquivoLog = 0;
            int liReanomearLog = 0;
            int liTruncarLog = 0;
            int liReanomearLogLocal = 0;
            String lsParametrosConexao;

            // Builds the DSN/UID/PWD connection string from the configuration, with CharSet=none
            // passed through as given.
            lsParametrosConexao = "DSN=" + aConfiguracoesBackup.isConexao + ";UID=" + aConfiguracoesBackup.isUsuario +
              ";PWD=" + aConfiguracoesBackup.isSenha + ";CharSet=none";
            if (aConfiguracoesBackup.ibArquivoBanco)
                liArquivoBanco = 1;
            if (aConfiguracoesBackup.ibArquivoLog)
                liArquivoLog = 1;
            // The mapping is not positional: ibContinuarLog sets the last argument (rename local
            // log), ibApagarLog the truncate flag and ibGuardarLog the rename flag.
            if (aConfiguracoesBackup.ibContinuarLog)
                liReanomearLogLocal = 1;
            if (aConfiguracoesBackup.ibApagarLog)
                liTruncarLog = 1;
            if (aConfiguracoesBackup.ibGuardarLog)
                liReanomearLog = 1;
            liRetorno = ExecutarBackup(
              lsParametrosConexao,
              aConfiguracoesBackup.isDiretorioBackup,
              liArquivoBanco,
              liArquivoLog,
              liReanomearLog,
              liTruncarLog,
              liReanomearLogLocal,
              aCallback
            );
            return (liRetorno == SUCESSO);
        }

        public static bool executarValida(ConfiguracoesValida aConfiguracoesValida, FuncaoCallback aCallBack)
        {
            int retorno;
            String lsParametros;

            // DBN is left empty and DBF names the file, so the engine named Validate starts the
            // database straight from that file through dbeng16.
            lsParametros = "ENG=Validate;DBN=" + ";DBF=" + aConfiguracoesValida.isArquivoBanco + ";UID=" + aConfiguracoesValida.isUsuario +
            ";PWD=" + aConfiguracoesValida.isSenha + ";CharSet=none";

            lsParametros += ";DBS=-dh;start=dbeng16";

            // With a memory limit, a -ch cache switch in megabytes is appended to the start
            // command; e.g. iiQuantidadeMemoria 256 gives "start=dbeng16 -ch256M".
            if (aConfiguracoesValida.ibLimitarMemoria)
            {
                lsParametros += " -ch" + aConfiguracoesValida.iiQuantidadeMemoria.ToString() + "M";
            }

            retorno = ExecutarValida(lsParametros, aConfiguracoesValida.isArquivoBanco, aCallBack, aConfiguracoesValida.iiValidateComplete);
            return (retorno == SUCESSO);
        }

        public class ConfiguracoesBackup
        {
            public String isConexao { get; set; }

            public String isUsuario { get; set; }

            public String isSenha { get; set; }

            public String isDiretorioBackup { get; set; }

            public bool ibArquivoBanco { get; set; }

            public bool ibArquivoLog { get; set; }

            public bool ibContinuarLog { get; set; }

            public bool ibApagarLog { get; set; }

            public bool ibGuardarLog { get; set; }
        }

        public class ConfiguracoesValida
		{
			/// <summary>
			/// Values for iiValidateComplete, which is passed unchanged to ExecutarValida.
			/// </summary>
			public const int TIPO_VALIDACAO_COMPLETE = 1;
			public const int TIPO_VALIDACAO_FULL = 0;
			public String isArquivoBanco { get; set; }

			public String isUsuario { get; set; }

			public String isSenha { get; set; }

			public bool ibLimitarMemoria { get; set; }

			public int iiQuantidadeMemoria { get; set; }

			public int iiValidateComplete { get; set; }
		}
    }
}
