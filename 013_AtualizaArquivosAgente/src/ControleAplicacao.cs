/*
 * Runs the agent program's part of an update: it kills running Agente_comunicacao processes, runs
 * InstalaAgente.exe from the download folder against this program's base directory, and starts the
 * agent again with /AUTOUPDATE. Program calls fecharAplicacao, then instalaAgente, then
 * abrirAplicacao, each only if the one before returned true. The only state is the download folder
 * given to the constructor, which instalaAgente reads back through CaminhoDownlaod. Each method
 * catches its own exceptions, prints them and returns false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace AtualizaArquivosAgente
{
    class ControleAplicacao
    {
        private string caminhoDownload;
        /// <summary>
        /// The getter does not return the stored folder. It returns CaminhoInstaladorAgente's
        /// result: the installer path when both the folder and the file exist, otherwise an empty
        /// string.
        /// </summary>
        public string CaminhoDownlaod { get => CaminhoInstaladorAgente(); set => caminhoDownload = value; }

        private string caminhoAgente;
        public string CaminhoAgente { get => caminhoAgente; set => caminhoAgente = value; }

         
        public ControleAplicacao(string as_caminho_download)
        {
            CaminhoDownlaod = as_caminho_download;
        }

         
        //Abrir aplicacao do agente
        public bool abrirAplicacao()
        {
            bool retorno = false;
            try
            {
                Process p = new Process();
                // The agent executable must sit in this program's base directory, which is also
                // used as its working directory.
                p.StartInfo.FileName = AppDomain.CurrentDomain.BaseDirectory + @"\Agente_comunicacao.exe";
                p.StartInfo.Arguments = @"/AUTOUPDATE";
                p.StartInfo.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                p.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = false;
                p.Start();

                // Polls once a second, with no time limit, until a process with this name is
                // listed.
                while (Process.GetProcessesByName("Agente_comunicacao").Length == 0)
                {
                    Thread.Sleep(1000);
                }
                Thread.Sleep(1000);
                p.Close();
                retorno = true;
            }
            catch (Exception ex)
            {
                Console.Write(" Erro ao iniciar agente de comunicação " + ex.Message);
                retorno = false;
            }
            return retorno;
        }
         
        // Fechar aplicacao do agente
        public bool fecharAplicacao()
        {
            bool retorno = false;
            try
            {
                // With no matching process the loop is skipped and the method still returns true.
                foreach (Process pr in Process.GetProcessesByName("Agente_comunicacao"))
                {
                    pr.Kill();
                    pr.Close();
                }
                // Kill does not wait for the process to exit, so this pause gives the processes
                // time to end before the next step.
                Thread.Sleep(2000);
                retorno = true;
            }
            catch (Exception ex)
            {
                Console.Write(" Erro ao fechar agente de comunicação " + ex.Message);
                retorno = false;
            }
            return retorno;
        }
        public bool instalaAgente()
        {
            string pasta = AppDomain.CurrentDomain.BaseDirectory;
            bool retorno = false;
            try
            {
                if (System.IO.Directory.Exists(pasta))
                {
                    var argumento = new ControleArgumentos(pasta);

                    if (argumento.IsValid())
                    {
                        // Gets the full installer path, e.g. folder C:\Pkg gives
                        // C:\Pkg\InstalaAgente.exe. If the file is missing this is an empty
                        // string, File.Exists fails, and the method returns false without printing
                        // anything.
                        string caminhoDownload = (string)CaminhoDownlaod.Clone(); 
                        if (System.IO.File.Exists(caminhoDownload))
                        {
                            using (Process myp = new Process())
                            {
                                string argumentos = argumento.Argumento;
                                Regex regex = Utils.GetRegex();
                                // If the base directory contains any character matched by Utils'
                                // regex, such as & or a parenthesis, the installer gets no
                                // arguments. Otherwise it gets the ARGUMENTO_INSTALACAO switches
                                // with the base directory as /dir.
                                var ProcInfo = new ProcessStartInfo
                                {
                                    FileName = caminhoDownload,
                                    Arguments = regex.IsMatch(argumentos) ? string.Empty : string.Format(Utils.ARGUMENTO_INSTALACAO, argumento.Argumento)
                                };

                                if (ProcInfo != null)
                                {
                                    myp.StartInfo = ProcInfo;
                                    if (System.IO.File.Exists(ProcInfo.FileName)) 
                                    {
                                        myp.Start();
                                        // Blocks until the installer exits. Its exit code is not
                                        // read, so any finished run counts as success.
                                        myp.WaitForExit();
                                        myp.Close();
                                    }
                                    else
                                    {
                                        throw new Exception();
                                    }
                                    retorno = true;
                                }
                                else
                                {
                                    throw new Exception();
                                }
                            }
                        }
                    }

                }
                else
                {
                    throw new Exception();
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
                retorno = false;
            }
            return retorno;
        }
        private string CaminhoInstaladorAgente()
        {
            if (System.IO.Directory.Exists(caminhoDownload))
            {
                string path = caminhoDownload + Utils.NOME_ARQUIVO_AGENTE;
                if (File.Exists(path))
                {
                    return path;
                }
            }
            return string.Empty;
        }
    }
}
