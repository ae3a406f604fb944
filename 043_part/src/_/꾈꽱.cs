using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꾈
{
    /// <summary>
    /// Whether companies wait for their priority to be set (the BR client queue reads it before
    /// working).
    /// </summary>
    public class 꾈꽱
    {
        private readonly MultiConexaoSybase conexao;

        public 꾈꽱(MultiConexaoSybase conexao)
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

        private static readonly string[] hc = new string[1];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꾈꽱).Assembly.GetManifestResourceStream("꾈.꾈꽱") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꾈.꾈꽱: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꾈.꾈꽱: a codificação do recurso não é conhecida.");
        }
    }
}
