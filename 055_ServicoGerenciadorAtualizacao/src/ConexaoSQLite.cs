/*
 * Holds the one SQLiteConnection the whole service shares and runs all database work through it.
 * Conecta must succeed before any other call: it opens an existing file and updates its schema.
 * ExecutaSQL runs raw command text, ExecuteSQL runs commands built by SqliteBuilderCommand, and
 * SelectSQL returns query results as a DataTable. Each of these three reports errors through
 * Notificacao.Erro and signals them by returning -1 or null instead of throwing.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace ServicoGerenciadorAtualizacao
{
    public static class ConexaoSQLite
    {
        public static SQLiteConnection SQLiteConexao { get; set; }
        private static string LinhaConexao { get; set; }
        private static string Banco { get; set; }

        public static bool Conecta(string pathBanco)
        {
            bool retorno = false;
            try
            {
                // Both this check and FailIfMissing=True refuse to create a new file, so only an
                // existing database opens.
                if (File.Exists(pathBanco))
                {
                    SQLiteConexao = new SQLiteConnection("Data Source=" + pathBanco + ";Version=3;New=False;Compress=True;FailIfMissing=True;");
                    SQLiteConexao.Open();
                    // Runs only after Open, because the schema steps use this same connection
                    // through ExecutaSQL and SelectSQL.
                    AtualizadorSchemaSQLite.Atualizar();
                    retorno = true;
                }
                else
                {
                    // This plain Exception isn't an SQLiteException, so the catch below doesn't
                    // take it and it reaches the caller.
                    throw new Exception("The file database not exist.");
                }
            }
            catch (SQLiteException sEx)
            {
                retorno = false;
                Notificacao.Erro("Erro ExecutaSQL : " + sEx.Message);
            }

            return retorno;
        }

        public static int ExecutaSQL(string comando)
        {
            int linhasAfetadas = 0;
            try
            {
                // When the connection isn't open, nothing runs and 0 is returned, the same as for
                // a command that changed no rows.
                if (SQLiteConexao.State.Equals(ConnectionState.Open))
                {
                    using (SQLiteCommand cmd = SQLiteConexao.CreateCommand())
                    {
                        // A command that Utils.IsSecure rejects against REGEX_SQLINJECT is skipped
                        // without any report and also returns 0.
                        if (Utils.IsSecure(comando, Utils.REGEX_SQLINJECT))
                        {
                            string comandoSql = comando.Clone().ToString();
                            cmd.CommandText = comandoSql;
                            linhasAfetadas = cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ExecutaSQL : " + e.Message);
                // Returning -1 lets callers tell a failure from a command that affected no rows.
                linhasAfetadas = -1;
            }
            return linhasAfetadas;
        }

        public static int ExecuteSQL(SqliteBuilderCommand sQLiteCommand)
        {
            int linhasAfetadas = 0;
            try
            {
                if (sQLiteCommand == null)
                {
                    throw new ArgumentNullException("sQLiteCommand");
                }

                if (SQLiteConexao.State.Equals(ConnectionState.Open))
                {
                    // DELETE and SELECT build no command and return 0.
                    switch (sQLiteCommand.MethodCommand)
                    {
                        case SqliteBuilderCommand.Method.INSERT:
                            linhasAfetadas = sQLiteCommand.GetInsert(SQLiteConexao).ExecuteNonQuery();
                            break;
                        case SqliteBuilderCommand.Method.UPDATE:
                            linhasAfetadas = sQLiteCommand.GetUpdate(SQLiteConexao).ExecuteNonQuery();
                            break;
                        case SqliteBuilderCommand.Method.DELETE:
                            break;

                        case SqliteBuilderCommand.Method.SELECT:
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ExecutaSQL : " + e.Message);
                linhasAfetadas = -1;
            }
            return linhasAfetadas;
        }

        public static DataTable SelectSQL(string comando)
        {
            SQLiteDataReader sqlDataReader;

            try
            {
                // Unlike in ExecutaSQL, a rejected command counts as an error here: it is reported
                // and null is returned.
                if (Utils.IsSecure(comando, Utils.REGEX_SQLINJECT))
                {
                    string sqlCommand = comando.Clone().ToString();
                    using (SQLiteCommand cmd = SQLiteConexao.CreateCommand())
                    {
                        cmd.CommandText = sqlCommand;
                        sqlDataReader = cmd.ExecuteReader();

                        using (DataTable dt = new DataTable())
                        {
                            // Load reads the reader to its end, so all result rows are copied into
                            // the table.
                            dt.Load(sqlDataReader);
                            return dt;
                        }
                    }
                }
                else
                {
                    throw new Exception("SQLInjector detected!");
                }
            }
            catch (Exception e)
            {
                Notificacao.Erro("Erro ao executar comando SQL " + e.Message);
                // Callers that read .Rows on this result throw NullReferenceException.
                return null;
            }
        }
    }
}
