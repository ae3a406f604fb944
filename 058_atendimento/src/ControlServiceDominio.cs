/*
 * Wraps the Windows service named by SERVICENAME with status queries, start and stop, start-mode
 * changes and an elevated fallback. Every operation passes the same gate: DISABLESERVICE must be
 * false and ibDataCenter on iControlApp.Regedit must be false. When the gate is closed, methods do
 * nothing and queries return false or "". The constructor binds ServiceControl, and every later
 * call refreshes that controller before reading Status. of_verify copies the running and starting
 * flags into iControlApp, and when a start is refused with access denied, executarAgenteRegedit
 * runs a helper executable with the current SID and the start is retried once.
 */
using System;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Management;
using System.Management.Instrumentation;
using System.Diagnostics;
using System.IO;
using System.ComponentModel;
using System.Linq;

namespace atendimento
{
    class ControlServiceDominio
    {
        #region Variables
        /// <summary>
        /// The name used both by ServiceController and in the WMI Win32_Service path; it must match
        /// the installed service's name.
        /// </summary>
        public const string SERVICENAME = "TorreTro";
        /// <summary>
        /// Setting this to true turns every method of the class into a no-op.
        /// </summary>
        public bool DISABLESERVICE = false;

        /// <summary>
        /// Assigned only in the constructor, and only when the gate is open.
        /// </summary>
        ServiceController ServiceControl;
        GenericEventLog iEventLog = new GenericEventLog();

        public ControlApp iControlApp = new ControlApp();
        #endregion

        #region Methods
        /// <summary>
        /// Reading Status forces the controller to query the service. This throws
        /// InvalidOperationException when no service of that name is installed. The message box is
        /// then followed by Application.Exit when a message loop runs, and by process exit with
        /// code 1 otherwise. Application.Exit returns to this code, so of_verify still runs next
        /// and any failure it hits is logged.
        /// </summary>
        public ControlServiceDominio()
        {
            try
            {
                if (DISABLESERVICE == false && iControlApp.Regedit.ibDataCenter == false)
                {
                    try
                    {
                        try
                        {
                            ServiceControl = new ServiceController(SERVICENAME);
                            ServiceControllerStatus lStatusInicial = ServiceControl.Status;
                        }
                        catch (InvalidOperationException)
                        {
                            MessageBox.Show("Serviço não instalado, Impossivel executar este aplicativo.");

                            if (Application.MessageLoop)
                            {
                                // WinForms app
                                Application.Exit();
                            }
                            else
                            {
                                // Console app
                                System.Environment.Exit(1);
                            }
                        }
                        of_verify();
                    }
                    catch (Exception ex)
                    {
                        iEventLog.of_write_log("ControlServiceDominio: " + ex.Message);
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Runs AgenteRegedit.exe from the entry assembly's folder, passing the settings as one
        /// command-line argument, and waits for it to exit. Returns true only for exit code 1. Any
        /// other exit code shows an error box unless abEsconderMensagem is set. If the process
        /// cannot be started, the exception is swallowed and the method returns false with no
        /// message.
        /// </summary>
        public bool executarAgenteRegedit(string asParametros, bool abEsconderMensagem = false)
        {
            bool retorno = false;

            // AgenteRegedit.exe reads its settings as one base64 JSON object, so the Name="value"
            // pairs of the callers become its fields.
            string pars = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(
                System.Text.RegularExpressions.Regex.Matches(asParametros, "(\\w+)=\"([^\"]*)\"").Cast<System.Text.RegularExpressions.Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value))));

            // For example, ' SID="S-1-5-21-1"' becomes {"SID":"S-1-5-21-1"} before base64
            // encoding. Text outside Name="value" pairs is ignored, and a repeated name makes
            // ToDictionary throw before any process starts.
            Process process = new Process();
            process.StartInfo.FileName = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "AgenteRegedit.exe");
            process.StartInfo.Arguments = pars;
            // With UseShellExecute set, CreateNoWindow has no effect, so WindowStyle Hidden is
            // what hides the helper's window.
            process.StartInfo.UseShellExecute = true;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;


            try
            {
                if (process.Start())
                {
                    // Polls HasExited until the helper ends, blocking the calling thread; ExitCode
                    // can only be read after the process has exited.
                    do
                    {
                    } while (process.HasExited == false);

                    if (process.ExitCode == 1)
                        retorno = true;
                    else
                    {
                        if (!abEsconderMensagem)
                            MessageBox.Show("Não foi possivel gravar as alterações. Tente novamente");
                    }
                }
            }
            catch { }
            return retorno;
        }

