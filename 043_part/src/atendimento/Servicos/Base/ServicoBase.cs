using System.Data;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Servicos.Base
{
    /// <summary>
    /// Base of the services that turn the result of a search command into the JSON they upload
    /// (ServicoCargaBrClient): the command runs on the service's connection (Dados), which the
    /// service also queries directly (DataSet), and Processar gives the JSON.
    /// </summary>
    public abstract class ServicoBase
    {
        public MultiConexaoSybase Conexao { get; set; }

        public abstract GeneralReturns Processar(string comando, out string retorno, bool futura = false);

        protected DataTable Dados(string comando)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = comando, TableName = "DADOS" };
            return this.Conexao.GetDataTable(consulta, false);
        }

        protected MultiConexaoSybase DataSet()
        {
            return this.Conexao;
        }
    }
}
