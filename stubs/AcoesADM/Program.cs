// Stand-in for AcoesADM.exe, the administrator helper that 017 (AcoesADM.GerenciaExecucaoAcoesADM)
// starts with "/Acao @Parametro='valor' ...": it is not in the checkout. It only reports the
// arguments it got, on standard output and, when AGENTE_STUB_LOG names a file, as a line appended to
// that file, and exits with 0 (success). Tests and runs also put it in place of two other outside
// programs whose arguments are all that can be checked here: the agent installer InstalaAgente.exe
// (013) and the backup program that 041 starts.
using System;
using System.IO;

static class Program
{
    static int Main(string[] args)
    {
        string line = Path.GetFileName(Environment.GetCommandLineArgs()[0]) + ": " + string.Join(" | ", args);
        Console.WriteLine(line);
        string log = Environment.GetEnvironmentVariable("AGENTE_STUB_LOG");
        if (!string.IsNullOrEmpty(log)) File.AppendAllText(log, line + Environment.NewLine);
        return 0;
    }
}
