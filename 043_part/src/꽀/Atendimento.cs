/*
 * Chooses how to run. An interactive session starts the service in the console through
 * TestStartupAndStop. Otherwise ServiceBase.Run hands a new TorreTro to the service control
 * manager.
 */
using System;
using System.ServiceProcess;
using atendimento;
using ConexoesDBODBC.ConexoesDBBase;

namespace 꽀
{
    static class Atendimento
    {
        /// <summary>
        /// Ponto de entrada principal para o aplicativo.
        /// </summary>
        static void Main(string[] args)
        {
            if (Environment.UserInteractive)
            {
                atendimento.TorreTro servico = new atendimento.TorreTro();
                servico.TestStartupAndStop(args);
            }
            else
            {
                ServiceBase.Run(new ServiceBase[]
                {
                    new atendimento.TorreTro()
                });
            }
        }
    }
}
