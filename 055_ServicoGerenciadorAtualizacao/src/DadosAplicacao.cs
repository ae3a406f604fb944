/*
 * Keeps the service-wide configuration, proxy and email settings as static objects loaded from the
 * database in one call. It also holds the User-Agent text, built once from the entry assembly's
 * version, the OS version and the machine name.
 */
using System;
using System.Reflection;

namespace ServicoGerenciadorAtualizacao
{
    public static class DadosAplicacao
    {
        public static DadosConfiguracao DadosConfiguracao { get; set; }
        public static DadosProxy DadosProxy { get; set; }
        public static DadosEmail DadosEmail { get; set; }
        public static string UserAgent = "GerenciadorAtualizacao/" + Assembly.GetEntryAssembly().GetName().Version.ToString().Substring(0, 5) + " (" + Environment.OSVersion.ToString() + ";" + Environment.MachineName + ")";

        /// <summary>
        /// Needs an open connection from ConexaoSQLite.Conecta, since each CarregaDados call reads
        /// its own table.
        /// </summary>
        public static void CriaClassesDados()
        {
            DadosConfiguracao = new DadosConfiguracao();
            DadosProxy = new DadosProxy();
            DadosEmail = new DadosEmail();

            CarregaDados();
        }

        private static void CarregaDados()
        {
            if (DadosConfiguracao != null && DadosProxy != null && DadosEmail != null)
            {
                DadosConfiguracao.CarregaDados();
                DadosProxy.CarregaDados();
                DadosEmail.CarregaDados();
            }
        }
    }
}
