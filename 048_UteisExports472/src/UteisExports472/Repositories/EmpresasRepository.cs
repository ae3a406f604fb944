/*
 * Reads the database catalog to decide which tables hold company data, and stores that list in
 * GETABELAS_EXCLUSAO_EMPRESA. GetTabelasExclusao puts GEEMPRE first, followed by the tables that
 * the GetTabelasPrimarias and GetTabelasEstrangeiras extensions pick from the table list and the
 * foreign-key relations. The two catalog readers are lazy iterators that connect when enumeration
 * starts and disconnect only after the last row. GetTabelasExclusao therefore materializes each
 * one with ToArray before starting the next on the shared connection.
 */
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Collections.Generic;
using System.Linq;
using UteisExports472.Extensions;
using UteisExports472.Structures;

namespace UteisExports472.Repositories
{
    public class EmpresasRepository
    {
        private readonly MultiConexaoSybase _connection;

        public EmpresasRepository(MultiConexaoSybase connection)
        {
            _connection = connection;
        }

        public List<Tabela> GetTabelasExclusao()
        {
            var tabelas = GetTabelas().ToArray();
            var relacoes = GetRelacoes().ToArray();
            var tabelasPrimarias = tabelas.GetTabelasPrimarias(relacoes).ToArray();
            var tabelasSecundarias = tabelas.GetTabelasEstrangeiras(relacoes, tabelasPrimarias).ToArray();

            // GEEMPRE converts implicitly to Tabela and stays first, followed by the primary group
            // and then the secondary group, in that order.
            var lista = new List<Tabela> { "GEEMPRE" };
            lista.AddRange(tabelasPrimarias);
            lista.AddRange(tabelasSecundarias);

            return lista;
        }

        private IEnumerable<Tabela> GetTabelas()
        {
            // Selects the upper-cased names of one owner's base tables that have a CODI_EMP or
            // CODI_EMP_DIFERENCA column, skipping names that begin with U or PBC.
            var command = new ODBCManager
            {
                TableName = "SYSTABLE",
                CommandModel = @"SELECT UPPER(SYSTABLE.TABLE_NAME) AS TABLE_NAME
                                FROM DSDBA.SYSTABLE AS SYSTABLE,
                                DSDBA.SYSUSERPERM AS SYSUSERPERM
                                WHERE ( SYSUSERPERM.USER_NAME = SYSTABLE.CREATOR )
                                AND ( SYSUSERPERM.USER_NAME = 'BETHADBA' )
                                AND ( LEFT(SYSTABLE.TABLE_NAME, 1) <> 'U' )
                                AND ( SYSTABLE.TABLE_TYPE = 'BASE' )
                                AND ( LEFT(SYSTABLE.TABLE_NAME, 3) <> 'PBC' )
                                AND COALESCE((SELECT DISTINCT 'S' FROM DSDBA.SYSCOLUNAS AS COL 
                                WHERE COL.TNAME = SYSTABLE.TABLE_NAME 
                                AND (COL.CNAME = 'CODI_EMP' OR COL.CNAME = 'CODI_EMP_DIFERENCA')),'N') = 'S'"
            };
            _connection.Conectar();

            var table = _connection.GetDataTable(command, false);
            foreach (System.Data.DataRow item in table.Rows)
            {
                var name = item["TABLE_NAME"].ToString();

                yield return name;
            }

            // Reached only after the caller has enumerated every row, which the ToArray call in
            // GetTabelasExclusao guarantees.
            _connection.Desconectar();
        }

        private IEnumerable<Relacao> GetRelacoes()
        {
            // Yields one pair per foreign key owned by the same schema user: the referenced table
            // and the table holding the key, ordered by the referenced table name (column 2).
            var command = new ODBCManager
            {
                TableName = "SYSFOREIGNKEYS",
                CommandModel = @"SELECT UPPER(SYSFOREIGNKEYS.FOREIGN_TNAME) AS FOREIGN_TNAME,
                                UPPER(SYSFOREIGNKEYS.PRIMARY_TNAME) AS PRIMARY_TNAME
                                FROM DSDBA.SYSFOREIGNKEYS AS SYSFOREIGNKEYS
                                WHERE SYSFOREIGNKEYS.FOREIGN_CREATOR = 'BETHADBA'
                                ORDER BY 2"
            };

            _connection.Conectar();
            var table = _connection.GetDataTable(command, false);

            foreach (System.Data.DataRow item in table.Rows)
            {
                var primary = item["PRIMARY_TNAME"].ToString();
                var foreignKey = item["FOREIGN_TNAME"].ToString();

                // The tuple converts implicitly to Relacao by position: the first element becomes
                // Primaria and the second Estrangeira.
                yield return ((string)primary, (string)foreignKey);
            }

            _connection.Desconectar();
        }

        /// <summary>
        /// The AppendTabelas extension builds the INSERT values from the list, and the whole
        /// statement runs as a single command.
        /// </summary>
        public void AddTabelasExclusao(List<Tabela> tabelas)
        {
            var command = new ODBCManager
            {
                TableName = "GETABELAS_EXCLUSAO_EMPRESA",
                CommandModel = "INSERT INTO BETHADBA.GETABELAS_EXCLUSAO_EMPRESA (TABELA, ORDEM) VALUES".AppendTabelas(tabelas)
            };

            _connection.Conectar();
            _connection.ExecuteCommand(command, false);
            _connection.Desconectar();
        }

        /// <summary>
        /// The DELETE has no WHERE clause, so every stored row is removed before the list is
        /// rebuilt.
        /// </summary>
        public void RemoveTabelasExclusao()
        {
            var command = new ODBCManager
            {
                TableName = "GETABELAS_EXCLUSAO_EMPRESA",
                CommandModel = "DELETE FROM BETHADBA.GETABELAS_EXCLUSAO_EMPRESA;",
            };

            _connection.Conectar();
            _connection.ExecuteCommand(command, false);
            _connection.Desconectar();
        }
    }
}
