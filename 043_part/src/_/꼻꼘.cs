using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (EnvioParcelaDranenex, which names it HELP208): 꽀() tells whether
    /// the Dranenex installment step is due (a select returning a row), 꽫() marks it done (an
    /// update; true when it changed a row). Both commands are hidden like the project's other SQL.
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

        private static readonly string[] hc = new string[2];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(꼻꼘).Assembly.GetManifestResourceStream("꼻.꼻꼘") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꼻.꼻꼘: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꼻.꼻꼘: a codificação do recurso não é conhecida.");
        }
    }
}
