/*
 * Defines the contract that each database connection in this library fulfils: opening and closing,
 * reconnection and user-session checks, transactions, and running commands, queries, schema reads
 * and adapter updates whose SQL and parameters come from an ODBCManager. Subclasses report
 * connection changes by invoking the AlterouEstadoConexao callback with one of the state codes
 * declared here. The only shared code is the lookup of a data source's registry key, which
 * subclasses use to read per-DSN settings.
 */
using ConexoesDBODBC.Util;
using System;
using System.Data;

namespace ConexoesDBODBC.ConexoesDBBase {
    public abstract class ConexaoDBODBC {
        /// <summary>
        /// State codes handed to AlterouEstadoConexao; a listener compares the int it receives
        /// against these constants.
        /// </summary>
        public const int ESTADO_CONEXAO_CONECTADO = 1;
        public const int ESTADO_CONEXAO_DESCONECTADO = 2;
        public const int ESTADO_CONEXAO_PERDIDA = 3;
        public const int ESTADO_CONEXAO_RECUPERADA = 4;

        public abstract Action<int> AlterouEstadoConexao { get; set; }
        public bool IsAbortarReconexao { get; set; }

        public abstract void Conectar();
        public abstract void Desconectar();
        public abstract bool VerificaReconexao();
        public abstract bool VerificaUsuarioConectado(string asUsuario);
        public abstract int QuantidadeConexoesUsuarioConectado(string asUsuario);
        public abstract bool VerificaTipoConexao(string asConexao);

        /// <summary>
        /// The registry key of a data source name: HKLM\SOFTWARE\ODBC\ODBC.INI\&lt;DSN&gt;, or
        /// HKCU's for a user DSN; null when it is in neither.
        /// </summary>
        protected static Microsoft.Win32.RegistryKey AbrirChaveDsn(string asConexao)
        {
            string lsChave = "SOFTWARE\\ODBC\\ODBC.INI\\" + asConexao;
            // The machine-wide key is tried first, so a DSN defined both system-wide and per user
            // resolves to the system one.
            return Microsoft.Win32.Registry.LocalMachine.OpenSubKey(lsChave) ?? Microsoft.Win32.Registry.CurrentUser.OpenSubKey(lsChave);
        }
        public abstract bool BeginTransaction();
        public abstract bool CommitTransaction();
        public abstract bool RollbackTransaction();
        public abstract bool IsTransactionValid();
        public abstract int ExecuteCommand(ODBCManager manager, bool withTransaction = false);
        public abstract DataTable GetDataTable(ODBCManager manager, string dataTableName, bool withTransaction = false);
        public abstract DataSet GetDataSet(ODBCManager manager, string dataTableName);
        public abstract DataSet GetSchema(ODBCManager manager, string dataTableName);
        public abstract void UpdateDataTable(DataTable dataTable, ODBCManager manager, bool withTransaction = false);
        public abstract void UpdateDataSet(DataSet dataset, ODBCManager manager, string dataTableName, bool withTransaction = false);
        public abstract bool IsConexaoAberta();
    }
}
