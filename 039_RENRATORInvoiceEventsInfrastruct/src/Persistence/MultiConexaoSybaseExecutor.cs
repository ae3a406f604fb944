using System;
using System.Data;
using RENRATOR.InvoiceEvents.Application.Ports;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;

namespace RENRATOR.InvoiceEvents.Infrastructure.Persistence
{
    internal sealed class ConnectionAccessor : IConnectionAccessor
    {
        public MultiConexaoSybase Conexao { get; set; }
        public nint? Hdbc { get; set; }
    }

    /// <summary>
    /// Adapter real de <see cref="ISybaseExecutor"/> sobre <see cref="MultiConexaoSybase"/>.
    /// Um comando puro carrega <c>CommandModel</c> + pares (Name,Value) ordenados;
    /// antes de executar, recria o <c>ODBCManager</c> da framework e reaplica cada
    /// par com <c>AddArgumentsValue</c>.
    /// <para>
    /// A chamada de escrita usa <c>((ConexaoDBODBC)_conexao).ExecuteCommand(odbc, withTransaction)</c>,
    /// assim como o controle de transacao, sempre pela classe base <c>ConexaoDBODBC</c>.
    /// </para>
    /// </summary>
    public class MultiConexaoSybaseExecutor : ISybaseExecutor
    {
        private readonly MultiConexaoSybase _conexao;

        public MultiConexaoSybaseExecutor(MultiConexaoSybase conexao)
        {
            _conexao = conexao ?? throw new ArgumentNullException(nameof(conexao));
        }

        public DataTable GetDataTable(SybaseCommand command)
        {
            ConexoesDBODBC.Util.ODBCManager effective = Rebuild(command);
            return _conexao.GetDataTable(effective, false);
        }

        public int ExecuteCommand(SybaseCommand command, bool withTransaction)
        {
            ConexoesDBODBC.Util.ODBCManager effective = Rebuild(command);

            // With no transaction, the command runs alone with the false flag and nothing is begun
            // or committed.
            if (!withTransaction)
            {
                return ((ConexaoDBODBC)_conexao).ExecuteCommand(effective, false);
            }

            ((ConexaoDBODBC)_conexao).BeginTransaction();
            try
            {
                int affected = ((ConexaoDBODBC)_conexao).ExecuteCommand(effective, true);
                ((ConexaoDBODBC)_conexao).CommitTransaction();
                return affected;
            }
            catch
            {
                ((ConexaoDBODBC)_conexao).RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Recria o ODBCManager da framework e reaplica os argumentos ordenados.
        /// </summary>
        internal static ConexoesDBODBC.Util.ODBCManager Rebuild(SybaseCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException(nameof(command));
            }

            // A new manager is built for each call from the command, so no arguments carry over
            // from an earlier execution.
            ConexoesDBODBC.Util.ODBCManager odbc = new ConexoesDBODBC.Util.ODBCManager
            {
                CommandModel = command.CommandModel,
                TableName = command.TableName
            };

            // Parameters are applied in list order; AddArgumentsValue receives them in exactly
            // that order.
            foreach (SybaseCommandParameter p in command.Parameters)
            {
                odbc.AddArgumentsValue(p.Name, p.Value);
            }

            return odbc;
        }
    }
}
