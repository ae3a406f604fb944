/*
 * Runs the connection contract against a local SQLite file instead of an ODBC source. Every data
 * operation opens a fresh SQLiteConnection to the path given at construction, rewrites the SQL for
 * SQLite, binds the manager's parameters as @-prefixed names and disposes the connection when
 * done. The lifecycle and session members mostly return fixed values, and the transaction calls
 * throw, so withTransaction is accepted but has no effect. When SQLite reports a locked database,
 * or an error whose message contains "descartada", the operation waits half a second and calls
 * itself again with the same arguments. Only Desconectar raises the state callback.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Threading;

namespace ConexoesDBODBC.SQLite {
    public class ConexaoSQLite : ConexaoDBODBC {
        private Action<int> _alterouEstadoConexao;

        private string _sqLiteStringConnection { get; set; }
        public bool IsConexaoRemota { get; set; }
        public bool IsDataCenter { get; set; }
        public bool IsESocial { get; set; }
        public override Action<int> AlterouEstadoConexao {
            get {
                return _alterouEstadoConexao;
            }
            set {
                _alterouEstadoConexao = value;
            }
        }

        /// <summary>
        /// Holds the value placed after "Data Source=" in createSQLiteConnection; nothing is opened
        /// here, so a bad path only surfaces on the first data operation.
        /// </summary>
        public ConexaoSQLite(string sqLiteStringConnection) {
            _sqLiteStringConnection = sqLiteStringConnection;
        }

        /// <summary>
        /// Nothing to open up front: each data method opens and closes its own connection.
        /// </summary>
        public override void Conectar() {
        }

        /// <summary>
        /// Only raises the disconnected state for listeners; there is no held connection to close.
        /// </summary>
        public override void Desconectar() {
            notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_DESCONECTADO);
        }

        public override bool VerificaReconexao() {
            return false;
        }

        public override bool VerificaUsuarioConectado(string asUsuario) {
            return false;
        }

        public override int QuantidadeConexoesUsuarioConectado(string usuario) {
            return 0;
        }

        /// <summary>
        /// Reads the tipoConexao value under HKLM\SOFTWARE\ODBC\ODBC.INI\&lt;conexao&gt;, or under
        /// HKCU for a user DSN; only the value "2" marks the connection as remote. For eSocial with
        /// data center, the registry is not read and the result is false.
        /// </summary>
        public override bool VerificaTipoConexao(string conexao) {
            // Reset before the lookup so that a previous call's result does not carry over when no
            // matching registry value is found.
            IsConexaoRemota = false;

            try {
                // Starts true so that, outside eSocial, the registry is always consulted; only
                // eSocial with data center skips it.
                bool loConexaoRemota = true;

                if (IsESocial) {
                    if (IsDataCenter) {
                        loConexaoRemota = false;
                        IsConexaoRemota = false;
                    } else {
                        loConexaoRemota = true;
                    }
                }

                if (loConexaoRemota) {
                    // A data source missing under the local machine key is looked up as a user
                    // DSN; one found in neither counts as local.
                    RegistryKey registry = AbrirChaveDsn(conexao);

                    if (registry != null)
                    foreach (string key in registry.GetValueNames()) {
                        // Compares the value's string form, so both a string "2" and a numeric 2
                        // mark the connection remote; any other value leaves the flag false.
                        if (key == "tipoConexao" && registry.GetValue(key).ToString() == "2") {
                            IsConexaoRemota = true;
                        }
                    }
                }
            } catch (Exception ex) {
                throw ex;
            }

            return IsConexaoRemota;
        }

        /// <summary>
        /// Throws unconditionally, as do commit and rollback, and IsTransactionValid reports false,
        /// so callers must not request transactions from this class.
        /// </summary>
        public override bool BeginTransaction() {
            throw new Exception("SQLite does not implement transaction.");
        }

        public override bool CommitTransaction() {
            throw new Exception("SQLite does not implement transaction.");
        }

        public override bool RollbackTransaction() {
            throw new Exception("SQLite does not implement transaction.");
        }

        public override bool IsTransactionValid() {
            return false;
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery. The SQL first passes through
        /// adjustSQL, and parameters are bound only when the manager supplies any. On a retryable
        /// error the whole call, including opening a new connection, is repeated recursively and
        /// that retry's result is returned.
        /// </summary>
        public override int ExecuteCommand(ODBCManager manager, bool withTransaction = false) {
            int result = 0;

            try {
                using (SQLiteConnection conn = createSQLiteConnection()) {
                    using (SQLiteCommand comand = new SQLiteCommand()) {
                        comand.Connection = conn;
                        comand.CommandText = adjustSQL(manager.CommandModel);

                        List<ParamDBODBC> queryParameters = manager.GetQueryParameters();

                        if (queryParameters.Count > 0) {
                            addParametersToCommand(comand, queryParameters);
                        }

                        result = comand.ExecuteNonQuery();
                        comand.Parameters.Clear();
                    }
                }
            } catch (Exception ex) {
                if (isExcecaoControlada(ex)) {
                    return ExecuteCommand(manager, withTransaction);
                } else {
                    throw ex;
                }
            }

            return result;
        }

        /// <summary>
        /// Fills a new DataSet under dataTableName and returns just that table; for example, with
        /// dataTableName "Pessoa" the adapter creates ds.Tables["Pessoa"], which is what comes
        /// back. The using block closes the connection before the finally clears and disposes the
        /// select command.
        /// </summary>
        public override DataTable GetDataTable(ODBCManager manager, string dataTableName, bool withTransaction = false) {
            DataSet ds = new DataSet();
            SQLiteDataAdapter adapter = new SQLiteDataAdapter();

            try {
                using (SQLiteConnection conn = createSQLiteConnection()) {
                    adapter.SelectCommand = new SQLiteCommand(adjustSQL(manager.CommandModel), conn);

                    List<ParamDBODBC> queryParameters = manager.GetQueryParameters();

                    if (queryParameters.Count > 0) {
                        addParametersToCommand(adapter.SelectCommand, queryParameters);
                    }

                    adapter.Fill(ds, dataTableName);
                }

            } catch (Exception ex) {
                if (isExcecaoControlada(ex)) {
                    return GetDataTable(manager, dataTableName, withTransaction);
                } else {
                    throw ex;
                }
            } finally {
                // SelectCommand is null when the failure came before it was assigned, for example
                // while opening the connection.
                if (adapter.SelectCommand != null) {
                    adapter.SelectCommand.Parameters.Clear();
                    adapter.SelectCommand.Dispose();
                }
            }

            return ds.Tables[dataTableName];
        }

        /// <summary>
        /// Same flow as GetDataTable, but returns the whole DataSet, which holds the filled table
        /// under dataTableName.
        /// </summary>
        public override DataSet GetDataSet(ODBCManager manager, string dataTableName) {
            DataSet ds = new DataSet();
            SQLiteDataAdapter adapter = new SQLiteDataAdapter();

            try {
                using (SQLiteConnection conn = createSQLiteConnection()) {
                    adapter.SelectCommand = new SQLiteCommand(adjustSQL(manager.CommandModel), conn);

                    List<ParamDBODBC> queryParameters = manager.GetQueryParameters();

                    if (queryParameters.Count > 0) {
                        addParametersToCommand(adapter.SelectCommand, queryParameters);
                    }

                    adapter.Fill(ds, dataTableName);
                }
            } catch (Exception ex) {
                if (isExcecaoControlada(ex)) {
                    return GetDataSet(manager, dataTableName);
                } else {
                    throw ex;
                }
            } finally {
                if (adapter.SelectCommand != null) {
                    adapter.SelectCommand.Parameters.Clear();
                    adapter.SelectCommand.Dispose();
                }
            }

            return ds;
        }

        /// <summary>
        /// Reads only column metadata: FillSchema with SchemaType.Mapped builds the table structure
        /// without rows, and the manager's parameters are not bound here.
        /// </summary>
        public override DataSet GetSchema(ODBCManager manager, string dataTableName) {
            DataSet ds = new DataSet();
            SQLiteDataAdapter adapter = new SQLiteDataAdapter();

            try {
                using (SQLiteConnection conn = createSQLiteConnection()) {
                    adapter.SelectCommand = new SQLiteCommand(adjustSQL(manager.CommandModel), conn);

                    adapter.FillSchema(ds, SchemaType.Mapped, dataTableName);
                }
            } catch (Exception ex) {
                if (isExcecaoControlada(ex)) {
                    return GetSchema(manager, dataTableName);
                } else {
                    throw ex;
                }
            } finally {
                if (adapter.SelectCommand != null) {
                    adapter.SelectCommand.Dispose();
                }
            }

            return ds;
        }

        /// <summary>
        /// Writes modified rows back through an UPDATE that SQLiteCommandBuilder derives from the
        /// select query. For the builder to succeed, that query must target a single table and
        /// return its key columns. Parameters are not bound to the select command here.
        /// </summary>
        public override void UpdateDataTable(DataTable dataTable, ODBCManager manager, bool withTransaction = false) {
            SQLiteDataAdapter adapter = new SQLiteDataAdapter();

            try {
                using (SQLiteConnection conn = createSQLiteConnection()) {
                    adapter.SelectCommand = new SQLiteCommand(adjustSQL(manager.CommandModel), conn);

                    using (SQLiteCommandBuilder builder = new SQLiteCommandBuilder(adapter)) {
                        adapter.UpdateCommand = builder.GetUpdateCommand();

                        adapter.Update(dataTable);
                    }
                }
            } catch (Exception ex) {
                // Retries by calling itself with the same DataTable; unlike the query methods,
                // there is no result to pass back.
                if (isExcecaoControlada(ex)) {
                    UpdateDataTable(dataTable, manager, withTransaction);
                } else {
                    throw;
                }
            } finally {
                if (adapter.SelectCommand != null) {
                    adapter.SelectCommand.Dispose();
                }

                if (adapter.UpdateCommand != null) {
                    adapter.UpdateCommand.Dispose();
                }
            }
        }

        /// <summary>
        /// Like UpdateDataTable, but the adapter updates only the table named dataTableName inside
        /// the DataSet.
        /// </summary>
        public override void UpdateDataSet(DataSet dataset, ODBCManager manager, string dataTableName, bool withTransaction = false) {
            SQLiteDataAdapter adapter = new SQLiteDataAdapter();

            try {
                using (SQLiteConnection conn = createSQLiteConnection()) {
                    adapter.SelectCommand = new SQLiteCommand(adjustSQL(manager.CommandModel), conn);

                    using (SQLiteCommandBuilder builder = new SQLiteCommandBuilder(adapter)) {
                        adapter.UpdateCommand = builder.GetUpdateCommand();

                        adapter.Update(dataset, dataTableName);
                    }
                }
            } catch (Exception ex) {
                if (isExcecaoControlada(ex)) {
                    UpdateDataSet(dataset, manager, dataTableName, withTransaction);
                } else {
                    throw;
                }
            } finally {
                if (adapter.SelectCommand != null) {
                    adapter.SelectCommand.Dispose();
                }

                if (adapter.UpdateCommand != null) {
                    adapter.UpdateCommand.Dispose();
                }
            }
        }

        /// <summary>
        /// Invokes the listener only when one is set, so a connection with no subscriber can still
        /// be disconnected.
        /// </summary>
        private void notificaAlteracaoEstadoConexao(int aiEstado) {
            if (_alterouEstadoConexao != null) {
                _alterouEstadoConexao.Invoke(aiEstado);
            }
        }

        private void addParametersToCommand(SQLiteCommand command, List<ParamDBODBC> sqlparams) {
            foreach (ParamDBODBC param in sqlparams) {
                command.Parameters.Add(new SQLiteParameter(string.Format("@{0}", param.Key), param.Value));
            }
        }

        private SQLiteConnection createSQLiteConnection() {
            // FailIfMissing=True makes Open throw when the file does not exist instead of creating
            // an empty database. The caller owns the returned open connection and must dispose it.
            SQLiteConnection result = new SQLiteConnection("Data Source=" + _sqLiteStringConnection + ";Version=3;New=False;Compress=True;FailIfMissing=True;");
            result.Open();

            return result;
        }

        private string adjustSQL(string sql) {
            // Adapts SQL written for the ODBC database: the first Replace removes the schema
            // prefix from table names, and the two-word CURRENT DATE becomes SQLite's CURRENT_DATE
            // keyword, so "WHERE d = CURRENT DATE" turns into "WHERE d = CURRENT_DATE". Both
            // replacements are case-sensitive.
            return sql.Replace("BETHADBA.", "").Replace("CURRENT DATE", "CURRENT_DATE");
        }

        private bool isExcecaoControlada(Exception ex) {
            bool retry = false;

            // Matching is case-insensitive through ToLower. The half-second sleep happens here, so
            // each caller's retry is delayed before it starts.
            if (ex.Message.ToLower().Contains("database is locked") || ex.Message.ToLower().Contains("descartada")) {
                Thread.Sleep(500);
                retry = true;
            }

            return retry;
        }
        /// <summary>
        /// Reports open unconditionally because connections exist only inside each data method.
        /// </summary>
        public override bool IsConexaoAberta() {
            return true;
        }
    }
}
