/*
 * Runs parameterized commands against the local Sybase connection: two deletions, a period lookup
 * and an emptiness check for one company. Each method builds an ODBCManager with a command text
 * and named argument values, then executes it. Any exception is logged through
 * GarveLiaMessages.LogSystemError and not rethrown. Callers then see only a default result: no
 * change, a period of zero, or false.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System;
using System.Data;
using System.Text;

namespace 꽫
{
    /// <summary>
    /// Responsável pelo processamento dos dados das empresas no banco de dados local.
    /// </summary>
    public class GarveLiaCompanyData
    {
        /// <summary>
        /// Conexão do banco local.
        /// </summary>
        private readonly MultiConexaoSybase _multiConexaoSybase;

        /// <summary>
        /// Construtor da classe.
        /// </summary>
        /// <param name="multiConexaoSybase">Conexão do banco local.</param>
        public GarveLiaCompanyData(MultiConexaoSybase multiConexaoSybase)
        {
            // The connection is stored as given, and every call into it sits inside a try, so a
            // null connection surfaces as a logged exception.
            _multiConexaoSybase = multiConexaoSybase;
        }

        /// <summary>
        /// Limpa os registros na base local.
        /// </summary>
        public void DeleteCompanies()
        {
            // Two fragments are joined into a single command text before it is handed to
            // ODBCManager.
            var sqlCommand = new StringBuilder();

            sqlCommand.Append(a.gv.꽍꽥());
            sqlCommand.Append(a.gv.꽍꽸());

            try
            {
                var odbcManager = new ODBCManager();
                odbcManager.CommandModel = sqlCommand.ToString();

                odbcManager.AddArgumentsValue(a.gv.꽫꽩(), 72);
                odbcManager.AddArgumentsValue(a.gv.꽫꾃(), a.gv.꽍꼚());
                odbcManager.AddArgumentsValue(a.gv.꽫꼠(), 1);

                odbcManager.AddArgumentsValue(a.gv.꽫꽍(), 0);
                odbcManager.AddArgumentsValue(a.gv.꽫꼴(), 0);

                odbcManager.AddArgumentsValue(a.gv.꽫꽗(), 0);
                odbcManager.AddArgumentsValue(a.gv.꽫꽎(), 0);

                ((ConexaoDBODBC)_multiConexaoSybase).ExecuteCommand(odbcManager, false);
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so callers cannot tell whether the delete
                // ran.
                GarveLiaMessages.LogSystemError(a.gv.꽍꽹() + ex.Message);
            }
        }

        /// <summary>
        /// Realiza a exclusão física da empresa no banco de dados do GarveLia. 
        /// </summary>
        public void GarveLiaDeleteCompanies()
        {
            string sqlCommand = a.gv.꽍꽜();

            #region executa manipulação de banco de dados

            try
            {
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = sqlCommand.ToString();

                odbcManager.AddArgumentsValue(a.gv.꽫꽍(), 1);

                odbcManager.AddArgumentsValue(a.gv.꽫꽩(), 72);
                odbcManager.AddArgumentsValue(a.gv.꽫꽍(), 0);

                ((ConexaoDBODBC)_multiConexaoSybase).ExecuteCommand(odbcManager, false);
            }
            catch (Exception ex)
            {
                // This uses the same log-and-continue handling as DeleteCompanies, with its own
                // message prefix.
                GarveLiaMessages.LogSystemError(a.gv.꽍꽾() + ex.Message);
            }

            #endregion
        }

        /// <summary>
        /// Método que busca o próximo periodo a ser enviado.
        /// </summary>
        /// <returns>Período a ser enviado, ou zero se não for encontrado.</returns>
        public long GetPeriodo()
        {
            long periodo = 0;

            #region Executa Query de busca de período

            try
            {
                string sqlCommand = a.gv.꽍꾍();

                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = sqlCommand.ToString();
                odbcManager.TableName = a.gv.꽍꼳();

                odbcManager.AddArgumentsValue(a.gv.꽫꽩(), 72);
                odbcManager.AddArgumentsValue(a.gv.꽫꽍(), 0);

                // The using block disposes the DataTable as soon as the value has been read.
                using (DataTable valuesSettings = _multiConexaoSybase.GetDataTable(odbcManager, false))
                {
                    // Only the first row is read. An empty result makes Rows[0] throw, which lands
                    // in the catch and leaves periodo at zero; a value Int64.Parse rejects does
                    // the same.
                    periodo = Int64.Parse(valuesSettings.Rows[0][a.gv.꾉꽴()].ToString());
                }
            }
            catch (Exception ex)
            {
                GarveLiaMessages.LogSystemError(a.gv.꽍꼙() + ex.Message);
            }
            #endregion

            return periodo;
        }

        /// <summary>
        /// Método que checa se o registro está vazio.
        /// </summary>
        /// <param name="idEnterprise">Id da Empresa.</param>
        /// <returns>True caso não encontre nenhum registro, false caso encontre algum registro.</returns>
        public bool IsEmptyData(int? idEnterprise)
        {
            // The result starts false, so any failure reports the company as having data.
            bool result = false;
            #region Executa Query de busca de período

            try
            {
                string sqlCommand = a.gv.꽍꽡();

                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = sqlCommand.ToString();
                odbcManager.TableName = a.gv.꽍꽽();

                odbcManager.AddArgumentsValue(a.gv.꽍꽘(), 76);
                odbcManager.AddArgumentsValue(a.gv.꽍꼝(), 77);
                odbcManager.AddArgumentsValue(a.gv.꽍꽶(), 78);
                odbcManager.AddArgumentsValue(a.gv.꽫꽍(), 0);
                odbcManager.AddArgumentsValue(a.gv.꽷(), idEnterprise);

                using (DataTable valuesSettings = _multiConexaoSybase.GetDataTable(odbcManager, false))
                {
                    // The first row's named value is treated as a count. Zero sets true; any other
                    // number, such as 3, leaves false.
                    if (Int64.Parse(valuesSettings.Rows[0][a.gv.꼲꾇()].ToString()) == 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // This logs with the same prefix as GetPeriodo.
                GarveLiaMessages.LogSystemError(a.gv.꽍꼙() + ex.Message);
            }
            #endregion

            return result;
        }
    }
}
