namespace ConsoleIntegracaoAppSegurador.DAO
{
    using System.Collections.Generic;
    using ConexoesDBODBC.Util;
    using ConsoleIntegracaoAppSegurador.Model;

    /// <summary>
    /// Builds the filter a record is looked up by (DAOConsulta.GetFiltro/GetFiltroExpressao): the
    /// model's filter holds the values of the primary key, in the order of its columns, split by
    /// the filter separator; each key column is compared with its value (or, bound, with a
    /// parameter of that value; or, for the expression filter, its expression where it has one),
    /// the comparisons joined by AND. The SQL fragments are hidden in TextosFiltro.
    /// </summary>
    public class DAOFiltroPesq
    {
        public List<ModelColumn> Chaves { get; set; }

        public ModelTable Tabela { get; set; }

        public void MontarFiltro(string filtro, out string sql)
        {
            List<PredicateValue> parametros;
            sql = this.Montar(filtro, false, false, out parametros);
        }

        public void MontarFiltro(string filtro, out string sql, out List<PredicateValue> parametros)
        {
            sql = this.Montar(filtro, true, false, out parametros);
        }

        public void MontarFiltroExpressao(string filtro, out string sql)
        {
            List<PredicateValue> parametros;
            sql = this.Montar(filtro, false, true, out parametros);
        }

        private string Montar(string filtro, bool parametrizado, bool expressao, out List<PredicateValue> parametros)
        {
            parametros = new List<PredicateValue>();
            List<ModelColumn> chaves = this.Chaves ?? new List<ModelColumn>();
            string[] valores = (filtro ?? string.Empty).Split(new[] { TextosFiltro.SeparadorFiltro() }, System.StringSplitOptions.None);
            System.Text.StringBuilder sql = new System.Text.StringBuilder();
            for (int indice = 0; indice < chaves.Count && indice < valores.Length; indice++)
            {
                ModelColumn chave = chaves[indice];
                if (indice > 0)
                {
                    sql.Append(TextosFiltro.Conjuncao());
                }

                sql.Append(expressao && chave.IsExpressao() ? chave.GetExpressao() : chave.GetNome());
                if (parametrizado)
                {
                    sql.Append(TextosFiltro.IgualParametro());
                    parametros.Add(new PredicateValue(chave.GetNome(), valores[indice]));
                }
                else
                {
                    sql.Append(TextosFiltro.Igual()).Append(valores[indice]);
                }
            }

            return sql.ToString();
        }
    }
}
