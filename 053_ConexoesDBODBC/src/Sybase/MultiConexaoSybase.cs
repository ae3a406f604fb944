/*
 * Wraps one ODBC connection to a Sybase database behind the ConexaoDBODBC contract, with
 * transactions, parameterized queries, adapter-based updates and automatic reconnection. Conectar
 * builds an OdbcConnection from the stored ConnectionString, authenticates when required,
 * classifies the link as remote or local from the ODBC registry entry and loads the database
 * number used by the data-center filters. Every query and update method runs on the shared
 * _conexao and, when asked, on the shared _transaction opened by BeginTransaction. When a call
 * fails and the connection is found Broken or Closed, VerificaReconexao blocks in a retry loop
 * until it reconnects or the abort flag is raised, and the failed call is then run again. State
 * changes are reported through the AlterouEstadoConexao callback.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Security;
using System.Collections.Generic;
using ConexoesDBODBC.Connection;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Util;

namespace ConexoesDBODBC.Sybase
{
    public class MultiConexaoSybase : ConexaoDBODBC
    {
        /// <summary>
        /// When false, VerificaTipoConexao skips the registry lookup, so the link is reported as
        /// local whatever the DSN entry says.
        /// </summary>
        public bool IsVerificarTipoConexao { get; set; } = true;

        /// <summary>
        /// Null until the first Conectar, then replaced by a new object on every Conectar,
        /// including the ones made by the reconnect loop.
        /// </summary>
        protected internal OdbcConnection _conexao { get; set; }

        /// <summary>
        /// Set by BeginTransaction and cleared after a successful Commit or Rollback; the methods
        /// called with withTransaction true attach it to their commands, and IsTransactionValid
        /// only tests it for null.
        /// </summary>
        private OdbcTransaction _transaction { get; set; }

        /// <summary>
        /// Supplies the ODBC connection text and the ODBCName used for the registry lookup and the
        /// database number; it must be set, by the constructor or a Conectar overload, before the
        /// parameterless Conectar runs.
        /// </summary>
        private ConnectionString _connectionString { get; set; }

        /// <summary>
        /// Written only by VerificaTipoConexao, which clears it at the start of every call.
        /// </summary>
        public bool IsConexaoRemota { get; set; }

        /// <summary>
        /// When true, the connected-user queries keep only the SA_CONN_INFO rows whose DBNUMBER
        /// equals BDnumber.
        /// </summary>
        public bool IsDataCenter { get; set; }

        /// <summary>
        /// Together with IsDataCenter, turns off the remote-link registry lookup.
        /// </summary>
        public bool IsESocial { get; set; }

        /// <summary>
        /// Número da base no datacenter.
        /// </summary>
        public long? BDnumber { get; set; }

        private Action<int> _alterouEstadoConexao;
        /// <summary>
        /// Receives one of the ESTADO_CONEXAO_* codes; notificaAlteracaoEstadoConexao invokes it
        /// only when it is set, so leaving it null silences every state notification.
        /// </summary>
        public override Action<int> AlterouEstadoConexao
        {
            get
            {
                return _alterouEstadoConexao;
            }
            set
            {
                _alterouEstadoConexao = value;
            }
        }

        public MultiConexaoSybase() : base()
        {
        }

        /// <summary>
        /// Only keeps the connection string for a later parameterless Conectar; nothing is opened
        /// here.
        /// </summary>
        public MultiConexaoSybase(ConnectionString connectionString) : base()
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Replaces any earlier connection string with one built from the arguments and then opens
        /// it; exceptions from building or connecting reach the caller.
        /// </summary>
        public void Conectar(string asConexao, string asUsuario, SecureString asSenha, string asIdentificadorConexao)
        {
            try
            {
                _connectionString = new ConnectionString(asConexao, asUsuario, asSenha, asIdentificadorConexao);
                Conectar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Copies the plain password character by character into a SecureString so that both
        /// overloads share one ConnectionString constructor; a null password fails at ToCharArray
        /// before any connection is attempted.
        /// </summary>
        public void Conectar(string asConexao, string asUsuario, string asSenha, string asIdentificadorConexao)
        {
            try
            {
                SecureString senha = new SecureString();
                foreach (Char c in asSenha.ToCharArray())
                {
                    senha.AppendChar(c);
                }

                _connectionString = new ConnectionString(asConexao, asUsuario, senha, asIdentificadorConexao);
                Conectar();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public override void Conectar()
        {
            try
            {
                // An invalid connection string raises the generic exception below without creating
                // or touching _conexao.
                if (_connectionString.ValidConnectionString())
                {
                    string conParams = _connectionString.ToString();
                    _conexao = new OdbcConnection(conParams);
                    // The connection must be open before carregarDbNumber, which runs its
                    // sa_db_info query through GetDataTable on _conexao.
                    _conexao.Open();

                    Authentication authentication = new Authentication();
                    if (authentication.NeedAuthentication(this))
                    {
                        authentication.Authenticate(this);
                    }

                    // The registry is searched by the ODBC name, not by the full connection text.
                    VerificaTipoConexao(_connectionString.ODBCName);
                    // Raising the abort flag here is what ends the loop in reconectar once an
                    // attempt gets this far.
                    IsAbortarReconexao = true;
                    notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_CONECTADO);
                    // Runs last, after the connected notification. A failure here still reaches
                    // the caller although the connection is open and already reported as
                    // connected; inside reconectar the flag is already raised, so the loop then
                    // ends with false.
                    carregarDbNumber(_connectionString.ODBCName);
                }
                else
                {
                    throw new Exception("Conexão inválida, verifique os parâmetros fornecidos.");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Closes only when a connection exists, but reports the disconnected state in every case,
        /// so listeners are told even if Conectar never ran.
        /// </summary>
        public override void Desconectar()
        {
            if (_conexao != null)
            {
                _conexao.Close();
            }

            notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_DESCONECTADO);
        }

        /// <summary>
        /// Retries Conectar until IsAbortarReconexao is raised. A successful Conectar raises the
        /// flag itself, so the loop ends with true; after a failed attempt it waits up to 30
        /// one-second steps and then tries again, with no cap on the number of attempts. If other
        /// code raises the flag during a wait, the method returns false.
        /// </summary>
        private bool reconectar()
        {
            int ai_espera = 0;
            bool lb_reconectou = false;

            IsAbortarReconexao = false;

            while (IsAbortarReconexao == false)
            {
                try
                {
                    Conectar();
                    lb_reconectou = true;
                    notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_RECUPERADA);
                }
                catch (Exception)
                {
                    lb_reconectou = false;

                    while ((IsAbortarReconexao == false) && (ai_espera < 30))
                    {
                        ai_espera = ai_espera + 1;
                        // aguarda 1 segundo antes de tentar restabelecer a conexão
                        System.Threading.Thread.Sleep(1000);
                        // DoEvents keeps the Windows Forms message loop running during the wait,
                        // which is where UI handlers get the chance to raise the abort flag and
                        // stop the retries.
                        System.Windows.Forms.Application.DoEvents();
                    }

                    // Resetting the counter makes each failed attempt wait the full 30 seconds
                    // again.
                    ai_espera = 0;
                }
            }

            return lb_reconectou;
        }

        /// <summary>
        /// Only a Broken or Closed connection triggers the lost notification and the reconnect
        /// loop; in any other state it returns false, which makes the calling methods rethrow their
        /// own exception. Before any Conectar, _conexao is null and reading its State throws.
        /// </summary>
        public override bool VerificaReconexao()
        {
            bool lb_reconectou = false;

            if (_conexao.State == ConnectionState.Broken || _conexao.State == ConnectionState.Closed)
            {
                // notifica que perdeu a conexao com a base
                notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_PERDIDA);
                if (reconectar())
                {
                    lb_reconectou = true;
                }
            }

            return lb_reconectou;
        }

        /// <summary>
        /// True when SA_CONN_INFO lists at least one connection for the user; DISTINCT 1 yields at
        /// most one row, so the row count alone decides.
        /// </summary>
        public override bool VerificaUsuarioConectado(string usuario)
        {
            bool retorno_consulta = false;
            string filtroDBNumber = "";

            if (IsDataCenter)
            {
                // The database number is written into the SQL text, not bound as a parameter; for
                // example BDnumber 7 gives AND DBNUMBER='7', while the user name is bound to the ?
                // placeholder.
                filtroDBNumber = "AND DBNUMBER='" + Convert.ToString(BDnumber) + "'";
            }

            try
            {
                ODBCManager manager = new ODBCManager();
                manager.CommandModel = "SELECT DISTINCT 1 FROM SA_CONN_INFO() WHERE USERID = ? " + filtroDBNumber;
                manager.AddArgumentsValue("USERID", usuario);

                using (DataTable dtsTabela = GetDataTable(manager, "usuarioConectado"))
                {
                    if (dtsTabela.Rows.Count > 0)
                        retorno_consulta = true;
                    else
                        retorno_consulta = false;
                }
            }
            catch (Exception err)
            {
                throw err;
            }

            return retorno_consulta;
        }

        /// <summary>
        /// Counts the user's connections, within the current database number in the data center;
        /// COUNT(*) returns one row, whose NUMCONN value is parsed from its text, so three
        /// connections give 3.
        /// </summary>
        public override int QuantidadeConexoesUsuarioConectado(string usuario)
        {
            int retorno_consulta = 0;
            string filtroDBNumber = "";

            if (IsDataCenter)
            {
                filtroDBNumber = "AND DBNUMBER='" + Convert.ToString(BDnumber) + "'";
            }

            try
            {
                ODBCManager manager = new ODBCManager();
                manager.CommandModel = "SELECT COUNT(*) AS NUMCONN FROM SA_CONN_INFO() where USERID = ? " + filtroDBNumber;
                manager.AddArgumentsValue("USERID", usuario);

                using (DataTable dtsTabela = GetDataTable(manager, "numeroUsuarioConectado"))
                {
                    if (dtsTabela.Rows.Count > 0)
                        retorno_consulta = Convert.ToInt32(dtsTabela.Rows[0]["NUMCONN"].ToString());
                    else
                        retorno_consulta = 0;
                }
            }
            catch (Exception err)
            {
                throw err;
            }

            return retorno_consulta;
        }

        /// <summary>
        /// The link counts as remote only when the DSN's registry entry under
        /// HKLM\SOFTWARE\ODBC\ODBC.INI, or under HKCU for a user DSN, has a value tipoConexao
        /// equal to "2". The lookup is skipped for eSocial in the data center and when
        /// IsVerificarTipoConexao is false. In those cases the result is false.
        /// </summary>
        public override bool VerificaTipoConexao(string conexao)
        {
            // Cleared before anything else so that a value from an earlier connection never
            // survives a call.
            IsConexaoRemota = false;

            try
            {
                bool lb_ok = true;

                if (IsESocial)
                {
                    if (IsDataCenter)
                    {
                        lb_ok = false;
                        IsConexaoRemota = false;
                    }
                    else
                    {
                        lb_ok = true;
                    }

                }

                // This switch overrides the eSocial decision made above.
                if (IsVerificarTipoConexao == false)
                {
                    lb_ok = false;
                }

                if (lb_ok)
                {
                    // A DSN missing under the local machine key is looked up as a user DSN; one
                    // found in neither counts as local.
                    Microsoft.Win32.RegistryKey readKey = AbrirChaveDsn(conexao.Split(';')[0]);
                    if (readKey != null)
                    foreach (String keyName in readKey.GetValueNames())
                    {
                        // Any other value, or no tipoConexao value at all, leaves the link local.
                        if (keyName == "tipoConexao" && readKey.GetValue(keyName).ToString() == "2")
                        {
                            IsConexaoRemota = true;
                        }
                    }
                }

            }
            catch (Exception err)
            {
                throw err;
            }

            return IsConexaoRemota;
        }

        /// <summary>
        /// With no connection, _transaction stays null yet the method still returns true; only an
        /// exception from BeginTransaction returns false, and IsTransactionValid tells the two
        /// cases apart.
        /// </summary>
        public override bool BeginTransaction()
        {
            try
            {
                if (_conexao != null)
                    _transaction = _conexao.BeginTransaction();
                else
                    _transaction = null;
            }
            catch (Exception)
            {
                _transaction = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Commits and clears the pending transaction, or calls
        /// ExceptionHandler.HandleESocialException when none is pending. An
        /// ESocialTransactionException from either path propagates; any other exception returns
        /// false and leaves _transaction set.
        /// </summary>
        public override bool CommitTransaction()
        {
            try
            {
                if (_transaction != null)
                {
                    _transaction.Commit();
                    _transaction = null;
                }
                else
                {
                    ExceptionHandler.HandleESocialException();
                }
            }
            catch (ESocialTransactionException ex)
            {
                throw ex;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same shape as CommitTransaction, with Rollback in place of Commit.
        /// </summary>
        public override bool RollbackTransaction()
        {
            try
            {
                if (_transaction != null)
                {
                    _transaction.Rollback();
                    _transaction = null;
                }
                else
                {
                    ExceptionHandler.HandleESocialException();
                }
            }
            catch (ESocialTransactionException ex)
            {
                throw ex;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public override bool IsTransactionValid()
        {
            return _transaction != null;
        }

        /// <summary>
        /// Runs a non-query on the shared connection and returns the affected-row count reported by
        /// ExecuteNonQuery.
        /// </summary>
        public override int ExecuteCommand(ODBCManager manager, bool withTransaction = false)
        {
            int lastResult = 0;
            try
            {
                using (OdbcCommand command = new OdbcCommand())
                {
                    command.Connection = _conexao;

                    // When withTransaction is true and no transaction is pending, the command is
                    // given none and HandleESocialException is called before the statement runs.
                    if (withTransaction)
                    {
                        if (_transaction != null)
                        {
                            command.Transaction = _transaction;
                        }
                        else
                        {
                            ExceptionHandler.HandleESocialException();
                        }
                    }

                    command.CommandText = manager.CommandModel;

                    List<ParamDBODBC> sqlParams = manager.GetQueryParameters();
                    if (sqlParams.Count > 0)
                    {
                        addParametersToCommand(command, sqlParams);
                    }

                    lastResult = command.ExecuteNonQuery();
                    command.Parameters.Clear();
                }
            }
            catch (ESocialTransactionException ex)
            {
                // An eSocial transaction exception is passed on at once, with no reconnect
                // attempt.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure leads to a reconnect check; after a successful reconnect the
                // whole statement is executed again through a recursive call, whose count becomes
                // the result.
                if (VerificaReconexao()) return ExecuteCommand(manager, withTransaction);
                else throw ex;
            }

            return lastResult;
        }

        /// <summary>
        /// Uses the manager's TableName as the name of the returned DataTable.
        /// </summary>
        public DataTable GetDataTable(ODBCManager manager, bool withTransaction = false)
        {
            return GetDataTable(manager, manager.TableName, withTransaction);
        }

        /// <summary>
        /// Fills a new DataSet and returns the table stored under dataTableName; the command and
        /// its parameters are released in finally whether the fill succeeds or not. After a
        /// successful reconnect the whole call repeats and its result is the retry's.
        /// </summary>
        public override DataTable GetDataTable(ODBCManager manager, string dataTableName, bool withTransaction = false)
        {
            DataSet dataset = new DataSet();

            OdbcDataAdapter Adapter = new OdbcDataAdapter();

            try
            {
                bool transactionValid = _transaction != null;

                if (withTransaction)
                {
                    if (transactionValid)
                        Adapter.SelectCommand = new OdbcCommand(manager.CommandModel, _conexao, _transaction);
                    else
                        ExceptionHandler.HandleESocialException();
                }
                else
                    Adapter.SelectCommand = new OdbcCommand(manager.CommandModel, _conexao);

                List<ParamDBODBC> sqlParams = manager.GetQueryParameters();
                if (sqlParams.Count > 0)
                {
                    addParametersToCommand(Adapter.SelectCommand, sqlParams);
                }

                // The table is created under dataTableName, which is how the return statement
                // finds it again.
                Adapter.Fill(dataset, dataTableName);
            }
            catch (Exception ex)
            {
                if (VerificaReconexao()) return GetDataTable(manager, dataTableName, withTransaction);
                else throw ex;
            }
            finally
            {
                if (Adapter.SelectCommand != null)
                {
                    Adapter.SelectCommand.Parameters.Clear();
                    Adapter.SelectCommand.Dispose();
                }
            }

            return dataset.Tables[dataTableName];
        }

        public DataSet GetDataSet(ODBCManager manager)
        {
            return GetDataSet(manager, manager.TableName);
        }

        /// <summary>
        /// Unlike GetDataTable, this has no transaction option and returns the whole DataSet rather
        /// than a single table.
        /// </summary>
        public override DataSet GetDataSet(ODBCManager manager, string dataTableName)
        {
            DataSet dataset = new DataSet();

            OdbcDataAdapter Adapter = new OdbcDataAdapter();

            try
            {
                Adapter.SelectCommand = new OdbcCommand(manager.CommandModel, _conexao);

                List<ParamDBODBC> sqlParams = manager.GetQueryParameters();
                if (sqlParams.Count > 0)
                {
                    addParametersToCommand(Adapter.SelectCommand, sqlParams);
                }

                Adapter.Fill(dataset, dataTableName);
            }
            catch (Exception ex)
            {
                if (VerificaReconexao()) return GetDataSet(manager, dataTableName);
                else throw ex;
            }
            finally
            {
                if (Adapter.SelectCommand != null)
                {
                    Adapter.SelectCommand.Parameters.Clear();
                    Adapter.SelectCommand.Dispose();
                }
            }

            return dataset;
        }

        public DataSet GetSchema(ODBCManager manager)
        {
            return GetSchema(manager, manager.TableName);
        }

        /// <summary>
        /// FillSchema with SchemaType.Mapped adds the column structure of the query result, without
        /// rows, to a table named dataTableName; no query parameters are bound here.
        /// </summary>
        public override DataSet GetSchema(ODBCManager manager, string dataTableName)
        {
            DataSet dataset = new DataSet();

            OdbcDataAdapter Adapter = new OdbcDataAdapter();

            try
            {
                Adapter.SelectCommand = new OdbcCommand(manager.CommandModel, _conexao);
                Adapter.FillSchema(dataset, SchemaType.Mapped, dataTableName);
            }
            catch (Exception ex)
            {
                if (VerificaReconexao()) return GetSchema(manager, dataTableName);
                else throw ex;
            }
            finally
            {
                if (Adapter.SelectCommand != null)
                {
                    Adapter.SelectCommand.Dispose();
                }
            }

            return dataset;
        }

        /// <summary>
        /// Writes back the rows of dataTable that are marked as added, modified or deleted, using
        /// statements the command builder derives from manager.CommandModel, so that query must
        /// return the table's key columns. After a successful reconnect the update is run again;
        /// otherwise the original exception is rethrown unchanged by the bare throw.
        /// </summary>
        public override void UpdateDataTable(DataTable dataTable, ODBCManager manager, bool withTransaction = false)
        {
            OdbcDataAdapter Adapter = new OdbcDataAdapter();

            try
            {
                if (withTransaction)
                {
                    if (_transaction != null)
                        Adapter.SelectCommand = new OdbcCommand(manager.CommandModel, _conexao, _transaction);
                    else
                        ExceptionHandler.HandleESocialException();
                }
                else
                    Adapter.SelectCommand = new OdbcCommand(manager.CommandModel, _conexao);

                // Update runs inside the builder's using block because the builder must still
                // exist while Update asks it for insert and delete statements.
                using (OdbcCommandBuilder commandBuilder = new OdbcCommandBuilder(Adapter))
                {
                    Adapter.UpdateCommand = commandBuilder.GetUpdateCommand();
                    Adapter.Update(dataTable);
                }
            }
            catch
            {
                if (VerificaReconexao()) UpdateDataTable(dataTable, manager, withTransaction);
                else throw;
            }
            finally
            {
                if (Adapter.SelectCommand != null)
                {
                    Adapter.SelectCommand.Dispose();
                }

                if (Adapter.UpdateCommand != null)
                {
                    Adapter.UpdateCommand.Dispose();
                }
            }
        }

        public void UpdateDataSet(DataSet dataset, ODBCManager manager, bool withTransaction = false)
        {

            UpdateDataSet(dataset, manager, manager.TableName, withTransaction);
        }

        /// <summary>
        /// Same as UpdateDataTable, but writes the table named dataTableName inside the given
        /// DataSet.
        /// </summary>
        public override void UpdateDataSet(DataSet dataset, ODBCManager manager, string dataTableName, bool withTransaction = false)
        {

            OdbcDataAdapter Adapter = new OdbcDataAdapter();

            try
            {
                if (withTransaction)
                {
                    if (_transaction != null)
                        Adapter.SelectCommand = new OdbcCommand(manager.CommandModel, _conexao, _transaction);
                    else
                        ExceptionHandler.HandleESocialException();
                }
                else
                    Adapter.SelectCommand = new OdbcCommand(manager.CommandModel, _conexao);

                using (OdbcCommandBuilder commandBuilder = new OdbcCommandBuilder(Adapter))
                {
                    Adapter.UpdateCommand = commandBuilder.GetUpdateCommand();
                    Adapter.Update(dataset, dataTableName);
                }
            }
            catch
            {
                if (VerificaReconexao()) UpdateDataSet(dataset, manager, dataTableName, withTransaction);
                else throw;
            }
            finally
            {
                if (Adapter.SelectCommand != null)
                {
                    Adapter.SelectCommand.Dispose();
                }

                if (Adapter.UpdateCommand != null)
                {
                    Adapter.UpdateCommand.Dispose();
                }
            }
        }

        /// <summary>
        /// Every state except Closed counts as open, Broken included, so true does not mean
        /// commands will succeed.
        /// </summary>
        public override bool IsConexaoAberta()
        {
            if (_conexao == null) return false;
            else return _conexao.State != ConnectionState.Closed;
        }

        /// <summary>
        /// Returns the product of the two database properties, for example FILESIZE 2000 and
        /// PAGESIZE 4096 give 8192000; with no row the result is 0.
        /// </summary>
        public long GetTamanhoBanco()
        {
            long size = 0;
            ODBCManager manager = new ODBCManager();
            manager.CommandModel = "SELECT DSDBA.C_DB_PROPERTY('filesize') AS FILESIZE, DSDBA.C_DB_PROPERTY('pagesize') AS PAGESIZE " +
                                   "FROM DSDBA.DUMMY";

            using (DataTable dt_sizedb = GetDataTable(manager, "tamanho_banco"))
            {
                if (dt_sizedb.Rows.Count > 0)
                    size = (Convert.ToInt64(dt_sizedb.Rows[0]["FILESIZE"].ToString()) * Convert.ToInt64(dt_sizedb.Rows[0]["PAGESIZE"].ToString()));
            }

            return size;
        }


        /// <summary>
        /// Same calculation for the transaction log, for example 500 × 4096 gives 2048000.
        /// </summary>
        public long GetTamanhoLog()
        {
            long size = 0;
            ODBCManager manager = new ODBCManager();
            manager.CommandModel = "SELECT DSDBA.C_DB_EXTENDED_PROPERTY('filesize', 'translog') AS FILESIZE, DSDBA.C_DB_EXTENDED_PROPERTY('pagesize') AS PAGESIZE " +
                                   "FROM DSDBA.DUMMY";

            using (DataTable dt_sizelog = GetDataTable(manager, "tamanho_log"))
            {
                if (dt_sizelog.Rows.Count > 0)
                    size = (Convert.ToInt64(dt_sizelog.Rows[0]["FILESIZE"].ToString()) * Convert.ToInt64(dt_sizelog.Rows[0]["PAGESIZE"].ToString()));
            }

            return size;
        }

        /// <summary>
        /// Runs two separate queries, each with its own reconnect handling.
        /// </summary>
        public long GetTamanhoTotal()
        {
            return (GetTamanhoBanco() + GetTamanhoLog());
        }

        /// <summary>
        /// Reads the number column of the sa_db_info row whose Alias matches the ODBC name. When no
        /// row matches or the value does not convert, BDnumber keeps its previous value, which is
        /// null before the first success.
        /// </summary>
        private void carregarDbNumber(string conexao)
        {
            ODBCManager manager = new ODBCManager();
            manager.CommandModel = "select * from sa_db_info() where Alias = ?";
            manager.AddArgumentsValue("ALIAS", conexao);

            using (DataTable dt_resultado = GetDataTable(manager, "PegandoIdDB"))
            {
                if (dt_resultado.Rows.Count >= 1)
                {
                    try
                    {
                        BDnumber = Convert.ToInt64(dt_resultado.Rows[0]["number"].ToString());
                    }
                    catch
                    {
                        // faz nada ok.
                    }
                }
            }
        }

        private void notificaAlteracaoEstadoConexao(int aiEstado)
        {
            if (_alterouEstadoConexao != null) _alterouEstadoConexao(aiEstado);
        }

        private void addParametersToCommand(OdbcCommand command, List<ParamDBODBC> sqlparams)
        {
            foreach (ParamDBODBC param in sqlparams)
            {
                // ODBC binds each value to the ? placeholders by position, not by the @ name, so
                // GetQueryParameters must return values in the order of the placeholders; for
                // example, WHERE A = ? AND B = ? needs A first and then B.
                command.Parameters.Add(new OdbcParameter(string.Format("@{0}", param.Key), param.Value));
            }
        }

    }
}
