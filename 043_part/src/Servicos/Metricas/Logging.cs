using System;
using ConexoesDBODBC.Sybase;
using Microsoft.Win32;

namespace Servicos.Metricas
{
    /// <summary>
    /// Shared settings of the service's clients. Written from its callers (OrchestratorProgressClientWin,
    /// ProgressClientRequest): the proxy of BancoDados is the one the service loads from the agent's
    /// settings at start (the window's DadosProxy, 058), and the machine id is kept once found.
    /// </summary>
    public static class Logging
    {
        public static class BancoDados
        {
            public static bool UsarProxy
            {
                get { return atendimento.DadosProxy.ibUtilizaProxy; }
            }

            public static string IpProxy
            {
                get { return atendimento.DadosProxy.isEnderecoProxy; }
            }

            public static int Porta
            {
                get { return atendimento.DadosProxy.iiPorta; }
            }

            public static string Usuario
            {
                get { return atendimento.DadosProxy.isUsuario; }
            }

            public static string Senha
            {
                get { return atendimento.DadosProxy.isSenha; }
            }
        }

        public static class Uteis
        {
            public static string IdMachineWin;
        }

        public static class Inicializadores
        {
            /// <summary>
            /// The machine's id is Windows' MachineGuid (HKLM\SOFTWARE\Microsoft\Cryptography);
            /// without it, the machine name.
            /// </summary>
            public static void InicializarValorPadraoIDMachine(MultiConexaoSybase conexao)
            {
                string id = null;
                try
                {
                    using (RegistryKey chave = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                    {
                        id = chave?.GetValue("MachineGuid") as string;
                    }
                }
                catch (Exception)
                {
                    id = null;
                }
                Uteis.IdMachineWin = string.IsNullOrEmpty(id) ? Environment.MachineName : id;
            }
        }
    }
}
