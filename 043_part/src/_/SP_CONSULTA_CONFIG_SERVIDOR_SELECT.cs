using System;
using System.Data;

namespace 꽫
{
    /// <summary>
    /// Written from its callers (TorreTro.2.cs, MultiBasesMaintenance): the server configuration
    /// row (PARAM_COD = 1) with its enabled flag and the company id. Its select and column names
    /// are not known, so they are hidden like the project's other SQL and reading them fails.
    /// </summary>
    public class SP_CONSULTA_CONFIG_SERVIDOR_SELECT
    {
        public int? PARAM_COD { get; set; }

        public bool? _HABILITADO { get; set; }

        public Guid? _ID { get; set; }

        public string GenerateSqlQuery(bool nomesEntreAspas)
        {
            return Texto(0) + (this.PARAM_COD.HasValue ? Texto(1) + this.PARAM_COD.Value : "");
        }

        public void FillFromDataRow(DataRow linha)
        {
            object habilitado = linha[Texto(2)];
            object id = linha[Texto(3)];
            this._HABILITADO = habilitado == DBNull.Value ? (bool?)null : Convert.ToBoolean(habilitado);
            this._ID = id == DBNull.Value ? (Guid?)null : new Guid(id.ToString());
        }

        private static readonly string[] hc = new string[4];

        /// <summary>
        /// This class's SQL and texts, hidden like the project's other strings: the data resource
        /// is not part of the project, so reading an entry fails.
        /// </summary>
        private static string Texto(int index)
        {
            if (hc[index] != null)
                return hc[index];
            if (typeof(SP_CONSULTA_CONFIG_SERVIDOR_SELECT).Assembly.GetManifestResourceStream("꽫.SP_CONSULTA_CONFIG_SERVIDOR_SELECT") == null)
                throw new System.Resources.MissingManifestResourceException("Tabela 꽫.SP_CONSULTA_CONFIG_SERVIDOR_SELECT: o recurso de dados da entrada " + index + " não faz parte do projeto.");
            throw new System.NotSupportedException("Tabela 꽫.SP_CONSULTA_CONFIG_SERVIDOR_SELECT: a codificação do recurso não é conhecida.");
        }
    }
}
