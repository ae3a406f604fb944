/*
 * Archives a list of existing files into a password-protected destination by running an external
 * program with them as arguments, and reports the outcome as a bool instead of throwing. The input
 * checks and the process failure path all throw inside one try block. The catch clauses, ordered
 * from specific to general, turn each exception into a false result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ConexoesDBODBC.Sybase;
using BackupNuvem.Banco;
using 꺢;

namespace 꺢
{
	public class CompactadorArquivos
	{
		public static bool Compactar(List<string> arquivos, string caminhoDestino, string senha)
		{
			bool sucesso = false;
			try
			{
				// A null or empty list, a blank destination and a blank password each stop the
				// call before any process starts, and the result stays false.
				if (arquivos == null || arquivos.Count == 0)
				{
					throw new ArgumentException(a.i.꺼(), a.i.껓());
				}
				if (string.IsNullOrWhiteSpace(caminhoDestino))
				{
					throw new ArgumentException(a.i.꺺(), a.i.껠());
				}
				if (string.IsNullOrWhiteSpace(senha))
				{
					throw new ArgumentException(a.i.껨(), a.i.꼊());
				}
				// Every path is checked up front, so one missing file fails the whole call before
				// the external program runs.
				foreach (string arquivo in arquivos)
				{
					if (!File.Exists(arquivo))
					{
						throw new FileNotFoundException(a.i.꼔(), arquivo);
					}
				}
				Console.WriteLine(a.i.꼑());
				// Each path is wrapped on both sides with the same text, and the wrapped paths are
				// joined by a separator into one argument string.
				string listaArquivos = string.Join(a.i.껝(), arquivos.ConvertAll((string x) => a.i.껓꼒() + x + a.i.껓꼒()));
				ProcessStartInfo processStartInfo = new ProcessStartInfo();
				processStartInfo.FileName = a.i.껂();
				processStartInfo.Arguments = a.i.꼋() + senha + a.i.꺻() + caminhoDestino + a.i.꺦() + listaArquivos;
				// UseShellExecute must be false for the output and error redirection below to be
				// allowed.
				processStartInfo.UseShellExecute = false;
				processStartInfo.RedirectStandardOutput = true;
				processStartInfo.RedirectStandardError = true;
				processStartInfo.CreateNoWindow = true;
				using (Process process = Process.Start(processStartInfo))
				{
					if (process == null)
					{
						throw new InvalidOperationException(a.i.꺥());
					}
					// Standard output is drained asynchronously and standard error is read to the
					// end before the exit is awaited, so neither pipe can fill and block the child.
					process.BeginOutputReadLine();
					string erro = process.StandardError.ReadToEnd();
					process.WaitForExit();
					// A nonzero exit code counts as failure, and the captured error text is
					// appended to the exception message.
					if (process.ExitCode != 0)
					{
						throw new Exception(a.i.껊() + erro);
					}
				}
				껫.꺢(a.i.껭());
				sucesso = true;
			}
			catch (ArgumentException ex)
			{
				껫.꺢(a.i.꺘() + ex.Message);
			}
			catch (FileNotFoundException ex2)
			{
				껫.꺢(a.i.껛() + ex2.Message);
			}
			catch (InvalidOperationException ex3)
			{
				껫.꺢(a.i.껖() + ex3.Message);
			}
			catch (Exception ex4)
			{
				껫.꺢(a.i.껟() + ex4.Message);
			}
			return sucesso;
		}
	}
}
