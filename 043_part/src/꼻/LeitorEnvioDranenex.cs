using System.Collections.Generic;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (EnvioParcelaDranenex): reads from the local database what the
    /// Dranenex installment send needs: the authorization and the path (꽇(), 꽋()), the
    /// installment payload (꽫()) and the processing payload (꽷()), each payload null when its
    /// select returns no row. The selects are not known: they are
    /// not in the project, so reading fails there.
    /// </summary>
    public class LeitorEnvioDranenex
    {
        private readonly MultiConexaoSybase conexao;
        private readonly global::꽀.LogGrupo log;

        public LeitorEnvioDranenex(MultiConexaoSybase conexao, global::꽀.LogGrupo log)
        {
            this.conexao = conexao;
            this.log = log;
        }

        public string 꽇()
        {
            return this.Valor(Texto(0));
        }

        public string 꽋()
        {
            return this.Valor(Texto(1));
        }

        public ParcelaDranenex.꽀 꽫()
        {
            IDictionary<string, object> campos = this.Linha(Texto(2));
            return campos == null ? null : new ParcelaDranenex.꽀 { Campos = campos };
        }

        public ProcessamentoDranenex 꽷()
        {
            IDictionary<string, object> campos = this.Linha(Texto(3));
            return campos == null ? null : new ProcessamentoDranenex { Campos = campos };
        }

        private string Valor(string select)
        {
            IDictionary<string, object> campos = this.Linha(select);
            if (campos == null)
            {
                return null;
            }
            foreach (object valor in campos.Values)
            {
                return valor == null ? null : valor.ToString();
            }
            return null;
        }

        private IDictionary<string, object> Linha(string select)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = select, TableName = "DRANENEX_PARCELAS" };
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                if (tabela.Rows.Count == 0)
                {
                    return null;
                }
                Dictionary<string, object> campos = new Dictionary<string, object>();
                foreach (DataColumn coluna in tabela.Columns)
                {
                    object valor = tabela.Rows[0][coluna];
                    campos[coluna.ColumnName] = valor == System.DBNull.Value ? null : valor;
                }
                return campos;
            }
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꼻.LeitorEnvioDranenex: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
