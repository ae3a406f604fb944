using System;
using Microsoft.Win32;
using atendimento;

namespace 꽀
{
    /// <summary>
    /// The ODBC data source the service connects to: the one the agent is set to, as the window
    /// (058, ControleServico) takes it: in data-center mode the connection named on the command
    /// line (ControleEventLog.NomeConexao), otherwise the agent's registry value NomeConexao.
    /// </summary>
    public static class FonteDadosServico
    {
        public static string NomeConexao()
        {
            if (EventLogServico.DataCenter)
            {
                return ControleEventLog.NomeConexao;
            }
            using (RegistryKey agente = Registry.LocalMachine.OpenSubKey(VerificacaoInstalacao.ChaveAgente))
            {
                return agente == null ? string.Empty : Convert.ToString(agente.GetValue("NomeConexao"));
            }
        }
    }
}
