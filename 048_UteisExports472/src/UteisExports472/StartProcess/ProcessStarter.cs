/*
 * Runs an executable without a window and returns its captured output: standard error when the
 * process wrote any, otherwise standard output. Iniciar is the public entry point and delegates to
 * Start, which blocks until the process exits.
 */
using System;
using System.Diagnostics;

namespace UteisExports472.StartProcess
{
    public class ProcessStarter
    {
        public string Iniciar(string fileName, string workDir, string args)
        {
            return Start(fileName, workDir, args);
        }

        private string Start(string fileName, string workDir, string args)
        {
            try
            {
                // UseShellExecute must be false for the output and error streams to be redirected.
                ProcessStartInfo oInfo = new ProcessStartInfo()
                {
                    FileName = fileName,
                    WorkingDirectory = workDir,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true,
                    Arguments = args
                };

                Process oProcess = new Process();
                oProcess.StartInfo = oInfo;

                using (Process p = oProcess)
                {
                    p.Start();
                    // Standard error is read in the background while standard output is read to the end.
                    var erroTask = p.StandardError.ReadToEndAsync();
                    // Draining both pipes at once keeps a full error pipe from stalling the child
                    // while standard output is still being read.
                    string output = p.StandardOutput.ReadToEnd();
                    string erro = erroTask.Result;
                    p.WaitForExit();

                    string retorno = output;

                    // Any text on standard error replaces standard output completely, whatever the
                    // exit code.
                    if (!string.IsNullOrEmpty(erro))
                    {
                        retorno = erro;
                    }
                    return retorno;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
