using System;
using System.Data;

namespace 꽫
{
    /// <summary>
    /// Written from its callers (꼻/TorreTro.cs, MultiBasesMaintenance): the server configuration
    /// row (PARAM_COD = 1) with its enabled flag and the company id. Its select and column names
    /// are not known, so they are not in the project and reading them fails.
    /// </summary>
    public class SP_CONSULTA_CONFIG_SERVIDOR_SELECT
    {
        public int? PARAM_COD { get; set; }

        public bool? _HABILITADO { get; set; }

        public Guid? _ID { get; set; }

        public string GenerateSqlQuery(bool nomesEntreAspas)
        {
            throw new System.NotSupportedException("꽫.SP_CONSULTA_CONFIG_SERVIDOR_SELECT: a consulta (SQL) da configuração do servidor não faz parte do projeto.");
        }

        public void FillFromDataRow(DataRow linha)
        {
            object habilitado = linha[Texto(2)];
            object id = linha[Texto(3)];
            this._HABILITADO = habilitado == DBNull.Value ? (bool?)null : Convert.ToBoolean(habilitado);
            this._ID = id == DBNull.Value ? (Guid?)null : new Guid(id.ToString());
        }

        /// <summary>
        /// This class's SQL and texts: values the project does not have (not one of the product's
        /// hidden tables), so reading an entry fails plainly.
        /// </summary>
        private static string Texto(int index)
        {
            throw new System.NotSupportedException("꽫.SP_CONSULTA_CONFIG_SERVIDOR_SELECT: o valor " + index + " (SQL, endereço ou texto) não faz parte do projeto.");
        }
    }
}
