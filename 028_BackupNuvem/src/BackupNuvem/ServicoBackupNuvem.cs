using System.ServiceProcess;

namespace BackupNuvem
{
    /// <summary>
    /// Windows service host; startup runs two checks in order and stops the service if either
    /// fails.
    /// </summary>
    public class ServicoBackupNuvem : ServiceBase
    {
        protected override void OnStart(string[] args)
        {
            꺢.껬.꺢(true);

            꺢.꺙 resposta = 꺢.껃.꼊();

            if (resposta.껨껴)
            {
                // The second check runs only when the first succeeded, so one failed response
                // covers both.
                resposta = 꺢.껃.꺼();
            }

            if (!resposta.껨껴)
            {
                // A nonzero exit code lets the service control manager record why the service
                // stopped itself.
                ExitCode = 13816;
                Stop();
            }

        }

        protected override void OnStop()
        {
            꺢.껃.꺺();
            꺢.껃.꼔();
        }

        /// <summary>
        /// Interactive test run: start, let the workers run for ten seconds, then stop.
        /// </summary>
        internal void IniciarServicoTeste(string[] args)
        {
            
            OnStart(args);

            System.Threading.Thread.Sleep(10000);

            OnStop();
        
        }

    }

}
