/*
 * Runs the backup engine as a Windows service. OnStart flags service mode and connects through
 * ControleThreads, then starts processing. If either step fails, it stops the service with a fixed
 * nonzero exit code. OnStop undoes both steps in reverse order.
 */
using System.ServiceProcess;

namespace BackupNuvem
{
    public class ServicoBackupNuvem : ServiceBase
    {
        protected override void OnStart(string[] args)
        {
            DadosAplicacao.ibModoServico = true;

            Comum.Retorno resposta = ControleThreads.conectar();

            if (resposta.ibSucesso)
            {
                // iniciarProcesso runs only after a successful connect; otherwise the failed
                // connect result reaches the stop check below.
                resposta = ControleThreads.iniciarProcesso();
            }

            if (!resposta.ibSucesso)
            {
                ExitCode = 13816;
                Stop();
            }

        }

        protected override void OnStop()
        {
            ControleThreads.interromperProcesso();
            ControleThreads.desconectar();
        }

        internal void IniciarServicoTeste(string[] args)
        {
            
            OnStart(args);

            // In an interactive run, the service works for ten seconds before it is stopped.
            System.Threading.Thread.Sleep(10000);

            OnStop();
        
        }

    }

}
