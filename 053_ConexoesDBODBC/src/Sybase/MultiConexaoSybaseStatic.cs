/*
 * Keeps one process-wide ODBC connection in static state, opened from a DSN, user, password and
 * identifier that are stored so that later reconnects can reuse them. Every query helper sets the
 * SelectCommand of one shared adapter, so calls must not overlap. On failure, each helper asks
 * verificaReconexao, which loops on conectar until it succeeds or the abort flag is raised, and
 * then repeats its own call. Opening also classifies the link from the ODBC registry entry and
 * loads the database number that the connected-user queries filter on. The Obsolete attribute is
 * marked as an error, so any code that references the class fails to compile.
 */
using System;
using System.Data.Odbc;
using System.Data;
using ConexoesDBODBC.Util;

namespace ConexoesDBODBC.Sybase
{
    [Obsolete("the changes to veracode did not contemplate this class, before use it must be completely refactored.", true)]
    public static class MultiConexaoSybaseStatic
    {
            #region Properties

            /// <summary>
            /// State codes passed to alterouEstadoConexao, for connected, disconnected, lost and
            /// recovered, in that order.
            /// </summary>
            public const int ESTADO_CONEXAO_CONECTADO = 1;
            public const int ESTADO_CONEXAO_DESCONECTADO = 2;
            public const int ESTADO_CONEXAO_PERDIDA = 3;
            public const int ESTADO_CONEXAO_RECUPERADA = 4;
            /// <summary>
            /// A public field, so any caller may assign or clear the listener; null means no
            /// notifications are sent.
            /// </summary>
            public static Action<int> alterouEstadoConexao;

            public static bool ibConexaoRemota { get; set; }
            public static bool ibDataCenter { get; set; }
            public static bool ibESocial { get; set; }
            /// <summary>
            /// Set true by a successful conectar, which ends the reconnect loop; raising it from a
            /// UI handler during the wait also stops the retries.
            /// </summary>
            public static bool ibAbortarReconexao { get; set; }

            /// <summary>
            /// Número da base no datacenter.
            /// </summary>
            public static long ilBDnumber{get;set;}
            /// <summary>
            /// Shared by every query and update helper; each call overwrites its SelectCommand, so
            /// only one call may use it at a time.
            /// </summary>
            private static OdbcDataAdapter Adapter = new OdbcDataAdapter();
            private static OdbcConnection Conexao { get; set; }
            /// <summary>
            /// These hold the last arguments given to conectar, so the parameterless overload and
            /// the reconnect loop can open the same connection again.
            /// </summary>
            private static string isConexao { get; set; }
            private static string isUsuario { get; set; }
            private static string isSenha { get; set; }
            private static string isIdentificadorConexao { get; set; }

            #endregion

            #region Conecção

            private static void notificaAlteracaoEstadoConexao(int aiEstado)
            {
                if (alterouEstadoConexao != null) alterouEstadoConexao(aiEstado);
            }

            /// <summary>
            /// Reconnects with the values saved by the last call of the four-argument overload.
            /// </summary>
            public static void conectar()
            {
                conectar(isConexao, isUsuario, isSenha, isIdentificadorConexao);
            }

            public static void conectar(string asConexao, string asUsuario, string asSenha, string asIdentificadorConexao)
            {
                try
                {
                    // The values are saved before opening, so a failed attempt still leaves them
                    // in place for the next retry.
                    isConexao = asConexao;
                    isUsuario = asUsuario;
                    isSenha = asSenha;
                    isIdentificadorConexao = asIdentificadorConexao;

                    // The data source name goes in as given; the builder quotes the user, password
                    // and identifier, so a semicolon in one of them stays part of that value.
                    OdbcConnectionStringBuilder construtor = new OdbcConnectionStringBuilder();
                    construtor["UID"] = asUsuario;
                    construtor["PWD"] = asSenha;
                    construtor["con"] = asIdentificadorConexao;
                    Conexao = new OdbcConnection("Dsn=" + asConexao + ";" + construtor.ConnectionString);
                    Conexao.Open();
                    verificaTipoConexao(asConexao);
                    // A successful open raises the abort flag, which is how reconectar's loop
                    // learns that it can stop.
                    ibAbortarReconexao = true;
                    notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_CONECTADO);

                    // Runs after the connected notification; a failure in this query reaches the
                    // caller although the connection is already open.
                    of_get_dbnumber(asConexao);
                }
                catch (Exception e)
                {
                    throw e;
                }
            }

