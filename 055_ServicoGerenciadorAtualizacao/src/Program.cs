/*
 * Entry point: when run from an interactive session it starts the service in the console through
 * TestStartupAndStop; otherwise it hands an instance to the Service Control Manager. Any
 * exception, such as the database connection failure thrown by the constructor, is written to the
 * event log instead of escaping.
 */
using System;
using System.ServiceProcess;

namespace ServicoGerenciadorAtualizacao
{
    static class Program
    {
        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {

                if (Environment.UserInteractive)
                {
                    ServicoGerenciadorAtualizacao servico = new ServicoGerenciadorAtualizacao();
                    servico.TestStartupAndStop(args);
                }
                else // roda como serviço
                {
                    ServiceBase[] ServicesToRun;
                    ServicesToRun = new ServiceBase[] { new ServicoGerenciadorAtualizacao() };
                    ServiceBase.Run(ServicesToRun);
                }
            }
            catch (Exception ex)
            {
                // The message goes to the event log with code 2, so a failed start leaves a trace
                // even without a console.
                Notificacao.GravaLogEventos(ex.Message, 2);
            }
        }
    }
}
