global using NativeSqlCommand = RENRATOR.InvoiceEvents.Application.Ports.SybaseCommand;
using System;
using System.Data;
using System.Linq;

namespace ApuracaoAssistida.Core.Shared
{
    /// <summary>
    /// Runs a command (the invoice events' SybaseCommand: CommandModel, TableName and the values
    /// bound by position) on the host's connection handle, one statement handle per call. Writes
    /// stay open until Commit or Rollback; the handle is never freed here.
    /// </summary>
    internal sealed class NativeOdbcExecutor
    {
        private readonly IntPtr _hdbc;

        public NativeOdbcExecutor(IntPtr hdbc)
        {
            _hdbc = hdbc;
        }

        public DataTable GetDataTable(NativeSqlCommand comando)
        {
            DataTable tabela = Executar(comando, Odbc32NativeCalls.FetchResultSet);
            tabela.TableName = comando.TableName ?? string.Empty;
            return tabela;
        }

        public int ExecuteNonQuery(NativeSqlCommand comando)
        {
            return Executar(comando, Odbc32NativeCalls.GetAffectedRowCount);
        }

        public void Commit()
        {
            Odbc32NativeCalls.CommitOrRollback(_hdbc, true);
        }

        public void Rollback()
        {
            Odbc32NativeCalls.CommitOrRollback(_hdbc, false);
        }

        private T Executar<T>(NativeSqlCommand comando, Func<IntPtr, T> ler)
        {
            IntPtr hstmt = Odbc32NativeCalls.AllocStatementHandle(_hdbc);
            try
            {
                Odbc32NativeCalls.ExecuteWithParameters(hstmt, comando.CommandModel, comando.Parameters.Select(p => p.Value).ToList());
                return ler(hstmt);
            }
            finally
            {
                Odbc32NativeCalls.FreeStatementHandle(hstmt);
            }
        }
    }
}
