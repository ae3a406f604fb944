/*
 * Builds the application version string from the GEPROP table: the trimmed VSIS_CONTABIL value,
 * followed by a dash and the ASIS_CONTABIL value when that value is positive. By default the query
 * runs through the injected executor. Code in the same assembly can replace VersaoLoader to supply
 * a table without a database.
 */
using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using RENRATOR.InvoiceEvents.Application.Ports;

namespace RENRATOR.InvoiceEvents.Infrastructure.Persistence
{
    public class SybaseVerAplicReader
    {
        private readonly ISybaseExecutor _executor;
        /// <summary>
        /// The constructor points this at ConsultarVersao.
        /// </summary>
        internal Func<DataTable> VersaoLoader;

        public static readonly string SelectVersaoContabil = "SELECT VSIS_CONTABIL, ASIS_CONTABIL FROM BETHADBA.GEPROP";

        public SybaseVerAplicReader(ISybaseExecutor executor)
        {
            _executor = executor ?? throw new ArgumentNullException(nameof(executor));
            VersaoLoader = ConsultarVersao;
        }

        public SybaseVerAplicReader(MultiConexaoSybase conexao)
            : this(new MultiConexaoSybaseExecutor(conexao))
        {
        }

        /// <summary>
        /// Only the first row is read, and the method returns null when there are no rows or the
        /// version is blank. For example, VSIS_CONTABIL " 3.5 " with ASIS_CONTABIL 2 gives "3.5-2",
        /// while 0 or NULL gives "3.5".
        /// </summary>
        public string ReadVerAplic()
        {
            // The table is disposed after reading, including one supplied through VersaoLoader.
            using (var dt = VersaoLoader())
            {
                if (dt.Rows.Count == 0)
                    return null;

                string versao = Convert.ToString(dt.Rows[0]["VSIS_CONTABIL"]);
                if (string.IsNullOrWhiteSpace(versao))
                    return null;
                versao = versao.Trim();

                var assist = 0;
                object raw = dt.Rows[0]["ASIS_CONTABIL"];
                if (raw != null && raw != DBNull.Value)
                {
                    assist = Convert.ToInt32(raw,
                        System.Globalization.CultureInfo.InvariantCulture);
                }

                return assist > 0
                    ? versao + "-" + assist.ToString(System.Globalization.CultureInfo.InvariantCulture)
                    : versao;
            }
        }

        private DataTable ConsultarVersao()
        {
            var command = new SybaseCommand
            {
                CommandModel = SelectVersaoContabil,
                TableName = "GEPROP"
            };
            return _executor.GetDataTable(command);
        }
    }
}
