using System;
using System.Data;
using System.Data.SQLite;

namespace ConexoesDB
{
    /// <summary>
    /// Holds one shared connection for the whole process; ExecutaSQL and SelectSQL both use
    /// whatever Conecta last opened.
    /// </summary>
    public static class ConexaoSQLite
    {
        static SQLiteCommand SQLCommand;
        public static SQLiteConnection SQLiteConexao { get; set; }
        static string LinhaConexao { get; set; }
        static string Banco { get; set; }
        public static bool Conecta(string as_path_banco)
        {
            bool ll_conecta = false;

            try
            {
                // FailIfMissing=True asks the provider not to create a new database file, so a missing path
                // should fail here and Conecta returns false.
                SQLiteConexao = new SQLiteConnection("Data Source=" + as_path_banco + ";Version=3;New=False;Compress=True;FailIfMissing=True;");
                SQLiteConexao.Open();
                ll_conecta = true;
            }
            catch (SQLiteException)
            {
                ll_conecta = false;
            }

            return ll_conecta;
        }

        public static int ExecutaSQL(string as_comando)
        {
            string sql_text = "";
            int qtd = 0;
            try
            {
                //cria a Query SQL que executara
                sql_text = as_comando;
                SQLCommand = SQLiteConexao.CreateCommand();

                //O objeto SQLCommand executa a SQL sql_text
                SQLCommand.CommandText = sql_text;
                // Returns the rows changed; any error, including no prior Conecta, returns -1.
                qtd = SQLCommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
                qtd = -1;
            }
            return qtd;
        }

        /// <summary>
        /// Returns null when the query fails or yields no result set, so a failure is not read as a
        /// query that found no rows.
        /// </summary>
        public static DataTable SelectSQL(string as_comando)
        {
            SQLiteDataAdapter sqlda;
            DataSet sqlds = new DataSet();
            DataTable tabela_select = new DataTable();
            string sql_text = "";
            try
            {
                sql_text = as_comando;
                sqlda = new SQLiteDataAdapter(sql_text, SQLiteConexao);
                sqlds.Reset();
                sqlda.Fill(sqlds);
                //Recupera a primeira tabela da consulta
                tabela_select = sqlds.Tables[0];
            }
            catch (Exception)
            {
                tabela_select = null;
            }
            return tabela_select;
        }

    }
}
