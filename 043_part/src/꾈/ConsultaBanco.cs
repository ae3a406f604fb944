/*
 * Runs three queries through the Sybase multi-connection held in Conexao. Each method fills a
 * fresh ODBCManager with a command model and a table name, then passes it to Conexao.GetDataTable.
 * The result is either reduced to a bool or handed back as the table itself.
 */
using ConexoesDBODBC.Util;
using System;
using System.Data;

namespace 꾈
{
    public class ConsultaBanco
    {
        /// <summary>
        /// Set once by the constructor and reused by every query; this class neither opens nor
        /// closes it.
        /// </summary>
        public ConexoesDBODBC.Sybase.MultiConexaoSybase Conexao;

        public ConsultaBanco(ConexoesDBODBC.Sybase.MultiConexaoSybase _MultiConexaoSybase)
        {
            this.Conexao = _MultiConexaoSybase;
        }

        public bool PossuiRegistros()
        {
            bool resultado = false;

            ODBCManager odbc = new ODBCManager();

            odbc.CommandModel = 꾈꾀.꼺꾔;
            odbc.TableName = a.gv.꼴꼘();

            // The table is disposed at the end of this block, so only the row-count test leaves
            // the method.
            using (DataTable tabela = Conexao.GetDataTable(odbc, false))
            {
                resultado = tabela.Rows.Count > 0;
            };

            return resultado;
        }

        public bool ValorDiferenteDeZero()
        {
            bool resultado = true;

            ODBCManager odbc = new ODBCManager();

            odbc.CommandModel = 꾈꾀.꼺꽢;
            odbc.TableName = a.gv.꾈꾐();

            using (DataTable tabela = Conexao.GetDataTable(odbc, false))
            {
                // Indexes the first row directly, so the query is expected to return at least one
                // row; the column converted to Int64 decides the result, e.g. 0 gives false and 7
                // keeps true.
                if (Convert.ToInt64(tabela.Rows[0][a.gv.꼩꽖()]) == 0)
                {
                    resultado = false;
                }
            };

            return resultado;
        }

        public DataTable Consultar(string valor)
        {
            ODBCManager odbc = new ODBCManager();

            odbc.CommandModel = 꾈꽛.꼹꼶;
            odbc.TableName = a.gv.꼩꾔();
            // The same valor is bound to both arguments.
            odbc.AddArgumentsValue(a.gv.꼲꾏(), valor);
            odbc.AddArgumentsValue(a.gv.꽿꽫(), valor);

            // Not disposed here; the caller owns the returned table.
            return Conexao.GetDataTable(odbc, false);
        }
    }
}