            /// <summary>
            /// Looks up the sa_db_info row for the DSN alias. When no row matches or the number
            /// does not convert, ilBDnumber keeps its previous value, which is 0 before the first
            /// success.
            /// </summary>
            private static void of_get_dbnumber(string as_conexao)
            {
            using (DataTable dt_resultado = getDadosSelect("select * from sa_db_info() where Alias = ?", "PegandoIdDB", as_conexao))
                {
                    if (dt_resultado.Rows.Count >= 1)
                    {
                        try
                        {
                            ilBDnumber = Convert.ToInt64(dt_resultado.Rows[0]["number"].ToString());
                        }
                        catch
                        {
                            // faz nada ok.
                        }
                    }
                }
            }

            /// <summary>
            /// Needs a prior conectar; before that Conexao is null and Close throws.
            /// </summary>
            public static void desconectar()
            {
                Conexao.Close();
                notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_DESCONECTADO);
            }

            /// <summary>
            /// Calls conectar with the saved values until ibAbortarReconexao becomes true. Each
            /// failure is followed by up to 30 one-second waits that pump Windows Forms messages,
            /// and the result is false when the flag was raised by other code rather than by a
            /// successful connect.
            /// </summary>
            private static bool reconectar()
            {
                int ai_espera = 0;
                bool lb_reconectou = false;

                ibAbortarReconexao = false;

                while (ibAbortarReconexao == false)
                {
                    try
                    {
                        conectar();
                        lb_reconectou = true;
                        notificaAlteracaoEstadoConexao(ESTADO_CONEXAO_RECUPERADA);
                    }
                    catch (System.Exception)
                    {
                        lb_reconectou = false;

                        while ((ibAbortarReconexao == false) && (ai_espera < 30))
                        {
                            ai_espera = ai_espera + 1;
                            // aguarda 1 segundo antes de tentar restabelecer a conexão
                            System.Threading.Thread.Sleep(1000);
                            System.Windows.Forms.Application.DoEvents();
                        }

                        // Resetting the counter gives each new attempt the full 30-second wait.
                        ai_espera = 0;
                    }
                }

                return lb_reconectou;
            }

            /// <summary>
            /// Only a Broken or Closed connection leads to the lost notification and the reconnect
            /// loop; any other state returns false, so the calling helper rethrows its exception.
            /// </summary>
            public static bool verificaReconexao()
            {
                bool lb_reconectou = false;

                if (Conexao.State == ConnectionState.Broken || Conexao.State == ConnectionState.Closed)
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
            /// Because ilBDnumber is not nullable, a data-center check made before the number is
            /// loaded filters on DBNUMBER='0'; a loaded 12 gives AND DBNUMBER='12'.
            /// </summary>
            public static bool verificaUsuarioConectado(string asUsuario)
            {
                bool retorno_consulta = false;
                string filtroDBNumber = "";

                if (ibDataCenter == true)
                {
                    filtroDBNumber = "AND DBNUMBER='" + Convert.ToString(ilBDnumber) + "'";
                }

                try
                {
                using (DataTable dtsTabela = getDadosSelect("SELECT DISTINCT 1 " +
                                                                             "FROM SA_CONN_INFO() " +
                                                                             "WHERE USERID = ? " + filtroDBNumber, "usuarioConectado", asUsuario))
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
            #region Nivel

            /// <summary>
            /// COUNT(*) yields a single row, and its NUMCONN text is parsed, so "4" becomes 4.
            /// </summary>
            public static int QuantidadeConexoesUsuarioConectado(string asUsuario)
            {
                int retorno_consulta = 0;
                string filtroDBNumber = "";

                if (ibDataCenter == true)
                {
                    filtroDBNumber = "AND DBNUMBER='" + Convert.ToString(ilBDnumber) + "'";
                }

                try
                {
                using (DataTable dtsTabela = getDadosSelect("SELECT COUNT(*) AS NUMCONN " +
                                                                         "FROM SA_CONN_INFO() where USERID = ? " + filtroDBNumber, "numeroUsuarioConectado", asUsuario))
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
            #endregion
            /// <summary>
            /// Unlike the instance version, there is no switch to skip the lookup, and the whole
            /// asConexao is used as the key name. It searches under the local machine key first and
            /// then under the current user key; only a tipoConexao value of "2" marks the link
            /// remote.
            /// </summary>
            private static void verificaTipoConexao(string asConexao)
            {
                ibConexaoRemota = false;

                try
                {
                bool lb_ok = true;
                if (ibESocial)
                {
                    if (ibDataCenter)
                    {
                        lb_ok = false;
                        ibConexaoRemota = false;
                    }
                    else
                    {
                        lb_ok = true;
                    }

                }
                if (lb_ok)
                {
                    Microsoft.Win32.RegistryKey readKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\ODBC\\ODBC.INI\\" + asConexao);
                    if (readKey == null)
                        readKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE\\ODBC\\ODBC.INI\\" + asConexao);
                    if (readKey != null)
                    foreach (String keyName in readKey.GetValueNames())
                    {
                        if (keyName == "tipoConexao" && readKey.GetValue(keyName).ToString() == "2")
                        {
                            ibConexaoRemota = true;
                        }
                    }
                }

                }
                catch (Exception err)
                {
                    throw err;
                }
            }

            #endregion

            #region Interacao

            /// <summary>
            /// Runs SQL without parameters and returns the table named asnome from a new DataSet.
            /// </summary>
            public static DataTable getDadosSelect(string asSql, string asnome)
            {

                DataSet dataset = new DataSet();

                try
                {

                    Adapter.SelectCommand = new OdbcCommand(asSql, Conexao);
                    Adapter.Fill(dataset, asnome);
                }
                catch (Exception ex)
                {

                    if (verificaReconexao())
                        return getDadosSelect(asSql, asnome);
                    else
                        throw ex;
                }

                return dataset.Tables[asnome];
            }

            private static DataTable getDadosSelect(string asSql, string asnome, string asValor)
            {
                DataSet dataset = new DataSet();

                try
                {
                    Adapter.SelectCommand = new OdbcCommand(asSql, Conexao);
                    Adapter.SelectCommand.Parameters.Add(new OdbcParameter("@valor", (object)asValor ?? DBNull.Value));
                    Adapter.Fill(dataset, asnome);
                }
                catch (Exception ex)
                {
                    if (verificaReconexao())
                        return getDadosSelect(asSql, asnome, asValor);
                    else
                        throw ex;
                }

                return dataset.Tables[asnome];
            }

            /// <summary>
            /// Same flow as getDadosSelect, but returns the whole DataSet.
            /// </summary>
            public static DataSet getDataSetSelect(string asSql, string asnome)
            {
                DataSet dataset = new DataSet();
                try
                {
                    Adapter.SelectCommand = new OdbcCommand(asSql, Conexao);
                    Adapter.Fill(dataset, asnome);
                }
                catch (Exception ex)
                {

                    if (verificaReconexao())
                        return getDataSetSelect(asSql, asnome);
                    else
                        throw ex;
                }

                return dataset;
            }

            /// <summary>
            /// The builder derives update, insert and delete statements from asSql, which must
            /// return the table's key columns; the command and the builder are disposed once Update
            /// returns. After a successful reconnect the whole update is run again.
            /// </summary>
            public static void updateDataSet(DataSet adsDados, string asNome, string asSql)
            {
                try
                {
                OdbcCommand comando;
                using (comando = new OdbcCommand(asSql, Conexao))
                    {
                        Adapter.SelectCommand = comando;
                    OdbcCommandBuilder comandobuilder;
                    using (comandobuilder = new OdbcCommandBuilder(Adapter))
                        {
                            Adapter.UpdateCommand = comandobuilder.GetUpdateCommand();
                            Adapter.Update(adsDados, asNome);
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (verificaReconexao())
                    {
                        updateDataSet(adsDados, asNome, asSql);
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }

            /// <summary>
            /// Returns true only when ExecuteNonQuery reports at least one affected row; statements
            /// that report 0 or -1, as DDL usually does, return false even when they succeed.
            /// </summary>
            public static bool executaSQL(string as_sql)
            {
                int retorno_sql = 0;

                try
                {
                using (OdbcCommand command = new OdbcCommand())
                    {
                        command.Connection = Conexao;
                        command.CommandText = as_sql;
                        retorno_sql = command.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    if (verificaReconexao())
                    {
                        return executaSQL(as_sql);
                    }
                    else
                    {
                        throw ex;
                    }
                }

                return retorno_sql > 0;
            }

            #endregion
        }

    }
