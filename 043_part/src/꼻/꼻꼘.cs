using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (EnvioParcelaDranenex, which names it HELP208): 꽀() tells whether
    /// the Dranenex installment step is due (a select returning a row), 꽫() marks it done (an
    /// update; true when it changed a row). Both commands are not in the project.
    /// </summary>
    public class 꼻꼘
    {
        private readonly MultiConexaoSybase conexao;

        public 꼻꼘(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool 꽀()
        {
            ODBCManager consulta = new ODBCManager { CommandModel = Texto(0), TableName = "DRANENEX_PARCELAS" };
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }

        public bool 꽫()
        {
            ODBCManager comando = new ODBCManager { CommandModel = Texto(1) };
            return this.conexao.ExecuteCommand(comando, false) > 0;
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.꼻꼘: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
