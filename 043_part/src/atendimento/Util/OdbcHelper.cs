using System;
using System.Diagnostics;
using System.Threading;
using ConexoesDBODBC.Util;

namespace atendimento.Util
{
    /// <summary>
    /// Runs a batch command (one that changes at most a batch of rows per run, as the deletions of
    /// the audit history do) again and again until a run changes nothing or the token is cancelled.
    /// After each run the wait callback, when given, gets the run's time in milliseconds and stops
    /// the loop by answering false.
    /// </summary>
    public static class OdbcHelper
    {
        /// <summary>The rows changed by all runs.</summary>
        public static int ExecuteCommand(ConexoesDBODBC.Sybase.MultiConexaoSybase conexao, ODBCManager comando, CancellationToken cancelToken, Func<int, bool> wait = null)
        {
            int total = 0;
            while (!cancelToken.IsCancellationRequested)
            {
                Stopwatch cronometro = Stopwatch.StartNew();
                int linhas = conexao.ExecuteCommand(comando, false);
                cronometro.Stop();
                if (linhas <= 0)
                {
                    break;
                }
                total += linhas;
                if (wait != null && !wait((int)cronometro.ElapsedMilliseconds))
                {
                    break;
                }
            }
            return total;
        }
    }
}
