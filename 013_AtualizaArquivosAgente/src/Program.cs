/*
 * Entry point of the updater. It decodes the download folder from the first argument, stops the
 * service, closes the agent, installs the new agent and opens it again.
 */
using System;

namespace AtualizaArquivosAgente
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
                // args[0] must be Base64 of a UTF-8 path. A missing argument or bad Base64 throws,
                // and the outer catch only prints the message.
                string pathDownload = Utils.Base64Decode((string) args[0].Clone());
                if (!string.IsNullOrEmpty(pathDownload))
                {
                    // Turns doubled backslashes into single ones, e.g. C:\\Pkg becomes C:\Pkg.
                    pathDownload = pathDownload.Replace("\\\\", "\\");
                    Console.WriteLine(pathDownload);
                    var ctrl = new ControleServico();
                    var atEx = new ControleAplicacao((string)pathDownload.Clone());
                    var atAr = new ControleArquivos((string)pathDownload.Clone());

                    // && stops at the first step that returns false, so none of the later steps
                    // run.
                    if ((
                    //Fecha todos os servicos
                        ctrl.pararServicoAgente()
                    //Fecha todos os proccessos do agente
                && atEx.fecharAplicacao()
                //Instala o novo agente
                && atEx.instalaAgente()
                && atAr.deletaArquivosBaixadosAgente()
                //Executa novo agente
                && atEx.abrirAplicacao()) == false)
                    {
                        atAr.deletaArquivosBaixadosAgente();
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
