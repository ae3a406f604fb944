using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;

namespace 꽫
{
    /// <summary>
    /// Written from its callers. Static 꽀(): the agent's registry key (HKLM), whose values and
    /// company subkeys GarveLiaApi, GarveLiaToken and AtendimentoRepositorio read. An instance is
    /// an integration worker's destination notifier (꽷.IntegrationWorker builds it with its connection, group
    /// status and log, and hands it to its service client): 꽫() tells the GarveLia destination
    /// that the worker's cycle produced data. The key's path and the notification's command are
    /// not known: they are not in the project, so both fail when used.
    /// </summary>
    public class 꽫꽢
    {
        private readonly MultiConexaoSybase conexao;
        private readonly global::꽀.StatusGruposServico status;
        private readonly global::꽀.LogGrupo log;
        private readonly global::꽷.IntegrationWorker trabalhador;

        public 꽫꽢(MultiConexaoSybase conexao, global::꽀.StatusGruposServico status, global::꽀.LogGrupo log, global::꽷.IntegrationWorker trabalhador)
        {
            this.conexao = conexao;
            this.status = status;
            this.log = log;
            this.trabalhador = trabalhador;
        }

        /// <summary>
        /// The agent's registry key under HKEY_LOCAL_MACHINE; null when it does not exist.
        /// </summary>
        public static RegistryKey 꽀()
        {
            return Registry.LocalMachine.OpenSubKey(Texto(0));
        }

        public void 꽫()
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(1) };
            this.conexao.ExecuteCommand(comando, false);
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.꽫꽢: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
