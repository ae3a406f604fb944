using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace atendimento.Servicos
{
    /// <summary>
    /// The data side of a service: runs its queries on the service's connection and gives the JSON
    /// of what a query returns (all rows, or one row when the command holds a current row).
    /// </summary>
    public class ComandoServico
    {
        public MultiConexaoSybase Conexao { get; set; }

        public DataTable GetDataTable(string consulta)
        {
            ODBCManager comando = new ODBCManager { CommandModel = consulta, TableName = "TABELA" };
            return this.Conexao.GetDataTable(comando, false);
        }

        /// <summary>False when there is nothing to serialize.</summary>
        public virtual bool GetJson(string consulta, out string json, bool indentado)
        {
            using (DataTable tabela = this.GetDataTable(consulta))
            {
                json = JsonConvert.SerializeObject(tabela, indentado ? Formatting.Indented : Formatting.None);
                return tabela.Rows.Count > 0;
            }
        }
    }
}