        /// <summary>
        /// Starts the service when it is neither running nor in a transitional state, then
        /// refreshes iControlApp through of_verify. abForceWithAdmin allows one elevated retry: on
        /// access denied, the current user's SID is sent to the helper, and if the helper reports
        /// success the method calls itself with false, so a second denial cannot loop.
        /// </summary>
        public void of_startService(bool abForceWithAdmin = true)
        {
            string sMensagemErro = "";
            string psAdParametros = "";

            if (DISABLESERVICE == false && iControlApp.Regedit.ibDataCenter == false)
            {
                try
                {
                    if (serviceIsActive() == false)
                    {
                        // Status is read again here; a service in a transitional state such as
                        // StartPending is not sent another Start, and only the flags are
                        // refreshed.
                        if (serviceIsActive() == false && serviceIsStarting() == false)
                        {
                            ServiceControl.Start();
                        }
                        of_verify();
                    }
                }
                catch (Exception ex)
                {
                    // ServiceController.Start wraps the Win32 failure in an
                    // InvalidOperationException, so the native error code is read from the inner
                    // Win32Exception.
                    if (ex.InnerException != null)
                    {
                        Win32Exception IsException = ex.InnerException as Win32Exception;

                        if (IsException != null && IsException.NativeErrorCode == 5 && abForceWithAdmin != false)//---- 5 = Permission Denied
                        {
                            psAdParametros += " SID=\"" + ControlSID.GetSid() + "\"";
                            
                            if(executarAgenteRegedit(psAdParametros))
                            {
                                of_startService(false);
                            }
                        }
                        else
                        {
                            sMensagemErro = ex.InnerException.Message;

                            if (iControlApp.Regedit.ibDataCenter)
                                ControleEventLog.of_incluir_logFisicoErro("Erro ao Iniciar o Serviço: " + sMensagemErro);

                            else
                                MessageBox.Show("Erro ao Iniciar o Serviço: " + sMensagemErro);
                        }
                    }
                    else
                    {
                        if (iControlApp.Regedit.ibDataCenter)
                            ControleEventLog.of_incluir_logFisicoErro("Erro ao Iniciar o Serviço: " + ex.Message);

                        else
                            MessageBox.Show("Erro ao Iniciar o Serviço: " + ex.Message);
                    }

                    // Every failure, including one on the access-denied path, is also written to
                    // the event log with the outer exception's message.
                    iEventLog.of_write_log("Erro ao Iniciar o Serviço: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Sends Stop only when Status is Running; a stopped or transitional service just gets its
        /// flags refreshed. Stop returns without waiting, so the refreshed flags usually show
        /// StopPending, which serviceIsStarting reports as true.
        /// </summary>
        public void of_stopService()
        {
            if (DISABLESERVICE == false && iControlApp.Regedit.ibDataCenter == false)
            {
                try
                {
                    if (serviceIsActive() == true)
                    {
                        ServiceControl.Stop();
                    }
                    of_verify();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("of_stopService:" + ex.Message);
                    iEventLog.of_write_log("of_stopService: [" + ex.GetType().Name + "] - " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Always returns true. The actual results go into iControlApp.ibServiceStart and
        /// idServiceStarting, which stay unchanged when the gate is closed.
        /// </summary>
        public bool of_verify()
        {
            if (DISABLESERVICE == false && iControlApp.Regedit.ibDataCenter == false)
            {
                try
                {
                    //-------------- verifica estado do serviço
                    iControlApp.ibServiceStart = serviceIsActive();

                    iControlApp.idServiceStarting = serviceIsStarting();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("of_verify" + ex.Message);
                    iEventLog.of_write_log("of_verify: " + ex.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// Each status method calls Refresh first, because ServiceController caches Status after
        /// the first read and a long-lived instance would otherwise report stale state. Errors are
        /// logged and yield false.
        /// </summary>
        public bool serviceIsActive()
        {
            bool retorno = false;

            if (DISABLESERVICE == false && iControlApp.Regedit.ibDataCenter == false)
            {
                try
                {
                    ServiceControl.Refresh();
                    retorno = (ServiceControl.Status == ServiceControllerStatus.Running ? true : false);
                }
                catch (Exception ex)
                {
                    iEventLog.of_write_log("serviceIsActive: " + ex.Message);
                }
            }

            return retorno;
        }

        /// <summary>
        /// True only for Stopped; transitional states give false both here and in serviceIsActive.
        /// </summary>
        public bool serviceIsStopped()
        {
            bool retorno = false;

            if (DISABLESERVICE == false && iControlApp.Regedit.ibDataCenter == false)
            {
                try
                {
                    ServiceControl.Refresh();
                    retorno = (ServiceControl.Status == ServiceControllerStatus.Stopped ? true : false);
                }
                catch (Exception ex)
                {
                    iEventLog.of_write_log("serviceIsStopped: " + ex.Message);
                }
            }

            return retorno;
        }

        /// <summary>
        /// True for every state other than Running and Stopped. So StopPending, Paused and the
        /// pause or continue pending states count as starting, just as StartPending does.
        /// </summary>
        public bool serviceIsStarting()
        {
            bool retorno = false;

            if (DISABLESERVICE == false && iControlApp.Regedit.ibDataCenter == false)
            {
                try
                {
                    ServiceControl.Refresh();
                    retorno = ((ServiceControl.Status != ServiceControllerStatus.Running
                                    && ServiceControl.Status != ServiceControllerStatus.Stopped) ? true : false);
                }
                catch (Exception ex)
                {
                    iEventLog.of_write_log("serviceIsStarting: " + ex.Message);
                }
            }

            return retorno;
        }

        /// <summary>
        /// Returns the ServiceControllerStatus name, such as Running or StartPending, or "" when
        /// the gate is closed or the read fails.
        /// </summary>
        public string of_get_statusService()
        {
            string retorno = "";

            if (DISABLESERVICE == false && iControlApp.Regedit.ibDataCenter == false)
            {
                try
                {
                    ServiceControl.Refresh();
                    retorno = Convert.ToString(ServiceControl.Status);
                }
                catch (Exception ex)
                {
                    iEventLog.of_write_log("of_get_statusService: " + ex.Message);
                }
            }
            return retorno;
        }

        /// <summary>
        /// ServiceController has no setter for the start mode, so this invokes the WMI
        /// Win32_Service ChangeStartMode method on the service found by name. Only Automatic or
        /// Manual is ever requested, and a thrown exception is logged.
        /// </summary>
        public void of_set_startType(bool ab_automatica)
        {
            if (DISABLESERVICE == false && iControlApp.Regedit.ibDataCenter == false)
            {
                try
                {
                    string serv = SERVICENAME;

                    // Win32_Service.Name='...' selects the single service instance through its key
                    // property.
                    string objPath = string.Format("Win32_Service.Name='{0}'", serv);
                    using (ManagementObject service = new ManagementObject(new ManagementPath(objPath)))
                    {
                        if (ab_automatica)
                        {
                            service.InvokeMethod("ChangeStartMode", new object[] { "Automatic" });
                        }
                        else
                        {
                            service.InvokeMethod("ChangeStartMode", new object[] { "Manual" });
                        }
                    }
                }
                catch (Exception ex)
                {
                    iEventLog.of_write_log("of_set_startType: " + ex.Message);
                }
            }
        }
        #endregion
    }
}
