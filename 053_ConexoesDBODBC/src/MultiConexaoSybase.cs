/*
 * Wraps one ODBC database connection and recovers it when it drops. conectar builds the connection
 * string from the stored credentials and opens it, then reads from the registry whether the DSN is
 * remote and loads the database number that later queries embed. Every query and update method
 * runs on the shared Conexao and Adapter, and on any exception asks verificaReconexao. That check
 * acts only when the connection state is Closed: it reports a lost connection, loops in reconectar
 * if automatic reconnection is on, and after success the original call is repeated; otherwise the
 * exception is rethrown. State changes go to listeners through the alterouEstadoConexao delegate,
 * and the inherited transaction methods reach the same check through the VerificaReconexao
 * override. Helpers built on getDadosSelect and executaSQL count a user's connections, store and
 * read key/section/value settings in GEINICIAL, compute file sizes and map native error numbers to
 * messages.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ConexoesDBODBC.Util;

namespace ConexoesDBODBC
{
    /// <summary>
    /// Multi conexão com o Sybase via ODBC.
    /// Data: 18/05/2015
    /// The transaction, schema and data-center members come from the newer
    /// Sybase.MultiConexaoSybase, which shares this class's connection.
    /// </summary>
    public class MultiConexaoSybase : Sybase.MultiConexaoSybase
    {
        /// <summary>
        /// Shared by every query and update of this instance; each call replaces its SelectCommand
        /// before use. It is null until conectar or the wrapping constructor creates it, so a fresh
        /// instance built with the parameterless constructor must connect before any query.
        /// </summary>
        private OdbcDataAdapter Adapter;                                                        //Adapter de conexão com o Sybase
        /// <summary>
        /// Static, so the lock serializes registry reads across every instance in the process, not
        /// only within this one.
        /// </summary>
        private static readonly Object ioLeituraRegistro = new Object();                        //Uma leitura da chave do DSN por vez (isConexaoRemota)
        /// <summary>
        /// Invoked synchronously with one of the ESTADO_CONEXAO_* values on the thread that changed
        /// the state, which includes the thread blocked inside reconectar.
        /// </summary>
        public Action<Int32> alterouEstadoConexao;                                              //Evento disparado quando altera o estado da conexão. Utilizado para terceiros saberem caso esteja desconectado

        public const Int32 ESTADO_CONEXAO_CONECTADO = 1;                                        //Conectado com sucesso
        public const Int32 ESTADO_CONEXAO_DESCONECTADO = 2;                                     //Desconectado com sucesso
        public const Int32 ESTADO_CONEXAO_PERDIDA = 3;                                          //Conexão perdida por algum motivo
        public const Int32 ESTADO_CONEXAO_RECUPERADA = 4;                                       //Conexão recuperada após a conexão ser perdida
        /// <summary>
        /// Aliases of the four states above with the same values, so a listener may compare against
        /// either set; for example CONEXAO_RECONECTOU equals ESTADO_CONEXAO_RECUPERADA, which is 4.
        /// </summary>
        public const Int32 CONECTADO = ESTADO_CONEXAO_CONECTADO;
        public const Int32 DESCONECTADO = ESTADO_CONEXAO_DESCONECTADO;
        public const Int32 CONEXAO_PERDIDA = ESTADO_CONEXAO_PERDIDA;
        public const Int32 CONEXAO_RECONECTOU = ESTADO_CONEXAO_RECUPERADA;
        /// <summary>
        /// These two match the -85 and -98 cases that getMensagemODBCException translates.
        /// </summary>
        public const Int32 COMMERROR = -85;                                                     //Erro nativo: erro de comunicação com o banco de dados
        public const Int32 AUTHERROR = -98;                                                     //Erro nativo: autenticação violada

        /// <summary>
        /// An int property defaults to 0, so a new instance is in this unlimited mode unless a
        /// caller sets the property.
        /// </summary>
        public const Int32 MODO_RECONEXAO_AUTOMATICA_TENTATIVAS_INFINITAS = 0;                  //Tentar reconectar infinitamente - será reconectado apenas quando a conexão ODBC perdida passar a retornar o estado aberto
        public const Int32 MODO_RECONEXAO_AUTOMATICA_TENTATIVAS_FINITAS = 1;                    //Tentar a reconexão por x vezes - x definido pela iiQuantidadeMaximaTentativasReconexao criada propositalmente para isso. Esse modo respeita a quantidade máxima de tentativas

        /// <summary>
        /// Rewritten by isConexaoRemota on every successful conectar.
        /// </summary>
        public Boolean ibConexaoRemota { get; set; }                                            //Indica se a Conexão é remota ou Local
        /// <summary>
        /// reconectar resets this to false when it starts and then polls it once per second during
        /// each wait. Setting it to true from another thread, or from a UI handler that
        /// Application.DoEvents runs, ends the loop after the current second.
        /// </summary>
        public Boolean ibAbortarReconexao { get; set; }                                         //Indica se deve abortar a rotina de reconexão
        /// <summary>
        /// Set to true only after Open succeeds, and set to false by desconectar and
        /// verificaReconexao; reconectar keeps looping while it is false. The wrapping constructor
        /// leaves it false.
        /// </summary>
        public Boolean ibConectada { get; set; }                                                //Indica se a instância atual está com conexão aberta entre a aplicação e o Sybase ODBC
        /// <summary>
        /// Defaults to false, so unless a caller enables it, a lost connection is only reported and
        /// the failing call rethrows.
        /// </summary>
        public Boolean ibReconexaoAutomatica { get; set; }                                      //Indica se haverá a tentativa de reconexão caso conexão seja perdida.
        public Int32 iiModoReconexaoAutomatica { get; set; }                                    //Modo de operação da conexão automática - verifique acima os possíveis valores
        /// <summary>
        /// Trace for finite mode with a value of 3: attempt 1 fails and the count becomes 1, then a
        /// 30-second wait; attempt 2 fails, count 2, another wait; attempt 3 fails, count 3, and 3
        /// &gt;= 3 stops. That is three attempts and about 60 seconds of waiting. With 0 or 1 a
        /// single attempt is made.
        /// </summary>
        public Int32 iiQuantidadeMaximaTentativasReconexao { get; set; }                        //Define a quantidade máxima de reconexão que será respeitada caso o modo seja por quantidade de tentativas - no caso MODO_RECONEXAO_AUTOMATICA_TENTATIVAS_FINITAS
        /// <summary>
        /// Has no storage of its own; reads and writes go straight to the inherited IsDataCenter.
        /// </summary>
        public Boolean ibDataCenter { get { return IsDataCenter; } set { IsDataCenter = value; } }

        
        /// <summary>
        /// Stays 0 until carregarNumeroBanco reads a numeric value, and keeps its last value when a
        /// later read yields no row or a non-numeric value. It is concatenated into the
        /// DS_USERS_CONECTED queries.
        /// </summary>
        private Int64 ilNumeroBanco { get; set; }                                               //Número do banco conectado para consultas que necessitem dele
        /// <summary>
        /// Kept together with the three fields below so the parameterless conectar, which
        /// reconectar calls, can rebuild the same connection string without the caller.
        /// </summary>
        private String isConexao { get; set; }                                                  //Armazena o valor da conexão ODBC Sybase passada para conexão
        private String isUsuario { get; set; }                                                  //Armazena o valor do usuario do Sybase passada para conexão
        private String isSenha { get; set; }                                                    //Armazena o valor da senha do usuario do Sybase passada para conexão
        private String isIdentificadorConexao { get; set; }                                     //Armazena o valor do identificador de conexão passado para conexão
        /// <summary>
        /// Backed by the inherited _conexao field, so the base class's transaction methods and this
        /// class's methods work on the same connection object.
        /// </summary>
        private OdbcConnection Conexao { get { return _conexao; } set { _conexao = value; } }

        /// <summary>
        /// Creates no connection or adapter; conectar with credentials must run before any query.
        /// </summary>
        public MultiConexaoSybase() { }

        /// <summary>
        /// Works on the connection another instance opened (the background service's) as it stands
        /// now; that instance connects, reconnects and closes it.
        /// </summary>
        public MultiConexaoSybase(Sybase.MultiConexaoSybase aConexao)
        {
            // Takes the other instance's connection reference, not a copy. The credential fields
            // stay null here, so this instance has nothing to rebuild a connection string from.
            Conexao = aConexao._conexao;
            // A separate adapter of this instance's own, so its SelectCommand changes do not touch
            // the other instance's adapter.
            Adapter = new OdbcDataAdapter();
            // Runs a query at once on the borrowed connection, so that connection must already be
            // open. Trace when it is closed: getDadosSelect throws, verificaReconexao sees Closed
            // and reports PERDIDA, automatic reconnection is off by default so it returns false,
            // and the constructor throws the original exception.
            carregarNumeroBanco();
        }

        #region Tudo relacionado a conexão
       
        /// <summary>
        /// Dispara os eventos caso tenha o evento alterouEstadoConexao instanciado
        /// </summary>
        private void notificaAlteracaoEstadoConexao(Int32 aiEstado)
        {
            // With no listener attached the notification is silently skipped; a listener that
            // throws propagates into the connect, disconnect or reconnect code that called it.
            if(alterouEstadoConexao != null)
                alterouEstadoConexao(aiEstado);
        }

        /// <summary>
        /// Faz a conexão com Sybase .
        /// </summary>
        public void conectar()
        {
            // Replaced on every connect, so calls made after a reconnect use a fresh adapter next
            // to the fresh connection.
            Adapter = new OdbcDataAdapter();
            // The connection string is built from the stored fields as Dsn, UID, PWD and con. The
            // data source name goes in as given (callers may add keys after it); the builder
            // quotes the other values, so a semicolon in one stays part of that value.
            OdbcConnectionStringBuilder construtor = new OdbcConnectionStringBuilder();
            construtor["UID"] = isUsuario;
            construtor["PWD"] = isSenha;
            construtor["con"] = isIdentificadorConexao;
            // For a DSN named BASE the string begins with "Dsn=BASE;" and then carries the UID,
            // PWD and con pairs the builder produced.
            Conexao = new OdbcConnection("Dsn=" + isConexao + ";" + construtor.ConnectionString);
            // When Open throws, ibConectada, the registry flag and the database number are left
            // untouched and no notification is sent; the callers' catch blocks decide what
            // follows.
            Conexao.Open();

            // Set only after Open returned, which is what ends the loop in reconectar.
            ibConectada = true;
            // Called for its side effect on ibConexaoRemota; the returned value is discarded.
            isConexaoRemota(isConexao);
            // Fires on every successful open, including those inside reconectar, which then also
            // sends RECUPERADA; a recovery therefore reaches listeners as 1 followed by 4.
            notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_CONECTADO);

            // Runs after listeners were told the connection is up; its query goes through
            // getDadosSelect and so through the same reconnect path if it fails.
            carregarNumeroBanco();
        }

        /// <summary>
        /// Faz a conexão com o banco de dados guardando os valores para caso seja necessário restabelecer caso perca
        /// </summary>
        /// <param name="asConexao"></param>
        /// <param name="asUsuario"></param>
        /// <param name="asSenha"></param>
        /// <param name="asIdentificadorConexao"></param>
        public void conectar(String asConexao, String asUsuario, String asSenha, String asIdentificadorConexao)
        {
            // Stored before the attempt, so a failed first open can still be retried by reconectar
            // with these same values.
            isConexao = asConexao;
            isUsuario = asUsuario;
            isSenha = asSenha;
            isIdentificadorConexao = asIdentificadorConexao;

            try
            {
                // When Open is what failed, Conexao is the new, Closed object, so the catch
                // reports PERDIDA even on a first connect. With automatic reconnection on, this
                // call blocks until it reconnects, is aborted or runs out of attempts; in the last
                // two cases, and when reconnection is off, the original exception is rethrown with
                // its stack by the bare throw.
                conectar();
            }
            catch
            {
                if (verificaReconexao() == false)
                    throw;
            }
        }

        /// <summary>
        /// Faz a desconexão com o banco de dados do sybase utilizando ODBC
        /// </summary>
        public void desconectar()
        {
            // Closes before notifying, so ESTADO_CONEXAO_DESCONECTADO reaches listeners only
            // after the connection is closed.
            Conexao.Close();

            // Cleared after Close so the flag never reads false while the connection is still
            // open.
            ibConectada = false;
            notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_DESCONECTADO);

            // Both objects are disposed after listeners were notified, so the instance needs a new
            // conectar call before further use; conectar builds a new adapter and connection.
            if (Adapter != null) Adapter.Dispose();
            if (Conexao != null) Conexao.Dispose();
        }

        /// <summary>
        /// Carrega o número da Base de dados que está sendo acessada para usar posteriormente
        /// </summary>
        private void carregarNumeroBanco()
        {
            // A single-row query whose one column is aliased NUMERO_BANCO, read by name below; its
            // failure uses getDadosSelect's reconnect path.
            using (DataTable ldtConsulta = getDadosSelect("SELECT DSDBA.C_CONNECTION_PROPERTY('DBNUMBER') AS NUMERO_BANCO", "Carregar número do Banco"))
            {
                // With no rows the current ilNumeroBanco is kept, which is 0 on the first load.
                if (ldtConsulta.Rows.Count > 0)
                {
                    try
                    {
                        // A NULL value turns into an empty string and fails conversion; that
                        // exception and any other conversion error are swallowed, leaving the
                        // previous number in place.
                        ilNumeroBanco = Convert.ToInt64(ldtConsulta.Rows[0]["NUMERO_BANCO"].ToString());
                    }
                    catch { } //Não poderá ser feito nada 
                }
            }
        }

        /// <summary>
        /// Prepara um valor texto para ser colocado entre aspas simples em um comando SQL
        /// </summary>
        private static String escapaTexto(String asValor)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal: d'agua
            // becomes d''agua. A null value yields an empty string, so the literal becomes ''.
            return asValor == null ? "" : asValor.Replace("'", "''");
        }

        #endregion

        #region Tudo relacionado a reconexão

        /// <summary>
        /// Retries conectar with the stored credentials until ibConectada turns true, the attempt
        /// limit is hit in finite mode, or ibAbortarReconexao is set. It returns whether the last
        /// attempt succeeded.
        /// </summary>
        private Boolean reconectar()
        {
            // Counts the seconds of the current wait; it is reset after each wait.
            Int32 liTempo = 0;
            Int32 liTentativas = 0;
            Boolean lbReconectado = false;
            
            // Clears any abort left over from an earlier run, so this run is not ended before its
            // first attempt.
            ibAbortarReconexao = false;
            // If the flag is already true the loop never runs and false is returned;
            // verificaReconexao always clears the flag before calling here.
            while (ibConectada == false)
            {
                try
                {
                    conectar();
                    lbReconectado = true;
                    // Sent after conectar has already sent CONECTADO, so listeners see recovery as
                    // a second event.
                    notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_RECUPERADA);
                }
                catch
                {
                    lbReconectado = false;
                    // Any other mode value skips counting and keeps retrying until it connects or
                    // is aborted.
                    if (iiModoReconexaoAutomatica == MODO_RECONEXAO_AUTOMATICA_TENTATIVAS_FINITAS)
                    {
                        liTentativas++;
                        if (liTentativas >= iiQuantidadeMaximaTentativasReconexao)
                            break;
                    }

                    // Waits up to 30 one-second steps and checks the abort flag before each one.
                    // Application.DoEvents pumps the message queue between sleeps, so windows keep
                    // repainting and a button handler can set the abort flag while this thread is
                    // blocked.
                    while ((ibAbortarReconexao == false) && (liTempo < 30))
                    {
                        liTempo++;
                        Thread.Sleep(1000);
                        Application.DoEvents();
                    }
                    // Reset so the next failed attempt gets a full 30-second wait.
                    liTempo = 0;

                    // An abort during the wait exits without another attempt, and the method
                    // returns false.
                    if (ibAbortarReconexao)
                        break;
                }
            }

            // True only when the loop ended because conectar succeeded.
            return lbReconectado;
        }

        /// <summary>
        /// The catch blocks of the query, update and connect methods call this; the return value
        /// decides between retrying the failed call and rethrowing.
        /// </summary>
        private Boolean verificaReconexao()
        {
            Boolean lbReconectado = false;

            // Only Closed counts as a lost connection. An error on an open connection, such as a
            // syntax error, returns false, so the caller rethrows it without a retry.
            if (this.Conexao.State == ConnectionState.Closed)
            {
                ibConectada = false;
                // Sent before any reconnection attempt, so listeners learn of the drop even when
                // reconnection is off.
                notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_PERDIDA);

                // When automatic reconnection is off the method returns false right after the
                // notification, and the caller rethrows.
                if (ibReconexaoAutomatica)
                {
                    if (reconectar())
                        lbReconectado = true;
                }
            }

            return lbReconectado;
        }

        /// <summary>
        /// The inherited data and transaction methods reconnect by this class's rules.
        /// </summary>
        public override bool VerificaReconexao()
        {
            // Gives the same answer as the private check: true only after a Closed connection was
            // reopened.
            return verificaReconexao();
        }
        #endregion

        #region Comandos dentro da transação aberta por BeginTransaction

        public Boolean isTransactionValid()
        {
            // Forwards to the inherited check with no logic of its own.
            return IsTransactionValid();
        }

        public Boolean executaSQLWithTransaction(String as_sql)
        {
            // The SQL travels in an ODBCManager's CommandModel. Like executaSQL, the result is
            // true only for a positive row count, so an UPDATE that matches no rows returns false.
            return ExecuteCommand(new ODBCManager { CommandModel = as_sql }, true) > 0;
        }

        public DataTable getDadosSelectWithTransaction(String asSql, String asnome)
        {
            // Same wrapping as above; the table is named after asnome, as in getDadosSelect.
            return GetDataTable(new ODBCManager { CommandModel = asSql }, asnome, true);
        }

        public void updateDataTableWithTransaction(DataTable adtDados, String asSql)
        {
            // Pushes the table's pending changes through the inherited update, with the SQL given
            // as the select that describes the table.
            UpdateDataTable(adtDados, new ODBCManager { CommandModel = asSql }, true);
        }

        public DataSet getSchemaSelect(String asSql, String asnome)
        {
            // Unlike the three methods above, this one passes no flag to the inherited method.
            return GetSchema(new ODBCManager { CommandModel = asSql }, asnome);
        }
        #endregion

        #region Tudo relacionado a conexões simultâneas de mesmo usuário

        /// <summary>
        /// Retorna o número de conexões aberta do parametro usuário passado
        /// </summary>
        /// <param name="asUsuario">Usuario</param>
        /// <returns>número de conexões simultâneas</returns>
        public Int32 QuantidadeConexoesUsuarioConectado(String asUsuario)
        {
            Int32 liRetorno = 0;
            // The database number is embedded from ilNumeroBanco, so this depends on
            // carregarNumeroBanco having run; the user name is escaped for the quoted literal.
            using (DataTable ldtConsulta = getDadosSelect("SELECT NUMCONN FROM DSDBA.DS_USERS_CONECTED(" + ilNumeroBanco + ") WHERE USERNAME = '" + escapaTexto(asUsuario) + "'", "numeroUsuarioConectado"))
            {
                // No row for that user gives 0; when several rows come back, only the first is
                // read.
                if (ldtConsulta.Rows.Count > 0)
                {
                    // The value goes through its string form, so a NULL or non-numeric NUMCONN
                    // throws FormatException to the caller.
                    liRetorno = Convert.ToInt32(ldtConsulta.Rows[0]["NUMCONN"].ToString());
                }
            }

            return liRetorno;
        }

        public Boolean verificaUsuarioConectado(String asUsuario)
        {
            Boolean lbRetorno = false;
            // DISTINCT 1 yields at most one row, so its presence alone means the user has a
            // connection to this database.
            using (DataTable ldtConsulta = getDadosSelect("SELECT DISTINCT 1 FROM DSDBA.DS_USERS_CONECTED(" + ilNumeroBanco + ") WHERE USERNAME = '" + escapaTexto(asUsuario) + "'", "usuarioConectado"))
            {
                if (ldtConsulta.Rows.Count > 0)
                {
                    // This query answers the same question as QuantidadeConexoesUsuarioConectado
                    // returning a value above 0, without reading the count.
                    lbRetorno = true;
                }
            }

            return lbRetorno;
        }
        #endregion

        #region Comandos de executar SQL Monousuário

        /// <summary>
        /// Faz a verificação se a conexão é remota ou local
        /// </summary>
        /// <param name="asConexao">conexão ODBC a ser avaliada</param>
        /// <returns>True se for remota e false se local</returns>
        public Boolean isConexaoRemota(String asConexao)
        {
            //Procura no registro do windows o tipo da conexão
            ibConexaoRemota = false;
            // Reads HKLM\SOFTWARE\ODBC\ODBC.INI\<DSN>, or HKCU's for a user DSN; a DSN in
            // neither counts as local. One thread at a time: under Mono, closing a key drops the
            // handler of every open key of the same name, and a worker still reading the DSN's
            // key then fails ("marked for deletion") and never connects.
            lock (ioLeituraRegistro)
            using (RegistryKey lRegistro = AbrirChaveDsn(asConexao))
            {
                // A null key, meaning the DSN is in neither hive, skips the loop and leaves the
                // connection counted as local.
                if (lRegistro != null)
                foreach (String lsValor in lRegistro.GetValueNames())
                {
                    // Compares the value's string form, so a string "2" and a numeric 2 both mark
                    // the DSN as remote; any other value, or no value named tipoConexao, leaves it
                    // local.
                    if ((lsValor == "tipoConexao") && (lRegistro.GetValue(lsValor).ToString() == "2"))
                        ibConexaoRemota = true;
                }
            }

            // The answer is also kept in ibConexaoRemota for later reads.
            return ibConexaoRemota;
        }

        /// <summary>
        /// Gera os dados da consulta para atualização
        /// </summary>
        /// <param name="asSql">comando SQL para conexão</param>
        public void updateDataSet(DataSet adsDados, String asNome, String asSql)
        {
            // The select is set on the shared adapter so OdbcCommandBuilder can derive an UPDATE
            // from it; the builder needs the select to return a key or unique column to do that.
            try
            {
                // The using disposes the select command when the block ends, and the next call
                // sets a new one before use.
                using (Adapter.SelectCommand = new OdbcCommand(asSql, Conexao))
                using (OdbcCommandBuilder lComand = new OdbcCommandBuilder(Adapter))
                {
                    // Only the update command is set explicitly; the builder stays attached to the
                    // adapter until the end of the block, while Update runs.
                    Adapter.UpdateCommand = lComand.GetUpdateCommand();
                    // Sends only the changes of the table named asNome in the DataSet.
                    Adapter.Update(adsDados, asNome);
                }
            }
            catch    
            {
                // Repeats the whole call on the new connection and adapter. Rows the adapter
                // already accepted before the failure no longer count as changed, so the retry
                // sends only the rest.
                if (verificaReconexao())
                    updateDataSet(adsDados, asNome, asSql);
                else
                    throw;
            }
        }

        /// <summary>
        /// Gera os dados da consulta para atualização
        /// </summary>
        /// <param name="asSql">comando SQL para conexão</param>
        public void updateDataTable(DataTable adtDados, String asSql)
        {
            try
            {
                // The same pattern as updateDataSet, but for a standalone table.
                using (Adapter.SelectCommand = new OdbcCommand(asSql, Conexao))
                using (OdbcCommandBuilder lComand = new OdbcCommandBuilder(Adapter))
                {
                    Adapter.UpdateCommand = lComand.GetUpdateCommand();
                    // Sends every pending change of adtDados.
                    Adapter.Update(adtDados);
                }
            }
            catch
            {
                // Retries with the same table after a reconnect; rows already written are no
                // longer marked as changed, so they are not sent again.
                if (verificaReconexao())
                    updateDataTable(adtDados, asSql);
                else
                    throw;
            }
        }

        /// <summary>
        /// Executa o SQL na conexão passada.
        /// </summary>
        /// <param name="as_sql">comando SQL para conexão</param>
        public Boolean executaSQL(String as_sql)
        {
            // Holds the row count reported by ExecuteNonQuery; it stays 0 if the command throws.
            int ll_linhasAfetadas = 0;

            try
            {
                // A new command per call, disposed when the block ends; the connection is not.
                using (var lComand = new OdbcCommand())
                {
                    lComand.Connection = Conexao;
                    lComand.CommandText = as_sql;
                    // ODBC usually reports -1 for statements other than INSERT, UPDATE and DELETE,
                    // so a SELECT runs without error and the method returns false.
                    ll_linhasAfetadas = lComand.ExecuteNonQuery();
                }
            }
            catch
            {
                // After a successful reconnect, the result of the retried call is what gets
                // returned.
                if (verificaReconexao())
                    return executaSQL(as_sql);
                else
                    throw;
            }

            // True only for a positive count; an UPDATE matching no rows returns false, which
            // callers such as setInicial do not treat as an error.
            return ll_linhasAfetadas > 0;
           
        }

        /// <summary>
        /// Fornece os dados em um DataTable espeficicado no parametro aosql e nomeia a tabela para facilitar em casos de mais de uma tabela retornadas
        /// </summary>
        /// <param name="asSql">sql da consulta</param>
        /// <param name="asnome">nome da tabela</param>
        /// <returns></returns>
        public DataTable getDadosSelect(String asSql, String asnome)
        {
            DataTable ldt_dados;
            try
            {
                // The table is taken out before the DataSet is disposed; disposing a DataSet does
                // not empty its tables, so the caller still receives the rows.
                using (DataSet lds_dados = new DataSet())
                {
                    using (Adapter.SelectCommand = new OdbcCommand(asSql, Conexao))
                    {
                        // Fill names the first result table asnome, which is why it is looked up
                        // by that name next.
                        Adapter.Fill(lds_dados, asnome);
                        ldt_dados = lds_dados.Tables[asnome];
                    }
                }
            }
            catch
            {
                // Retries on the new connection after a reconnect; a failure that is not a lost
                // connection is rethrown.
                if (verificaReconexao())
                    return getDadosSelect(asSql, asnome);
                else
                    throw;
            }
            // The caller owns the returned table; every caller shown here disposes it with using.
            return ldt_dados;
        }

        /// <summary>
        /// Fornece os dados em um DataSet com a tabela nomeada conforme o parametro asnome
        /// </summary>
        /// <param name="asSql">sql da consulta</param>
        /// <param name="asnome">nome da tabela</param>
        /// <returns></returns>
        public DataSet getDataSetSelect(String asSql, String asnome)
        {
            // Created before the try, so a retry builds a fresh DataSet in the recursive call and
            // returns that one instead.
            DataSet lds_dados = new DataSet();
            try
            {
                using (Adapter.SelectCommand = new OdbcCommand(asSql, Conexao))
                {
                    // When the query returns several result sets, Fill names them asnome, asnome1,
                    // asnome2 and so on; for "dados" the second becomes "dados1".
                    Adapter.Fill(lds_dados, asnome);
                }
            }
            catch
            {
                if (verificaReconexao())
                    return getDataSetSelect(asSql, asnome);
                else
                    throw;
            }
            return lds_dados;
        }

        /// <summary>
        /// Retorna a mensagem correspondente ao erro nativo da exceção ODBC
        /// </summary>
        public static String getMensagemODBCException(OdbcException ex)
        {
            String s = "";
            // Only the first error in the exception's collection is looked at; any further errors
            // are ignored.
            int i = ex.Errors[0].NativeError;
            // Placeholders such as %1 and %2 are returned exactly as written; nothing here fills
            // them in. For example, native -141 returns "Tabela '%1' não encontrada." as it
            // stands.
            switch(i)
            {
                case -1005:
                    s = "Banco selecionado está na versão 9 do Sybase e a conexão está na versão 16. Adicione ou configure uma conexão Sybase 9 ou entre em contato com o departamento de suporte.";
                    break;

                case -816:
                    s = "O arquivo do banco de dados já está sendo utilizado.";
                    break;

                case -645:
                    s = "Erro na criação do banco de dados.";
                    break;

                case -644:
                    s = "O tamanho da página do banco de dados é inválido.";
                    break;

                case -642:
                    s = "Nome inválido da descrição SQL.";
                    break;

                case -641:
                    s = "Erro na indicação.";
                    break;

                case -640:
                    s = "Descrição do indice é inválida.";
                    break;

                case -639:
                    s = "Falta parâmetros para executar a função '%1'.";
                    break;
                case -638:
                    s = "O valor da string foi truncado a direita.";
                    break;
                case -637:
                    s = "Ao inserir a coluna foi duplicada.";
                    break;
                case -636:
                    s = "Duplicada referencia da coluna.";
                    break;
                case -635:
                    s = "Erro dando permissão(GRANT) da coluna na view não consedida.";
                    break;
                case -634:
                    s = "Não terminada C string.";
                    break;
                case -633:
                    s = "Foi tentada uma operação de UPDATE em um cursor somente-leitura.";
                    break;
                case -632:
                    s = "Opção WITH CHECK violada para a visualização '%1'.";
                    break;
                case -631:
                    s = "RAISERROR encontrado:  %1.";
                    break;
                case -630:
                    s = "Sequência de escape inválida: '%1'.";
                    break;
                case -629:
                    s = "Caractere de escape inválido: '%1'.";
                    break;
                case -628:
                    s = "Erro na divisão por Zero.";
                    break;
                case -627:
                    s = "Extensão de linguagem não permitida detectada na sintaxe perto de '%1'.";
                    break;
                case -626:
                    s = "Uma thread utilizada internamente não pôde ser iniciada.";
                    break;
                case -625:
                    s = "Muitos parâmetros para um procedimento externo.";
                    break;
                case -624:
                    s = "Um parâmetro para uma função externa é de um tipo não suportado.";
                    break;
                case -623:
                    s = "Comandos DDL não permitidos em procedures ou triggers.";
                    break;
                case -622:
                    s = "Não foi possível alocar recursos para a chamada da função externa.";
                    break;
                case -621:
                    s = "Não foi possível encontrar a função na biblioteca dinâmica.";
                    break;
                case -620:
                    s = "Não foi possível carregar a biblioteca dinâmica.";
                    break;
                case -619:
                    s = "É necessário um nome da biblioteca dinâmica.";
                    break;
                case -618:
                    s = "Confilto entre pltaforma da função externa e o sistema operacional corrente.";
                    break;
                case -617:
                    s = "Funções fora do motor do banco de dados não são suportadas.";
                    break;
                case -616:
                    s = "Muitas colunas na tabela.";
                    break;
                case -615:
                    s = "Parâmetro '%1' não encontrado no procedimento '%2'.";
                    break;
                case -614:
                    s = "Não é possível excluir um usuário que detém mensagems ou tipos de dados.";
                    break;
                case -613:
                    s = "Tipo definido por usuário %1 não encontrado.";
                    break;
                case -612:
                    s = "Mensagem de usuário %1 não encontrado.";
                    break;
                case -611:
                    s = "Recurso de transação de SQL não suportado.";
                    break;
                case -610:
                    s = "Mensagem de usuário %1 já existe.";
                    break;
                case -609:
                    s = "Tipo de dado inválido para a coluna em WRITETEXT ou READTEXT.";
                    break;
                case -608:
                    s = "Valor TEXTPTR inválido utilizado em WRITETEXT ou READTEXT.";
                    break;
                case -407:
                    s = "Um arugmento passado para uma função SQL Anywhere HLI estava inválido.";
                    break;

                case -406:
                    s = "Erro interno no SQL Anywhere HLI.";
                    break;
                case -405:
                    s = "Função de callback SQL Anywhere HLI inválida.";
                    break;
                case -404:
                    s = "Valor de variável SQL Anywhere HLI inválido.";
                    break;
                case -403:
                    s = "Nome de variável SQL Anywhere HLI inválido.";
                    break;
                case -402:
                    s = "Nome da operação SQL Anywhere HLI inválido.";
                    break;
                case -401:
                    s = "Nome de cursor SQL Anywhere HLI inválido.";
                    break;
                case -400:
                    s = "Sintaxe de comando SQL Anywhere HLI inválido.";
                    break;
                case -313:
                    s = "O id de login '%1' não foi mapeado para nenhum usuário de banco.";
                    break;
                case -312:
                    s = "Usuário '%1' já é membro do grupo '%2'.";
                    break;
                case -308:
                    s = "A conexão foi interrompida.";
                    break;
                case -307:
                    s = "Todas as threads estão bloqueadas.";
                    break;
                case -306:
                    s = "Deadlock encontrado.";
                    break;
                case -305:
                    s = "Erro de I/O %1 -- operação cancelada.";
                    break;
                case -304:
                    s = "Disco cheio '%1' -- operação cancelada.";
                    break;
                case -302:
                    s = "Cancelado pelo usuário -- operação cancelada.";
                    break;
                case -301:
                    s = "Erro interno no banco de dados %1 -- operação cancelada.";
                    break;
                case -300:
                    s = "Erro de execução de SQL --  %1.";
                    break;
                case -299:
                    s = "Execução interrompida pelo usuário.";
                    break;
                case -298:
                    s = "Duas requisições ativas para o banco de dados realizadas.";
                    break;
                case -297:
                    s = "Exceção definida por usuário disparada.";
                    break;
                case -296:
                    s = "Número de erro %1 para RAISERROR é menor que 17000.";
                    break;
                case -295:
                    s = "Não é possível identificar unicamente as linhas no cursor.";
                    break;
                case -294:
                    s = "Formato de string do argumento de número %1 é inválido.";
                    break;
                case -288:
                    s = "Operação remota falhou.";
                    break;
                case -287:
                    s = "Operação de 'Passthrough' inconsistente.";
                    break;
                case -286:
                    s = "Mensagem remota do tipo '%1' não encontrada.";
                    break;
                case -285:
                    s = "Usuário '%1' não é um usuário remoto para este banco.";
                    break;
                case -284:
                    s = "Usuário '%1' já é o publicador deste para este banco.";
                    break;
                case -283:
                    s = "Subscrição para '%1' para '%2' não encontrada.";
                    break;
                case -282:
                    s = "Subscrição para '%1' para '%2' já existe.";
                    break;
                case -281:
                    s = "Tabela '%1' tem publicações.";
                    break;
                case -280:
                    s = "Publicação '%1' não encontrada.";
                    break;
                case -275:
                    s = "Triggers e procedures não são suportadas em banco de dados Desktop.";
                    break;
                case -274:
                    s = "Chamadas de trigger ou procedure tiveram muitas recursões.";
                    break;
                case -273:
                    s = "COMMIT/ROLLBACK não permitidos em ações de trigger.";
                    break;
                case -272:
                    s = "Cláusula REFERENCES inválida na definição da trigger.";
                    break;
                case -271:
                    s = "Definição de trigger conflitou com triggers já existentes.";
                    break;
                case -270:
                    s = "Não é possível excluir um usuário que detém procedures no motor do banco de dados.";
                    break;
                case -269:
                    s = "Não é possível excluir uma coluna referenciada em triggers.";
                    break;
                case -268:
                    s = "Trigger '%1' não encontrada.";
                    break;
                case -267:
                    s = "COMMIT/ROLLBACK não permitidos em operações atômicas.";
                    break;
                case -266:
                    s = "Banco de dados foi inicializado com uma versão anterior do gerenciador.";
                    break;
                case -265:
                    s = "Procedure '%1' não encontrada.";
                    break;
                case -264:
                    s = "Número de variáveis incorreto no FETCH.";
                    break;
                case -263:
                    s = "Offset absoluto ou relativo inválido no FETCH.";
                    break;
                case -262:
                    s = "Label '%1' não encontrado.";
                    break;
                case -261:
                    s = "Já existe uma variável com o nome '%1'.";
                    break;
                case -260:
                    s = "Variável '%1' não encontrada.";
                    break;
                case -251:
                    s = "Chave estrangeira '%1' para a tabela '%2' conflita com uma chave estrangeira existente.";
                    break;
                case -250:
                    s = "Identificador '%1' é muito longo.";
                    break;
                case -249:
                    s = "O LoginID '%1' já está mapeado para o usuário '%2'.";
                    break;
                case -248:
                    s = "Não é possível mapear um LoginID para o usuário SYS ou PUBLIC.";
                    break;
                case -247:
                    s = "O LoginID integrado de convidado só pode ser mapeado para um usuário de banco convidado.";
                    break;
                case -246:
                    s = "Logins integrados não são suportados para este banco.";
                    break;
                case -245:
                    s = "Login integrado falhou.";
                    break;
                case -244:
                    s = "Log de transações foi truncado.";
                    break;
                case -243:
                    s = "Não esta habilitado para excluir o arquivo do banco de dados.";
                    break;
                case -242:
                    s = "Transações incompletas preveniram a renomeação do LOG.";
                    break;
                case -241:
                    s = "Backup do banco não iniciado.";
                    break;
                case -240:
                    s = "Operação de backup desconhecida.";
                    break;
                case -232:
                    s = "Versão do motor do servidor/banco conflitante.";
                    break;
                case -231:
                    s = "Versão do motor do Dblib/banco conflitante.";
                    break;
                case -230:
                    s = "Versão do Sqlpp/dblib conflitante.";
                    break;
                case -222:
                    s = "Resultado não permitido de uma operação atômica.";
                    break;
                case -221:
                    s = "ROLLBACK TO SAVEPOINT não permitido.";
                    break;
                case -220:
                    s = "Savepoint '%1' não encontrado.";
                    break;
                case -215:
                    s = "Procedure em uso.";
                    break;
                case -214:
                    s = "Tabela em uso.";
                    break;
                case -213:
                    s = "Savepoints requerém um rollback log.";
                    break;
                case -212:
                    s = "Comando CHECKPOINT requer rollback log.";
                    break;
                case -211:
                    s = "Não permitido enquanto %1 estiver usando o banco.";
                    break;
                case -210:
                    s = "Usuário '%1' tem a linha em '%2' bloqueada.";
                    break;
                case -209:
                    s = "Valor inválido para a coluna '%1' na tabela '%2'.";
                    break;
                case -208:
                    s = "Linha foi alterada desde a última leitura. Operação cancelada.";
                    break;
                case -207:
                    s = "Número errado de valores para o INSERT.";
                    break;
                case -206:
                    s = "Logins normais não são permitidos.";
                    break;
                case -205:
                    s = "Logins integrados não são permitidos.";
                    break;
                case -204:
                    s = "Apenas o DBA pode alterar a opção %1.";
                    break;
                case -203:
                    s = "Não é possível atribuir uma opção temporária para o usuário '%1'.";
                    break;
                case -202:
                    s = "Apenas configurações públicas são permitidas para a opção '%1'.";
                    break;
                case -201:
                    s = "Configuração inválida para a opção '%1'.";
                    break;
                case -200:
                    s = "Opção inválida '%1' -- Não existe configuração pública.";
                    break;
                case -199:
                    s = "INSERT/DELETE no cursor pode modificar apenas uma tabela.";
                    break;
                case -198:
                    s = "Chave primária para a linha na tabela '%1' é referenciada em outra tabela.";
                    break;
                case -197:
                    s = "Nenhuma linha corrente no cursor.";
                    break;
                case -196:
                    s = "Indíce '%1' para a tabela '%2' não é único.";
                    break;
                case -195:
                    s = "Coluna '%1' na tabela '%2' não pode ser nula.";
                    break;
                case -194:
                    s = "Um os dados informados dependem de outro cadastro, e este dado não foi encontrato onde deveria estar. Ex: Código não cadastrado.";
                    break;
                case -193:
                    s = "Chave primária para a tabela '%1' não é única.";
                    break;
                case -192:
                    s = "Foi tentado realizar uma operação de UPDATE em uma tabela não atualizável.";
                    break;
                case -191:
                    s = "Não é possível modificar a coluna '%1' na tabela '%2'.";
                    break;
                case -190:
                    s = "Não é possível atualizar uma expressão.";
                    break;
                case -189:
                    s = "Não é possível encontrar o indíce '%1' na tabela '%2'.";
                    break;
                case -188:
                    s = "Valores para as varíaveis insuficientes.";
                    break;
                case -187:
                    s = "Operação inválida para o cursor.";
                    break;
                case -186:
                    s = "Sub-consulta não pode retornar mais de um resultado.";
                    break;
                case -185:
                    s = "SELECT retorna mais de uma linha.";
                    break;
                case -184:
                    s = "Erro inserindo no cursor.";
                    break;
                case -183:
                    s = "Não é possível encontrar um índice de nome '%1'.";
                    break;
                case -182:
                    s = "Os campos alocados no SQLDA não são suficientes.";
                    break;
                case -181:
                    s = "Nenhuma variável de indicação fornecida para o resultado NULL.";
                    break;
                case -180:
                    s = "Cursor fechado.";
                    break;
                case -172:
                    s = "Cursor já aberto.";
                    break;
                case -171:
                    s = "Erro abrindo cursor.";
                    break;
                case -170:
                    s = "Cursor não declarado.";
                    break;
                case -162:
                    s = "Não é possível juntar externamente uma visualização com um UNION ou um GROUP BY.";
                    break;
                case -161:
                    s = "Tipo inválido no DESCRIBE.";
                    break;
                case -160:
                    s = "Só é possível descrever um SELECT.";
                    break;
                case -159:
                    s = "Número de coluna inválido.";
                    break;
                case -158:
                    s = "Valor %1 fora da faixa de valores para o destino.";
                    break;
                case -157:
                    s = "Não é possível converter %1 em um %2.";
                    break;
                case -156:
                    s = "Expressão inválida perto de '%1'.";
                    break;
                case -155:
                    s = "Valor de variável inválido.";
                    break;
                case -154:
                    s = "Número incorreto de parâmetros para a função '%1'.";
                    break;
                case -153:
                    s = "colunas do SELECT e no UNION não são correspondentes em tamanho.";
                    break;
                case -152:
                    s = "Número no ORDER BY é muito grande.";
                    break;
                case -151:
                    s = "Sub-consulta permitida apenas em um item do SELECT.";
                    break;
                case -150:
                    s = "Funções agregadas não são permitidas.";
                    break;
                case -149:
                    s = "Função ou coluna referenciada com '%1' na lista de colunas do SELECT deve aparecer no GROUP BY.";
                    break;
                case -148:
                    s = "Função desconhecida'%1'.";
                    break;
                case -147:
                    s = "Há mais de uma forma de relacionar '%1' com '%2'.";
                    break;
                case -146:
                    s = "Não há forma de relacionar '%1' com '%2'.";
                    break;
                case -145:
                    s = "Chave estrangeira de nome '%1' não encontrada.";
                    break;
                case -144:
                    s = "Column '%1' found in more than one tabela -- need a correlation name.";
                    break;
                case -143:
                    s = "Coluna '%1' não encontrada.";
                    break;
                case -142:
                    s = "Nome da relação '%1' não encontrado.";
                    break;
                case -141:
                    s = "Tabela '%1' não encontrada.";
                    break;
                case -140:
                    s = "Identificação(ID) do usuário '%1' não existe.";
                    break;
                case -139:
                    s = "Mais de uma tabela esta identificada com '%1'.";
                    break;
                case -138:
                    s = "Dbspace '%1' não encontrado.";
                    break;
                case -137:
                    s = "Tabela '%1' requer um unico nome de relação.";
                    break;
                case -136:
                    s = "Tabela '%1' está em um ciclo de junção externa.";
                    break;
                case -135:
                    s = "Linguagem expressão.";
                    break;
                case -134:
                    s = "Aspecto '%1' não implementado.";
                    break;
                case -133:
                    s = "Tipo da preparação da sintaxe é inválido.";
                    break;
                case -132:
                    s = "Erro de sintaxe SQL.";
                    break;
                case -131:
                    s = "Erro de sintaxe em '%1'.";
                    break;
                case -130:
                    s = "Declaração inválida.";
                    break;
                case -128:
                    s = "Não é possível excluir um usuário que possui tabelas de sistema.";
                    break;
                case -127:
                    s = "Coluna com indice não pode ser alterada.";
                    break;
                case -126:
                    s = "Tabela não pode ter duas chaves primárias.";
                    break;
                case -125:
                    s = "Confito na clausula ALTER.";
                    break;
                case -124:
                    s = "Excluir todas as colunas da tabela %1 não é permitido.";
                    break;
                case -123:
                    s = "Usuário '%1' não esta no grupo.";
                    break;
                case -122:
                    s = "Operação causou um ciclo de grupo.";
                    break;
                case -121:
                    s = "Não tem permissão para %1.";
                    break;
                case -120:
                    s = "Usuário '%1' já tem permissão.";
                    break;
                case -119:
                    s = "Coluna da chave primária '%1' já definida.";
                    break;
                case -118:
                    s = "Tabela '%1' não tem uma chave primária.";
                    break;
                case -116:
                    s = "Tabela é obrigada estar vazia.";
                    break;
                case -114:
                    s = "Número de colunas é diferente do selecionado.";
                    break;
                case -113:
                    s = "Coluna %1 na chave estrangeira é diferente da definição da chave primária.";
                    break;
                case -112:
                    s = "A tabela já possue uma chave primaria.";
                    break;
                case -111:
                    s = "Indice '%1' não é unico.";
                    break;
                case -110:
                    s = "Item '%1' já existe.";
                    break;
                case -109:
                    s = "Ainda existem conexões ativas ao banco de dados.";
                    break;
                case -108:
                    s = "Conexão não contrada.";
                    break;
                case -107:
                    s = "Erro gravando arquivo LOG.";
                    break;
                case -106:
                    s = "Não foi possivel abrir arquivo LOG %1.";
                    break;
                case -105:
                    s = "Banco não pode ser inicializado -- %1.";
                    break;
                case -104:
                    s = "Senha ou usuário inválido no módulo de pré-processado.";
                    break;
                case -103:
                    s = "Senha ou usuário inválido.";
                    break;
                case -102:
                    s = "Muitas conexões para o banco de dados.";
                    break;
                case -101:
                    s = "Não conectado em banco de dados SQL.";
                    break;
                case -100:
                    s = "Motor do banco de dados não esta sendo executado.";
                    break;
                case -99:
                    s = "Conexões para o banco foram desabilitadas.";
                    break;
                case -98:
                    s = "Autenticação violada.";
                    break;
                case -97:
                    s = "Tamanho de páginas do banco é muito grande.";
                    break;
                case -96:
                    s = "Motor do banco de dados já esta sendo executado.";
                    break;
                case -95:
                    s = "Parâmetro inválido.";
                    break;
                case -89:
                    s = "Motor do banco de dados não pode ser executado em modo de multiusuário.";
                    break;
                case -88:
                    s = "Protocolo de comunicação de cliente/servidor não conhecida.";
                    break;
                case -87:
                    s = "É necessário no nome do banco de dados para se inicializado!.";
                    break;
                case -86:
                    s = "Sem memória para iniciar.";
                    break;
                // This case and -98 below correspond to the COMMERROR and AUTHERROR constants.
                case -85:
                    s = "Erro de comunicação com o banco de dados.";
                    break;
                case -84:
                    s = "Arquivo do banco de dados especificado é inválido.";
                    break;
                case -83:
                    s = "Arquivo do banco de dados não foi encontrado no lugar especificado.";
                    break;
                case -82:
                    s = "Não é possível inicializar o arquivo do banco de dados especificado. Favor entrar em contato com o departamento de suporte.";
                    break;
                case -81:
                    s = "A linha de comando de inicialização do banco de dados é inválida.";
                    break;
                case -80:
                    s = "Não é possivel inicializar o motor do banco de dados.";
                    break;
                case -79:
                    s = "Inválido local do banco de dados selecionado.";
                    break;
                case -78:
                    s = "Memoria dinâmica esta super carregada!.";
                    break;
                case -77:
                    s = "Nome do banco de dados não é unico.";
                    break;
                case -76:
                    s = "Pedido negado -- o banco de dados não esta ativo.";
                    break;
                case -75:
                    s = "Pedido para iniciar/parar banco de dados foi negado.";
                    break;
                case -74:
                    s = "O banco de dados selecionado é inativo.";
                    break;
                default:
                    // Any number without its own case falls back to the provider's original
                    // message.
                    s = ex.Message;
                    break;
            }
            return s;
        }
        #endregion

        #region Classes e métodos e propriedades de acesso a Tabela de INICIAL GE

        /// <summary>
        /// Verifica se a coluna USUARIO existe na tabela GEINICIAL
        /// </summary>
        private Boolean verificaColunaUsuarioPresenteInicial()
        {
            // Checks whether the column exists by running a SELECT that names it; the rows
            // themselves are never read.
            String sql = "SELECT USUARIO";
            sql += " FROM BETHADBA.GEINICIAL";

            Boolean lb_retorno = false;

            try
            {
                // Called through executaSQL only to see whether it throws; the row count it
                // returns is irrelevant here. A closed connection is first handled by executaSQL's
                // own reconnection.
                executaSQL(sql);
                lb_retorno = true;
            }
            catch
            {
                // Any exception ends up here, including a missing table or a lost connection that
                // could not be recovered, and is read as the column being absent.
                lb_retorno = false;
            }

            return lb_retorno;
        }

        /// <summary>
        /// Responsavel por armazenar as configurações na tabela inicial
        /// </summary>
        /// <param name="aDadosGeInicial">Dados a serem armasenados na tabela inicial</param>
        public void setInicial(DadosGeInicial aDadosGeInicial)
        {
            String lsSQL;
            // The column check runs a query on every call, so each save costs an extra round trip.
            Boolean lbUsuarioPresente = verificaColunaUsuarioPresenteInicial();

            if (aDadosGeInicial.ibValorHexa)
            {
                // Changes the caller's object: a\b becomes a\x5Cb. Saving the same object again
                // with the flag still set escapes once more, giving a\x5Cx5Cb.
                aDadosGeInicial.isValor = aDadosGeInicial.isValor.Replace("\\", "\\x5C");
            }

            // The INSERT names USUARIO only when that column exists, so the same code works on
            // tables with or without it.
            if (lbUsuarioPresente)
            {
                lsSQL = "INSERT INTO BETHADBA.GEINICIAL ( CHAVE, SECAO, VALOR, USUARIO )";
                lsSQL += " VALUES ( '" + escapaTexto(aDadosGeInicial.isChave) + "', '" +
                                         escapaTexto(aDadosGeInicial.isSecao) + "', '" +
                                         escapaTexto(aDadosGeInicial.isValor) + "', '" +
                                         escapaTexto(aDadosGeInicial.isUsuario) + "' )";
            }
            else
            {
                lsSQL = "INSERT INTO BETHADBA.GEINICIAL ( CHAVE, SECAO, VALOR )";
                lsSQL += " VALUES ( '" + escapaTexto(aDadosGeInicial.isChave) + "', '" +
                                         escapaTexto(aDadosGeInicial.isSecao) + "', '" +
                                         escapaTexto(aDadosGeInicial.isValor) + "' )";
            }

            // Tries the insert first and falls back to an update on any exception; if the update
            // also throws, that exception reaches the caller. An insert that reports 0 rows does
            // not trigger the update.
            try
            {
                //Tenta inserir
                executaSQL(lsSQL);
            }
            catch
            {
                //Já existindo, tenta atualizar o valor
                lsSQL = "UPDATE BETHADBA.GEINICIAL SET VALOR = '" + escapaTexto(aDadosGeInicial.isValor) + "'";
                lsSQL += " WHERE CHAVE = '" + escapaTexto(aDadosGeInicial.isChave) + "'" +
                              " AND SECAO = '" + escapaTexto(aDadosGeInicial.isSecao) + "'";

                // The user filter is added only where the column exists; without it, the update
                // applies to every row with that key and section.
                if (lbUsuarioPresente)
                    lsSQL += " AND USUARIO = '" + escapaTexto(aDadosGeInicial.isUsuario) + "'";

                // Each of the two statements uses executaSQL's own reconnect-and-retry path.
                executaSQL(lsSQL);
            }
        }

        /// <summary>
        /// Obtem as configuraçõe
        /// </summary>
        public String getInicial(DadosGeInicial aDadosGeInicial)
        {
            String lsSQL;
            // Returned when no row matches, so a missing setting and a stored empty value look the
            // same to the caller.
            String lsValor = "";

            lsSQL = "SELECT VALOR FROM BETHADBA.GEINICIAL";
            lsSQL += " WHERE CHAVE = '" + escapaTexto(aDadosGeInicial.isChave) + "'";
            lsSQL += "   AND SECAO = '" + escapaTexto(aDadosGeInicial.isSecao) + "'";

            // The same probe as in setInicial decides whether the user takes part in the lookup.
            Boolean lbUsuarioPresente = verificaColunaUsuarioPresenteInicial();

            if (lbUsuarioPresente)
                lsSQL += " AND USUARIO = '" + escapaTexto(aDadosGeInicial.isUsuario) + "'";

            using (DataTable ldtInicial = getDadosSelect(lsSQL, "GEINICIAL"))
            {
                // Only the first matching row is read; without the USUARIO column, several users'
                // rows for one key and section can match.
                if (ldtInicial.Rows.Count > 0)
                {
                    // A NULL VALOR comes back as an empty string, and values saved with
                    // ibValorHexa are returned still escaped.
                    lsValor = ldtInicial.Rows[0]["VALOR"].ToString();
                }
            }

            return lsValor;
        }
        #endregion

        #region Interação direta com mudança em banco de dados

        /// <summary>
        /// Classe dados para tabela inicial
        /// </summary>
        public class DadosGeInicial
        {
            /// <summary>
            /// Fields are copied into quoted SQL literals by setInicial and getInicial, through
            /// escapaTexto.
            /// </summary>
            public String isUsuario { get; set; }
            public String isChave { get; set; }
            public String isSecao { get; set; }
            public String isValor { get; set; }
            public Boolean ibValorHexa { get; set; }

            /// <summary>
            /// Inicializa em branco os campos
            /// </summary>
            public DadosGeInicial() 
            {
                // With these defaults, an unset field becomes '' in the generated SQL rather than
                // null.
                this.isUsuario = "";
                this.isChave = "";
                this.isSecao = "";
                this.isValor = "";
                this.ibValorHexa = false;
            }
        }
        #endregion

        #region Tudo relacionado ao tamanho da base de dados e log
        public Int64 getTamanhoBanco()
        {
            Int64 ll_retorno = 0;
            // Both properties come back in one row; the product of the two is taken as the size.
            using (DataTable ldtConsulta = getDadosSelect("SELECT DSDBA.C_DB_PROPERTY('filesize') AS FILESIZE, DSDBA.C_DB_PROPERTY('pagesize') AS PAGESIZE FROM DSDBA.DUMMY", "tamanho_banco"))
            {
                // No row gives 0 rather than an error.
                if (ldtConsulta.Rows.Count > 0)
                {
                    // Example: FILESIZE 2000 and PAGESIZE 4096 give 8192000. A NULL or non-numeric
                    // value throws FormatException to the caller.
                    ll_retorno = Convert.ToInt64(ldtConsulta.Rows[0]["FILESIZE"].ToString()) * Convert.ToInt64(ldtConsulta.Rows[0]["PAGESIZE"].ToString());
                }
            }

            return ll_retorno;
        }

        public Int64 getTamanhoLog()
        {
            Int64 ll_retorno = 0;
            // Same shape as getTamanhoBanco, but the file size comes from the transaction log's
            // extended property.
            using (DataTable ldtConsulta = getDadosSelect("SELECT DSDBA.C_DB_EXTENDED_PROPERTY('filesize', 'translog') AS FILESIZE, DSDBA.C_DB_EXTENDED_PROPERTY('pagesize') AS PAGESIZE FROM DSDBA.DUMMY", "tamanho_log"))
            {
                if (ldtConsulta.Rows.Count > 0)
                {
                    // Example: FILESIZE 500 and PAGESIZE 4096 give 2048000; no row gives 0.
                    ll_retorno = Convert.ToInt64(ldtConsulta.Rows[0]["FILESIZE"].ToString()) * Convert.ToInt64(ldtConsulta.Rows[0]["PAGESIZE"].ToString());
                }
            }

            return ll_retorno;
        }

        public Int64 getTamanhoTotal()
        {
            Int64 ll_retorno = 0;

            // Runs two separate queries; if either one throws, no total is returned.
            ll_retorno = getTamanhoBanco() + getTamanhoLog();
            return ll_retorno;
        }
        #endregion
    }
}
