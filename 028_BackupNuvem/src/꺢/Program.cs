/*
 * Entry point that checks the arguments first: a valid request with action 3 runs EnviarBackup
 * once and exits with that result's additional code. Every other start runs the service.
 */
using System;

namespace 꺢
{
    class Program {

        static void Main(string[] args) {

            ServicoBackupNuvem.FuncoesBanco argumentos = new ServicoBackupNuvem.FuncoesBanco(args);

            if (argumentos.ValidarParametros().ibSucesso) {

                if (argumentos.Acao == 3) {
                    Environment.ExitCode = argumentos.EnviarBackup().iiCodigoAdicional;
                    return;
                }
            }

            // A console session runs the service in-process through IniciarServicoTeste; otherwise
            // it is handed to the service control manager.
            if (Environment.UserInteractive) {

                BackupNuvem.ServicoBackupNuvem servico = new BackupNuvem.ServicoBackupNuvem();
                servico.IniciarServicoTeste(args);

            } else {
            
                System.ServiceProcess.ServiceBase.Run(new BackupNuvem.ServicoBackupNuvem());
            
            }
        
        }

    }

}
