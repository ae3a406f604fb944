/*
 * Reads one Base64 command-line argument holding UTF-8 JSON and deserializes it into
 * ConfiguracaoAgente. It then applies the settings to the machine: it can create event log
 * sources, write connection and proxy values under HKLM, switch the service start mode through
 * WMI, and add or remove a Run entry. It can also rewrite the service security descriptor with sc
 * so a validated SID gets extra rights. Main drives the whole flow, and the exit code reports the
 * outcome: 1 on success, -1 on failure, and 0 when there is no argument or the JSON is null.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Microsoft.Win32;
using System.Diagnostics;
using System.Security;
using System.Management;

namespace AgenteRegedit
{
    class Program
    {
        private static readonly string APP_SC = "sc";
        private readonly string PATHAGENTE = @"SOFTWARE\Domínio Sistemas Ltda.\AgenteDorleVex";
        private readonly string PATHSERVICO = @"SOFTWARE\Domínio Sistemas Ltda.\DorleVex";
        private readonly string NOMESERVICO = "TorreTro";
        private readonly string NOMESERVICO2 = "TorreTrolog";
        /// <summary>
        /// Event log that both event sources created by of_criarPastaEventos are registered under.
        /// </summary>
        private readonly string NOMEPASTAEVENTO = "Dominio Sistemas - Now Part of CyvaVio";
        /// <summary>
        /// SDDL passed to "sc sdset"; the {0} entry receives the caller's SID and grants it the RP,
        /// WP, DT and LO rights on the service, alongside the fixed entries for the built-in
        /// accounts.
        /// </summary>
        private readonly string ARGUMENTO_SERVICO = "sdset \"TorreTro\" D:" +
            "(A;;CCLCSWRPWPDTLOCRRC;;;SY)" +
            "(A;;CCDCLCSWRPWPDTLOCRSDRCWDWO;;;BA)" +
            "(A;;CCLCSWLOCRRC;;;IU)" +
            "(A;;CCLCSWLOCRRC;;;SU)" +
            "(A;;CR;;;AU)" +
            "(A;;CCLCSWRPWPDTLOCRRC;;;PU)" +
            "(A;;RPWPDTLO;;;{0})" +
            "S:(AU;FA;CCDCLCSWRPWPDTLOCRSDRCWDWO;;;WD)";

        static void Main(string[] args)
        {
            string lsConfig;
            Program loApp = new Program();
            // Accepts the usual SID shape, e.g. "S-1-5-21-1-2-3-1001": "S-1-5-", then four "n-"
            // groups (within the 1 to 14 allowed), then "1001".
            System.Text.RegularExpressions.Regex loRegexSid = new System.Text.RegularExpressions.Regex(@"^S-\d-\d+-(\d+-){1,14}\d+$");
            bool lbResult = false;

            // Here lbResult means "no input"; after deserialization it is reused to mean "SID is
            // valid".
            lbResult = args.Length == 0 || string.IsNullOrEmpty(args[0]);
            if (!lbResult)
            {
                lsConfig = Base64Decode(args[0].Clone().ToString());
                try
                {
                    ConfiguracaoAgente loConfiguracoesAgente = JsonConvert.DeserializeObject<ConfiguracaoAgente>(lsConfig);
                    if (loConfiguracoesAgente != null)
                    {
                        if (loConfiguracoesAgente.HasEventos())
                        {
                            loApp.of_criarPastaEventos();
                        }

                        lbResult = loConfiguracoesAgente.Sid != null && loRegexSid.IsMatch(loConfiguracoesAgente.Sid);
                        // Yields the SID only when it is non-empty and matched the regex,
                        // otherwise "", so an invalid SID never reaches the sc arguments.
                        string lsSid = (!string.IsNullOrEmpty(loConfiguracoesAgente.Sid) & lbResult) ? loConfiguracoesAgente.Sid : string.Empty;

                        // of_registrar also returns true when NomeConexao is empty without writing
                        // anything, so IsConfigurarRegedit is what decides whether this branch is
                        // taken.
                        if (loApp.of_registrar(loConfiguracoesAgente.NomeConexao,
                            loConfiguracoesAgente.InicioAutomatico,
                            loConfiguracoesAgente.ProxyAtivo,
                            loConfiguracoesAgente.EnderecoProxy,
                            loConfiguracoesAgente.PortaProxy,
                            loConfiguracoesAgente.UserProxy,
                            loConfiguracoesAgente.SenhaProxy,
                            loConfiguracoesAgente.CaminhoAgente) && loConfiguracoesAgente.IsConfigurarRegedit())
                        {
                            // The non-short-circuit & means sc is always run; the result is 1 only
                            // if sc started and the SID was valid. With an invalid SID, sc still
                            // runs with an empty SID in the descriptor.
                            if (loApp.of_segurancaServico(lsSid) & lbResult)
                            {
                                Environment.Exit(1);
                            }
                            else
                            {
                                Environment.Exit(-1);
                            }
                        }
                        else if (loConfiguracoesAgente.IsPermitirUsuario() && lsSid != "")
                        {
                            if (loApp.of_segurancaServico(lsSid) & lbResult)
                            {
                                Environment.Exit(1);
                            }
                            else
                            {
                                Environment.Exit(-1);
                            }
                        }
                        else
                        {
                            Environment.Exit(-1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any deserialization or registry error ends with exit code -1 after printing
                    // the message.
                    Console.WriteLine(ex.Message);
                    Environment.Exit(-1);
                }
            }
        }

        private void of_criarPastaEventos()
        {
            // CreateEventSource throws for an existing source, so each one is created only when
            // absent, which makes repeated runs harmless.
            if (!EventLog.SourceExists(NOMESERVICO))
            {
                EventLog.CreateEventSource(NOMESERVICO, NOMEPASTAEVENTO);
            }

            if (!EventLog.SourceExists(NOMESERVICO2))
            {
                EventLog.CreateEventSource(NOMESERVICO2, NOMEPASTAEVENTO);
            }
        }

        /// <summary>
        /// Runs "sc sdset" with the SID placed into ARGUMENTO_SERVICO. It returns true as soon as
        /// the process started and exited, whatever sc's own exit code was, and false if starting
        /// it threw. The caller passes a non-null string.
        /// </summary>
        private bool of_segurancaServico(string asSID)
        {
            bool lb_retorno = false;
            string lsSid = asSID.Clone().ToString();

            try
            {
                Process p = new Process();
                ProcessStartInfo pi = new ProcessStartInfo
                {
                    FileName = APP_SC,
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Arguments = string.Format(ARGUMENTO_SERVICO, lsSid)
                };
                p.StartInfo = pi;
                if (p.Start())
                {
                    // Spins on HasExited until sc finishes; WaitForExit after it then returns at
                    // once.
                    do
                    {
                    }
                    while (!p.HasExited);
                    lb_retorno = true;
                }
                p.WaitForExit();
                p.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return lb_retorno;
        }

        /// <summary>
        /// Writes the connection and proxy values, sets the service start mode and the Run entry.
        /// It returns false only if a registry step throws. Null arguments fall back to the
        /// defaults, except asCaminhoAgente, which is used only for the Run value and is never
        /// stored under the agent key.
        /// </summary>
        public bool of_registrar(string asNomeConexao = "",
            string asIniciarAutomatico = "1",
            string asProxyAtivo = "",
            string asEnderecoProxy = "",
            string asPortaProxy = "",
            string asUserProxy = "",
            string asSenhaProxy = "",
            string asCaminhoAgente = "")
        {
            bool lb_retorno = true;
            string lsNome = "";
            string lsAuto = "1";
            string lsProxyAtivo = "";
            string lsEnderecoProxy = "";
            string lsPortaProxy = "";
            string lsUserProxy = "";
            string lsSenhaProxy = "";
            string lsCaminhoAgente = "";

            lsNome = asNomeConexao ?? "";
            lsAuto = asIniciarAutomatico ?? "1";
            lsProxyAtivo = asProxyAtivo ?? "";
            lsEnderecoProxy = asEnderecoProxy ?? "";
            lsPortaProxy = asPortaProxy ?? "";
            lsUserProxy = asUserProxy ?? "";
            lsSenhaProxy = asSenhaProxy ?? "";
            lsCaminhoAgente = asCaminhoAgente;
            // An empty connection name skips every write and still reports success.
            if (lsNome != "")
            {
                try
                {
                    // Ensures the service key exists so the OpenSubKey at the end returns a key;
                    // failures here are ignored.
                    Registry.LocalMachine.CreateSubKey(PATHSERVICO);
                }
                catch { }
                try
                {
                    using (RegistryKey rkAgente = Registry.LocalMachine.OpenSubKey(PATHAGENTE, true))
                    {
                        // OpenSubKey returns null when the agent key does not exist yet, so it is
                        // created and the same seven values are written into the new key.
                        if (rkAgente == null)
                        {
                            RegistryKey rkData = Registry.LocalMachine.CreateSubKey(PATHAGENTE);
                            {
                                rkData.SetValue("NomeConexao", lsNome);
                                rkData.SetValue("ServicoAutomatizado", lsAuto);
                                rkData.SetValue("ProxyHabilitado", lsProxyAtivo);
                                rkData.SetValue("ProxyEndereco", lsEnderecoProxy);
                                rkData.SetValue("ProxyPorta", lsPortaProxy);
                                rkData.SetValue("ProxyUsuario", lsUserProxy);
                                rkData.SetValue("ProxySenha", lsSenhaProxy);
                            }
                        }
                        else
                        {
                            rkAgente.SetValue("NomeConexao", lsNome);
                            rkAgente.SetValue("ServicoAutomatizado", lsAuto);
                            rkAgente.SetValue("ProxyHabilitado", lsProxyAtivo);
                            rkAgente.SetValue("ProxyEndereco", lsEnderecoProxy);
                            rkAgente.SetValue("ProxyPorta", lsPortaProxy);
                            rkAgente.SetValue("ProxyUsuario", lsUserProxy);
                            rkAgente.SetValue("ProxySenha", lsSenhaProxy);
                        }
                    }

                    // Only the exact string "1" counts as automatic; any other value, including
                    // "", selects manual start and removes the Run entry.
                    if (lsAuto == "1")
                    {
                        //Inclui opção de serviço em execução
                        of_set_startType(true);

                        //Inclui opção de inicializar com o windows
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                        {
                            // The path is wrapped in quotes so a path containing spaces is started
                            // as one executable.
                            key.SetValue("Agente de Comunicação com o Domínio Atendimento", "\"" + lsCaminhoAgente + "\"");
                        }
                    }
                    else
                    {
                        //Exclui opção de serviço em execução
                        of_set_startType(false);

                        //Exclui opção de inicializar com o windows
                        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true))
                        {
                            // Passing false makes deleting a missing value a no-op instead of an
                            // exception.
                            key.DeleteValue("Agente de Comunicação com o Domínio Atendimento", false);
                        }
                    }

                    Registry.LocalMachine.OpenSubKey(PATHSERVICO, true).SetValue("conexao", lsNome);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("of_set_AgentRegistry:" + ex.Message);
                    lb_retorno = false;
                }
            }
            return lb_retorno;
        }

        /// <summary>
        /// Sets the service start mode through the WMI Win32_Service ChangeStartMode method, using
        /// Automatic or Manual. Errors are only printed, and the method's return value is ignored,
        /// so of_registrar's result does not reflect whether the change succeeded.
        /// </summary>
        public void of_set_startType(Boolean ab_automatica)
        {
            try
            {
                string lsVariable = NOMESERVICO; //Chave for Service
                using (ManagementObject wmiService = new ManagementObject(new ManagementPath(string.Format("Win32_Service.Name='{0}'", lsVariable))))
                {
                    if (ab_automatica)
                    {
                        wmiService.InvokeMethod("ChangeStartMode", new Object[] { "Automatic" });
                    }
                    else
                    {
                        wmiService.InvokeMethod("ChangeStartMode", new Object[] { "Manual" });
                    }
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine("of_set_startType: " + exc.Message);
            }
        }

        /// <summary>
        /// UTF-8 bytes to Base64, the inverse of Base64Decode; e.g. "{}" becomes "e30=".
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            return System.Convert.ToBase64String(plainTextBytes);
        }

        /// <summary>
        /// Turns the argument back into the JSON text; malformed Base64 makes FromBase64String
        /// throw a FormatException.
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            var base64EncodedBytes = System.Convert.FromBase64String(base64EncodedData);
            return System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
        }
    }
}
