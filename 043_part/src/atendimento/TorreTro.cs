/*
 * Hosts the service process. The constructor runs an installation check and either sets up the
 * service components or logs the returned message and ends the process. OnStart flags the shared
 * ExecucaoServico as running and starts its process, and OnStop interrupts it. The two talk
 * through ExitCode: a failed start sets it to 13816, so OnStop skips its log entry and leaves the
 * running flag alone. TestStartupAndStop runs the same startup from a console.
 */
using atendimento.Enums;
using ConexoesDBODBC.ConexoesDBBase;
using System;
using System.ComponentModel;
using System.ServiceProcess;
using System.Threading;

namespace atendimento
{
    public class TorreTro : ServiceBase
    {
        #region variaveis
        /// <summary>
        /// One ExecucaoServico instance serves both OnStart and OnStop, so the process OnStop
        /// interrupts is the one OnStart began.
        /// </summary>
        private 꽀.ExecucaoServico FnExecucao = new 꽀.ExecucaoServico();
        private IContainer components;
        #endregion

        #region construtor      
        public TorreTro()
        {
            꽀.VerificacaoInstalacao oSistema = new 꽀.VerificacaoInstalacao();
            string mensagem = oSistema.Verificar();
            // Any message other than the expected value counts as a failed check, and then
            // ServiceName and the components are never set.
            if (mensagem == a.gv.꽵())
            {
                InitializeComponent();
            }
            else
            {
                꽀.EventLogServico.IncluirLog(a.gv.꼤() + mensagem + a.gv.꽙(), Thread.CurrentThread.Name, a.gv.꾀(), a.gv.꼣(), null);
                // The process exits with code 0 inside the constructor, so Main never reaches
                // ServiceBase.Run or TestStartupAndStop.
                Environment.Exit(0);
            }
        }
        #endregion

        #region override
        protected override void OnStart(string[] args)
        {
            try
            {
                FnExecucao.ExecutandoServico = true;
                InitializationReturn Incializa = FnExecucao.IniciarProcesso();
                if (Incializa != InitializationReturn.Success)
                {
                    // Stop is requested before the failure is logged, and the 13816 marker tells
                    // OnStop that this run never started.
                    ExitCode = 13816;
                    Stop();
                    꽀.EventLogServico.IncluirLog(a.gv.꽺(), Thread.CurrentThread.Name, a.gv.꼞(), a.gv.꼢(), null);
                }
                else
                {
                    꽀.EventLogServico.IncluirLog(a.gv.꾏(), Thread.CurrentThread.Name, a.gv.꽈(), a.gv.꾓(), null);
                }
            }
            catch
            {
                ExitCode = 13816;
                Stop();
            }
        }
        protected override void OnStop()
        {
            try
            {
                FnExecucao.InterromperProcesso();
                // InterromperProcesso runs in every case. After a failed start, the log entry and
                // the ExecutandoServico reset are skipped.
                if (ExitCode != 13816)
                {
                    꽀.EventLogServico.IncluirLog(a.gv.꽫꽀(), Thread.CurrentThread.Name, a.gv.꽫꽫(), a.gv.꾓(), null);
                    FnExecucao.ExecutandoServico = false;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region metodos
        internal void TestStartupAndStop(string[] args)
        {
            꽀.EventLogServico.IncluirLog(a.gv.꽫꼻(), Thread.CurrentThread.Name, a.gv.꽫꼨(), a.gv.꼢(), null);
            OnStart(args);
            // Blocks until a console line is read so the interactively started process stays
            // alive. OnStop is not called here.
            Console.ReadLine();
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.ServiceName = a.gv.꽫꽒();
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
