using System.Data;
using System.Xml;
using ConexoesDBODBC.Util;
using TorreTro.Commons;

namespace TorreTro.Execution
{
    /// <summary>
    /// Base of the robotics API's table transfers: the configuration of the routine, the office
    /// database the table is read from and written back to, the query of the table (SystemSqlCreate)
    /// and the data sets of both sides: the system's (the table as the database has it) and the
    /// local one (the rows the answer brought, read from its XML).
    /// </summary>
    public abstract class TransferTableBase
    {
        private readonly SystemSqlCreate systemSqlCreate = new SystemSqlCreate();

        public GeneralConfig GeneralConfig { get; set; }

        public ConexoesDBODBC.Sybase.MultiConexaoSybase Conexao { get; set; }

        protected SystemSqlCreate SystemSqlCreate
        {
            get { return this.systemSqlCreate; }
        }

        protected DataSetUpdater DataSetUpdater
        {
            get { return new DataSetUpdater(this.Conexao); }
        }

        /// <summary>The table as the database has it, read with the query (its command comes back to write it).</summary>
        protected DataSet CreateSystemDataSet(string sql, out ODBCManager manager)
        {
            string tableName = this.GeneralConfig.Instance().Name;
            manager = new ODBCManager { CommandModel = sql, TableName = tableName };
            return this.Conexao.GetDataSet(manager, tableName);
        }

        /// <summary>The rows under the answer's node, as tables named after their elements.</summary>
        protected DataSet CreateLocalDataSet(XmlNode node)
        {
            DataSet dataSet = new DataSet();
            using (XmlNodeReader reader = new XmlNodeReader(node))
            {
                dataSet.ReadXml(reader);
            }
            return dataSet;
        }
    }
}
