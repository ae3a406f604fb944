using System;
using Microsoft.Win32;

namespace 꽀
{
    /// <summary>
    /// Installation check of the service, run by its constructor: the agent must be installed and
    /// set to a connection (the registry key the agent's settings write, 003 AgenteRegedit, with
    /// NomeConexao), and that connection must be an ODBC data source of this machine. Outside
    /// data-center mode only; there the connection is named on the command line.
    /// </summary>
    public class VerificacaoInstalacao
    {
        public const string ChaveAgente = @"SOFTWARE\Domínio Sistemas Ltda.\AgenteDorleVex";
        public const string ChaveFontesOdbc = @"SOFTWARE\ODBC\ODBC.INI\ODBC Data Sources";

        /// <summary>
        /// Returns an empty text when the installation is valid, or the reason it is not.
        /// </summary>
        public string Verificar()
        {
            if (EventLogServico.DataCenter)
            {
                return string.IsNullOrEmpty(atendimento.ControleEventLog.NomeConexao)
                    ? "Conexão do data center não informada."
                    : string.Empty;
            }

            string conexao;
            using (RegistryKey agente = Registry.LocalMachine.OpenSubKey(ChaveAgente))
            {
                if (agente == null)
                {
                    return "Agente de comunicação não instalado (" + ChaveAgente + ").";
                }
                conexao = Convert.ToString(agente.GetValue("NomeConexao"));
            }

            if (string.IsNullOrEmpty(conexao))
            {
                return "Agente de comunicação sem conexão configurada (NomeConexao).";
            }

            foreach (RegistryKey raiz in new[] { Registry.LocalMachine, Registry.CurrentUser })
            {
                using (RegistryKey fontes = raiz.OpenSubKey(ChaveFontesOdbc))
                {
                    if (fontes != null && fontes.GetValue(conexao) != null)
                    {
                        return string.Empty;
                    }
                }
            }

            return "Fonte de dados ODBC '" + conexao + "' não encontrada.";
        }
    }
}
