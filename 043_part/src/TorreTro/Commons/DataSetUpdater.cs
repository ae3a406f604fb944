using System.Data;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Util;

namespace TorreTro.Commons
{
    /// <summary>Writes the changes of a data set's tables back through the command they were read with.</summary>
    public class DataSetUpdater
    {
        private readonly ConexaoDBODBC conexao;

        public DataSetUpdater(ConexaoDBODBC conexao)
        {
            this.conexao = conexao;
        }

        public void UpdateDataSet(DataSet dataSet, ODBCManager manager, bool withTransaction)
        {
            foreach (DataTable table in dataSet.Tables)
            {
                this.conexao.UpdateDataSet(dataSet, manager, table.TableName, withTransaction);
            }
        }
    }
}
