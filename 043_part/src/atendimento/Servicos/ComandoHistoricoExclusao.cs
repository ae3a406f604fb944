using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json;

namespace atendimento.Servicos
{
    /// <summary>
    /// The data side of the deletion-history sending: it holds the pending rows read once and the
    /// row being sent, and its JSON is that row alone (column name to value).
    /// </summary>
    public class ComandoHistoricoExclusao : ComandoServico
    {
        private DataTable tabela;
        private DataRow linha;

        public void DefinirTabela(DataTable tabela)
        {
            this.tabela = tabela;
        }

        public void DefinirLinha(DataRow linha)
        {
            this.linha = linha;
        }

        public override bool GetJson(string consulta, out string json, bool indentado)
        {
            if (this.linha == null)
            {
                return base.GetJson(consulta, out json, indentado);
            }
            Dictionary<string, object> valores = new Dictionary<string, object>();
            foreach (DataColumn coluna in this.tabela.Columns)
            {
                valores[coluna.ColumnName] = this.linha[coluna] == System.DBNull.Value ? null : this.linha[coluna];
            }
            json = JsonConvert.SerializeObject(valores, indentado ? Formatting.Indented : Formatting.None);
            return true;
        }
    }
}
