using System.Collections.Generic;
using System.Data;

namespace 꼻
{
    /// <summary>
    /// Written from its caller (ImportacaoContabil.ImportadorTabelaXml): the ordering of an
    /// imported table, from the table's primary key (which the caller has just set on the data
    /// set): one item per key column, in key order (꽀()); 꽫() tells whether there is none.
    /// </summary>
    public class OrdenacaoTabelaImportada
    {
        private readonly List<global::꽫.ColunaOrdenacao> itens = new List<global::꽫.ColunaOrdenacao>();

        public OrdenacaoTabelaImportada(DataSet dados, string nomeTabela)
        {
            DataTable tabela = dados.Tables[nomeTabela];
            if (tabela != null)
            {
                foreach (DataColumn coluna in tabela.PrimaryKey)
                {
                    this.itens.Add(new global::꽫.ColunaOrdenacao(coluna.ColumnName));
                }
            }
        }

        public IEnumerable<global::꽫.ColunaOrdenacao> 꽀()
        {
            return this.itens;
        }

        public bool 꽫()
        {
            return this.itens.Count == 0;
        }
    }
}
