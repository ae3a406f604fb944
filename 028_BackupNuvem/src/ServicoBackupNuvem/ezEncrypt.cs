/*
 * Packs a list of existing files into one password-protected archive by running an external
 * program and waiting for it to finish. The result is reported as a boolean. Argument checks and
 * the missing-file check throw inside the method's own try block, so every failure ends in a
 * text-log entry and a false return rather than an exception reaching the caller.
 */
namespace ServicoBackupNuvem
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using BackupNuvem;

    public class ezEncrypt
    {
        public static bool Criptografar(List<string> arquivos, string arquivoDestino, string senha)
        {
            bool sucesso = false;
            try
            {
                if (arquivos == null || arquivos.Count == 0)
                {
                    throw new ArgumentException(a.m.꺢(), a.m.껙());
                }

                if (string.IsNullOrWhiteSpace(arquivoDestino))
                {
                    throw new ArgumentException(a.m.꺼(), a.m.껓());
                }

                if (string.IsNullOrWhiteSpace(senha))
                {
                    throw new ArgumentException(a.m.꺺(), a.m.껠());
                }

                foreach (var item in arquivos)
                {
                    if (!File.Exists(item))
                    {
                        throw new FileNotFoundException(a.m.껨(), item);
                    }
                }

                Console.WriteLine(a.m.꼊());
                // Each path is wrapped on both sides with the same text, and the paths are then
                // joined into one argument string.
                var tmp = string.Join(a.m.꼔(), arquivos.ConvertAll(p => a.m.꺼껇() + p + a.m.꺼껇()));

                var inicio = new ProcessStartInfo();
                inicio.FileName = a.m.꼑();
                inicio.Arguments = a.m.껝() + senha + a.m.껂() + arquivoDestino + a.m.꼋() + tmp;
                // UseShellExecute must be false so that the output and error streams can be
                // redirected.
                inicio.UseShellExecute = false;
                inicio.RedirectStandardOutput = true;
                inicio.RedirectStandardError = true;
                inicio.CreateNoWindow = true;

                using (var processo = Process.Start(inicio))
                {
                    if (processo == null)
                    {
                        throw new InvalidOperationException(a.m.꺻());
                    }

                    // Standard output is drained asynchronously while standard error is read to
                    // the end. Reading both streams synchronously could block if the child fills
                    // one pipe while the parent waits on the other.
                    processo.BeginOutputReadLine();
                    string erro = processo.StandardError.ReadToEnd();

                    // After WaitForExit, ExitCode is available. A non-zero code becomes an
                    // exception that carries the captured error text.
                    processo.WaitForExit();

                    if (processo.ExitCode != 0)
                    {
                        throw new Exception($"{a.m.꺦()}{erro}");
                    }
                }

                ControleLog.inserirLogTXT(a.m.꺥());
                sucesso = true;
            }
            catch (ArgumentException ex)
            {
                ControleLog.inserirLogTXT($"{a.m.껊()}{ex.Message}");
            }
            catch (FileNotFoundException ex)
            {
                ControleLog.inserirLogTXT($"{a.m.껭()}{ex.Message}");
            }
            catch (InvalidOperationException ex)
            {
                ControleLog.inserirLogTXT($"{a.m.꺘()}{ex.Message}");
            }
            catch (Exception ex)
            {
                ControleLog.inserirLogTXT($"{a.m.껛()}{ex.Message}");
            }

            return sucesso;
        }

        /// <summary>
        /// The text is written to a fixed path. The folder is created first if needed, and
        /// FileMode.Create overwrites any earlier file.
        /// </summary>
        private static void GravarArquivo(string conteudo)
        {
            string caminho = Path.Combine(a.m.껖(), a.m.껟());
            string diretorio = Path.GetDirectoryName(caminho);

            if (!Directory.Exists(diretorio))
            {
                Directory.CreateDirectory(diretorio);
            }

            using (var arquivo = new FileStream(caminho, FileMode.Create, FileAccess.Write))
            using (var escritor = new StreamWriter(arquivo))
            {
                escritor.Write(conteudo);
            }
        }
    }
}
