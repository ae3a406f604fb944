namespace ConsoleIntegracaoAppSegurador.DAO
{
    using System.Collections.Generic;
    using ConexoesDBODBC.Util;
    using ConsoleIntegracaoAppSegurador.Model;

    /// <summary>
    /// Builds the filter a record is looked up by (DAOConsulta.GetFiltro/GetFiltroExpressao): the
    /// model's filter holds the values of the primary key, in the order of its columns, split by
    /// the filter separator; each key column is compared with a parameter of its value, the
    /// comparisons joined by AND. The values go only as parameters: the forms that would return the
    /// SQL without its parameters (the plain and the expression filter) fail plainly. The SQL
    /// fragments are in TextosFiltro, which the project does not have.
    /// </summary>
    public class DAOFiltroPesq
    {
        public List<ModelColumn> Chaves { get; set; }

        public ModelTable Tabela { get; set; }

        public void MontarFiltro(string filtro, out string sql)
        {
            throw SemParametros();
        }

        public void MontarFiltro(string filtro, out string sql, out List<PredicateValue> parametros)
        {
            sql = this.Montar(filtro, out parametros);
        }

        public void MontarFiltroExpressao(string filtro, out string sql)
        {
            throw SemParametros();
        }

        private static System.NotSupportedException SemParametros()
        {
            return new System.NotSupportedException("DAOFiltroPesq: o filtro sem a lista de parâmetros poria os valores no texto do SQL; os valores vão só como parâmetros.");
        }

        private string Montar(string filtro, out List<PredicateValue> parametros)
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

                sql.Append(chave.GetNome()).Append(TextosFiltro.IgualParametro());
                parametros.Add(new PredicateValue(chave.GetNome(), valores[indice]));
            }

            return sql.ToString();
        }
    }
}
