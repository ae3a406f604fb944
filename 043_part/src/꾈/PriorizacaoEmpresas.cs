using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꾈
{
    /// <summary>
    /// Whether companies wait for their priority to be set (the BR client queue reads it before
    /// working).
    /// </summary>
    public class PriorizacaoEmpresas
    {
        private readonly MultiConexaoSybase conexao;

        public PriorizacaoEmpresas(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool 꽫()
        {
            ODBCManager consulta = new ODBCManager { CommandModel = Texto(0) };
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꾈.PriorizacaoEmpresas: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
