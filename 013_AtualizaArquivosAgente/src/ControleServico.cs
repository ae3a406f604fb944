/*
 * Stops and starts the Windows service TorreTro through one ServiceController, created along with
 * the object. Stopping waits up to a minute for the Stopped status, then waits for every TorreTro
 * process to disappear. Starting acts only on a stopped service. Errors, such as a missing service
 * or a timed-out wait, are printed and returned as false.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;

namespace AtualizaArquivosAgente
{
    class ControleServico
    {
        private ServiceController ctrlService = new ServiceController("TorreTro");

        public ControleServico()
        {
        }


        //Metodos relacionados ao serviço

        //Parar o Serviço do agente
        public bool pararServicoAgente()
        {
            bool retorno = false;
            try
            {
                if (ctrlService != null)
                {
                    // Only a service that is running, pausing or stopping gets a Stop call. Any
                    // other status, such as Stopped or Paused, goes straight to the process wait.
                    if (ctrlService.Status == ServiceControllerStatus.Running || ctrlService.Status == ServiceControllerStatus.PausePending || ctrlService.Status == ServiceControllerStatus.StopPending)
                    {
                        ctrlService.Stop();
                        // WaitForStatus throws if Stopped is not reached within a minute, which
                        // leads to the catch and a false result.
                        ctrlService.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1));
                        ctrlService.Close();
                    }
                    else
                    {
                        ctrlService.Close();
                    }
                }

                retorno = aguardarProcessoServicoFechar();
            }
            catch (Exception ex)
            {
                Console.Write("Erro ao parar serviço " + ex.Message);
                retorno = false;
            }
            return retorno;
        }

        //Iniciar Serviço que está parado
        public bool iniciarServicoAgente()
        {
            bool retorno = false;
            try
            {
                if (ctrlService != null)
                {
                    // A service in any other state is left as it is and still reported as true.
                    if (ctrlService.Status == ServiceControllerStatus.Stopped)
                    {
                        ctrlService.Start();
                        ctrlService.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(1));
                        ctrlService.Close();
                        ctrlService.Dispose();
                    }
                }
                retorno = true;
            }
            catch (Exception ex)
            {
                Console.Write("Erro ao iniciar serviço " + ex.Message);
                retorno = false;
            }
            return retorno;
        }

        //Verifica se o processo foi encerrado
        public bool aguardarProcessoServicoFechar()
        {
            bool retorno = false;
            try
            {
                // Polls once a second with no time limit, so this returns only once no process
                // named TorreTro is left.
                while (Process.GetProcessesByName("TorreTro").Length != 0)
                {
                    Thread.Sleep(1000);
                }
                retorno = true;
            }
            catch (Exception ex)
            {
                Console.Write(" Erro ao fechar processo serviço " + ex.Message);
                retorno = false;
            }
            return retorno;
        }
    }
}
