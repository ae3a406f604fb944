/*
 * Persists the lifecycle of invoice events in Sybase tables in the BETHADBA schema. It claims an
 * event for sending, records status changes, return messages and XML payloads, and answers lookups
 * for the company's environment, a stored XML and whether the event's month has IBS/CBS tax
 * entries. Every read goes through an internal loader delegate, and every write goes through
 * CommandExecutor or ClaimExecutor. The constructor binds these to the private Consultar methods
 * and to the injected executor. Queries use positional "?" markers, so each method adds its
 * arguments in exactly the order the markers appear in the SQL.
 */
using RENRATOR.InvoiceEvents.Application.Ports;
using RENRATOR.InvoiceEvents.Domain.Entities;
using RENRATOR.InvoiceEvents.Domain.Enums;
using RENRATOR.InvoiceEvents.Domain.ValueObjects;
using ConexoesDBODBC.Sybase;
using System;
using System.Data;
using System.Globalization;

namespace RENRATOR.InvoiceEvents.Infrastructure.Persistence
{
    public class SybaseEventRepository : IEventRepository
    {
        /// <summary>
        /// Loads one stored XML payload for an event key and a file type. ConsultarXml binds the
        /// five markers in the order written here.
        /// </summary>
        public static readonly string SelectXmlByTipo =
            "SELECT ARQUIVO_XML FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_XML " +
            "WHERE CODI_EMP = ? AND I_ENVIO = ? AND ID_EVENTO = ? AND CODI_NOTA = ? AND TIPO_ARQUIVO = ?";

        public static readonly string SelectCompetencia =
            "SELECT COMPETENCIA FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS " +
            "WHERE CODI_EMP = ? AND I_ENVIO = ? AND ID_EVENTO = ? AND CODI_NOTA = ?";

        /// <summary>
        /// Compare-and-set claim: the row moves to SITUACAO 6 and gets the current date and time
        /// only while it is still in SITUACAO 1. A second claim on the same key therefore matches
        /// no row.
        /// </summary>
        public static readonly string UpdateSituacaoClaimSending =
            "UPDATE BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS " +
            "SET SITUACAO = 6, DATA_ENVIO = CURRENT DATE, HORA_ENVIO = CURRENT TIME " +
            "WHERE CODI_EMP = ? AND I_ENVIO = ? AND ID_EVENTO = ? AND CODI_NOTA = ? AND SITUACAO = 1";

        /// <summary>
        /// Marks the original event that a cancellation points to, via
        /// I_ENVIO_ORIGEM/ID_EVENTO_ORIGEM. Only rows of the same company and invoice in SITUACAO 2
        /// or 3 are touched: 2 becomes 7 and 3 becomes 8. An existing DATA_CANCELAMENTO is kept.
        /// Otherwise it is taken from the cancellation row's DATA_ENVIO. The statement has eleven
        /// markers: one for SET, four for the date subquery, two for the outer WHERE and four for
        /// EXISTS.
        /// </summary>
        public static readonly string UpdateOrigemCancelada =
            "UPDATE BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS ORIGEM " +
            "SET ORIGEM.SITUACAO = CASE WHEN ORIGEM.SITUACAO = 2 THEN 7 ELSE 8 END, " +
            "ORIGEM.I_ENVIO_CANCELAMENTO = ?, " +
            "ORIGEM.DATA_CANCELAMENTO = COALESCE(ORIGEM.DATA_CANCELAMENTO, " +
            "(SELECT DATA.DATA_ENVIO FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS DATA " +
            "WHERE DATA.CODI_EMP = ? AND DATA.I_ENVIO = ? AND DATA.ID_EVENTO = ? AND DATA.CODI_NOTA = ?)) " +
            "WHERE ORIGEM.CODI_EMP = ? AND ORIGEM.CODI_NOTA = ? " +
            "AND ORIGEM.SITUACAO IN (2, 3) " +
            "AND EXISTS (SELECT 1 FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS AS CANCELAMENTO " +
            "WHERE CANCELAMENTO.CODI_EMP = ? AND CANCELAMENTO.I_ENVIO = ? " +
            "AND CANCELAMENTO.ID_EVENTO = ? AND CANCELAMENTO.CODI_NOTA = ? " +
            "AND CANCELAMENTO.I_ENVIO_ORIGEM = ORIGEM.I_ENVIO " +
            "AND CANCELAMENTO.ID_EVENTO_ORIGEM = ORIGEM.ID_EVENTO)";

        /// <summary>
        /// Counts EFSDOIMP rows for the two tax codes below within a date range. CodiImpIbs and
        /// CodiImpCbs are constants, so their values are substituted no matter where they are
        /// declared.
        /// </summary>
        public static readonly string SelectPeriodoApurado =
           "SELECT COUNT(*) AS QTDE FROM BETHADBA.EFSDOIMP WHERE CODI_EMP = ? AND CODI_IMP IN (" +
           CodiImpIbs + ", " + CodiImpCbs + ") AND DATA_SIM BETWEEN ? AND ?";

        internal const int CodiImpIbs = 183;
        internal const int CodiImpCbs = 184;

        /// <summary>
        /// UpdateStatus compares the event id against this value to decide whether the original
        /// event must also be marked as cancelled.
        /// </summary>
        internal const int IdEventoCancelamento = 110001;

        private readonly ISybaseExecutor _executor;

        /// <summary>
        /// These internal delegates carry every database read and write of the public methods.
        /// Assigning another function to one redirects that path, while the SQL and argument
        /// building stay unchanged.
        /// </summary>
        internal Func<int, DataTable> EnvironmentLoader;

        internal Func<int, int, int, int, string, DataTable> TryReadXmlLoader;

        internal Func<int, int, int, int, DataTable> CompetenciaLoader;

        internal Func<int, DateTime, DateTime, DataTable> PeriodoApuradoLoader;

        /// <summary>
        /// Both executors call ExecuteCommand, with true here and false in ClaimExecutor. Only
        /// ClaimExecutor's integer result is read, by TryStartSending.
        /// </summary>
        internal Action<SybaseCommand> CommandExecutor;

        internal Func<SybaseCommand, int> ClaimExecutor;

        /// <summary>
        /// Rejects a null executor up front, so the delegate lambdas below can never reach a null
        /// _executor.
        /// </summary>
        public SybaseEventRepository(ISybaseExecutor executor)
        {
            _executor = executor ?? throw new ArgumentNullException(nameof(executor));

            EnvironmentLoader = ConsultarAmbiente;
            TryReadXmlLoader = ConsultarXml;
            CompetenciaLoader = ConsultarCompetencia;
            PeriodoApuradoLoader = ConsultarPeriodoApurado;
            CommandExecutor = cmd => _executor.ExecuteCommand(cmd, true);
            ClaimExecutor = cmd => _executor.ExecuteCommand(cmd, false);
        }

        /// <summary>
        /// Wraps a MultiConexaoSybase connection in a MultiConexaoSybaseExecutor and defers to the
        /// main constructor.
        /// </summary>
        public SybaseEventRepository(MultiConexaoSybase conexao)
            : this(new MultiConexaoSybaseExecutor(conexao))
        {
        }

        /// <summary>
        /// Tries to take ownership of an event before it is sent, using the conditional update
        /// UpdateSituacaoClaimSending.
        /// </summary>
        public bool TryStartSending(EventKey key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));

            var sqlCommand = new SybaseCommand
            {
                CommandModel = UpdateSituacaoClaimSending,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };

            sqlCommand.AddArgumentsValue("CODI_EMP", key.CodiEmp);
            sqlCommand.AddArgumentsValue("I_ENVIO", key.IEnvio);
            sqlCommand.AddArgumentsValue("ID_EVENTO", key.IdEvento);
            sqlCommand.AddArgumentsValue("CODI_NOTA", key.CodiNota);

            // Any result other than exactly 1 means the claim failed and returns false. This
            // covers 0, when the row is missing or not in SITUACAO 1.
            return ClaimExecutor(sqlCommand) == 1;
        }

        /// <summary>
        /// Writes the numeric value of the status into SITUACAO. Unlike the other key-based
        /// methods, it does not check key for null, so a null key fails when the arguments are
        /// read.
        /// </summary>
        public void UpdateStatus(EventKey key, EventStatus status)
        {
            const string sql =
                "UPDATE BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS " +
                "SET SITUACAO = ? " +
                "WHERE CODI_EMP = ? AND I_ENVIO = ? AND ID_EVENTO = ? AND CODI_NOTA = ?";

            var sqlCommand = new SybaseCommand
            {
                CommandModel = sql,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            sqlCommand.AddArgumentsValue("SITUACAO", (int)status);
            sqlCommand.AddArgumentsValue("CODI_EMP", key.CodiEmp);
            sqlCommand.AddArgumentsValue("I_ENVIO", key.IEnvio);
            sqlCommand.AddArgumentsValue("ID_EVENTO", key.IdEvento);
            sqlCommand.AddArgumentsValue("CODI_NOTA", key.CodiNota);

            CommandExecutor(sqlCommand);

            // A cancellation event that ends in Valid or AcceptedAlterationWindowExpired also
            // updates its original event. This runs as a second command, after the status update.
            if (key.IdEvento == IdEventoCancelamento &&
                (status == EventStatus.Valid || status == EventStatus.AcceptedAlterationWindowExpired))
            {
                CancelarOrigem(key);
            }
        }

        private void CancelarOrigem(EventKey key)
        {
            var sqlCommand = new SybaseCommand
            {
                CommandModel = UpdateOrigemCancelada,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            // The argument order follows the eleven markers of UpdateOrigemCancelada. The repeated
            // names are only labels; removing or reordering a call shifts every later value onto
            // the wrong marker.
            sqlCommand.AddArgumentsValue("I_ENVIO_CANCELAMENTO", key.IEnvio);
            sqlCommand.AddArgumentsValue("CODI_EMP", key.CodiEmp);
            sqlCommand.AddArgumentsValue("I_ENVIO", key.IEnvio);
            sqlCommand.AddArgumentsValue("ID_EVENTO", key.IdEvento);
            sqlCommand.AddArgumentsValue("CODI_NOTA", key.CodiNota);
            sqlCommand.AddArgumentsValue("CODI_EMP", key.CodiEmp);
            sqlCommand.AddArgumentsValue("CODI_NOTA", key.CodiNota);
            sqlCommand.AddArgumentsValue("CODI_EMP", key.CodiEmp);
            sqlCommand.AddArgumentsValue("I_ENVIO", key.IEnvio);
            sqlCommand.AddArgumentsValue("ID_EVENTO", key.IdEvento);
            sqlCommand.AddArgumentsValue("CODI_NOTA", key.CodiNota);

            CommandExecutor(sqlCommand);
        }

        /// <summary>
        /// Inserts one return message row per call. Title and description are cut to fit before
        /// binding.
        /// </summary>
        public void AddMessage(EventKey key, ReturnMessage message)
        {
            const string sqlInsert =
                "INSERT INTO BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_MENSAGEM " +
                "(CODI_EMP, I_ENVIO, ID_EVENTO, CODI_NOTA, CODIGO_MENSAGEM, TITULO_MENSAGEM, DESCRICAO_MENSAGEM) " +
                "VALUES (?, ?, ?, ?, ?, ?, ?)";

            // Titles longer than 100 characters keep only their first 100, and descriptions are
            // cut at 500. A 120-character title is stored as its first 100 characters. Null values
            // pass through unchanged.
            string titulo = message.TituloMensagem != null && message.TituloMensagem.Length > 100
                ? message.TituloMensagem.Substring(0, 100)
                : message.TituloMensagem;

            string descricao = message.DescricaoMensagem != null && message.DescricaoMensagem.Length > 500
                ? message.DescricaoMensagem.Substring(0, 500)
                : message.DescricaoMensagem;

            var script = new SybaseCommand
            {
                CommandModel = sqlInsert,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS_MENSAGEM"
            };
            script.AddArgumentsValue("CODI_EMP", key.CodiEmp);
            script.AddArgumentsValue("I_ENVIO", key.IEnvio);
            script.AddArgumentsValue("ID_EVENTO", key.IdEvento);
            script.AddArgumentsValue("CODI_NOTA", key.CodiNota);
            script.AddArgumentsValue("CODIGO_MENSAGEM", message.CodigoMensagem);
            script.AddArgumentsValue("TITULO_MENSAGEM", titulo);
            script.AddArgumentsValue("DESCRICAO_MENSAGEM", descricao);

            CommandExecutor(script);
        }

        /// <summary>
        /// Stores a return XML whose TIPO_ARQUIVO is fixed to 'R' in the SQL, so only five
        /// arguments are bound.
        /// </summary>
        public void SaveReturnXml(EventKey key, byte[] xml)
        {
            const string sql =
                "INSERT INTO BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_XML " +
                "(CODI_EMP, I_ENVIO, ID_EVENTO, CODI_NOTA, TIPO_ARQUIVO, ARQUIVO_XML) " +
                "VALUES (?, ?, ?, ?, 'R', ?)";

            var script = new SybaseCommand
            {
                CommandModel = sql,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS_XML"
            };
            script.AddArgumentsValue("CODI_EMP", key.CodiEmp);
            script.AddArgumentsValue("I_ENVIO", key.IEnvio);
            script.AddArgumentsValue("ID_EVENTO", key.IdEvento);
            script.AddArgumentsValue("CODI_NOTA", key.CodiNota);
            script.AddArgumentsValue("ARQUIVO_XML", xml);

            CommandExecutor(script);
        }

        /// <summary>
        /// Inserts an XML of any non-empty file type. It throws before touching the database if the
        /// key, the type or the bytes are null, or if the type is empty.
        /// </summary>
        public void SaveXml(EventKey key, string tipoArquivo, byte[] xml)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (string.IsNullOrEmpty(tipoArquivo)) throw new ArgumentException("tipoArquivo must not be null or empty.", nameof(tipoArquivo));
            if (xml == null) throw new ArgumentNullException(nameof(xml));

            const string sql =
                "INSERT INTO BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_XML " +
                "(CODI_EMP, I_ENVIO, ID_EVENTO, CODI_NOTA, TIPO_ARQUIVO, ARQUIVO_XML) " +
                "VALUES (?, ?, ?, ?, ?, ?)";

            var script = new SybaseCommand
            {
                CommandModel = sql,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS_XML"
            };
            script.AddArgumentsValue("CODI_EMP", key.CodiEmp);
            script.AddArgumentsValue("I_ENVIO", key.IEnvio);
            script.AddArgumentsValue("ID_EVENTO", key.IdEvento);
            script.AddArgumentsValue("CODI_NOTA", key.CodiNota);
            script.AddArgumentsValue("TIPO_ARQUIVO", tipoArquivo);
            script.AddArgumentsValue("ARQUIVO_XML", xml);

            CommandExecutor(script);
        }

        /// <summary>
        /// Keeps at most the first 200 characters of a file name. A 250-character name becomes its
        /// first 200 characters, and null stays null.
        /// </summary>
        internal static string ClampNomeArquivo(string nomeArquivo)
        {
            return nomeArquivo != null && nomeArquivo.Length > 200 ? nomeArquivo.Substring(0, 200) : nomeArquivo;
        }

        /// <summary>
        /// Same as the other overload, but also stores the file name.
        /// </summary>
        public void SaveXml(EventKey key, string tipoArquivo, byte[] xml, string nomeArquivo)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (string.IsNullOrEmpty(tipoArquivo)) throw new ArgumentException("tipoArquivo must not be null or empty.", nameof(tipoArquivo));
            if (xml == null) throw new ArgumentNullException(nameof(xml));

            string nome = ClampNomeArquivo(nomeArquivo);

            const string sql =
                "INSERT INTO BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS_XML " +
                "(CODI_EMP, I_ENVIO, ID_EVENTO, CODI_NOTA, TIPO_ARQUIVO, NOME_ARQUIVO, ARQUIVO_XML) " +
                "VALUES (?, ?, ?, ?, ?, ?, ?)";

            var script = new SybaseCommand
            {
                CommandModel = sql,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS_XML"
            };
            script.AddArgumentsValue("CODI_EMP", key.CodiEmp);
            script.AddArgumentsValue("I_ENVIO", key.IEnvio);
            script.AddArgumentsValue("ID_EVENTO", key.IdEvento);
            script.AddArgumentsValue("CODI_NOTA", key.CodiNota);
            script.AddArgumentsValue("TIPO_ARQUIVO", tipoArquivo);
            // A null name is bound as DBNull.Value, so the column receives SQL NULL.
            script.AddArgumentsValue("NOME_ARQUIVO", (object)nome ?? DBNull.Value);
            script.AddArgumentsValue("ARQUIVO_XML", xml);

            CommandExecutor(script);
        }

        /// <summary>
        /// Returns the bytes of the first matching row, or null when nothing usable exists. Callers
        /// cannot tell an absent row from an empty payload.
        /// </summary>
        public byte[] TryReadXml(EventKey key, string tipoArquivo)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (string.IsNullOrEmpty(tipoArquivo)) throw new ArgumentException("tipoArquivo must not be null or empty.", nameof(tipoArquivo));

            using (var dt = TryReadXmlLoader(key.CodiEmp, key.IEnvio, key.IdEvento, key.CodiNota, tipoArquivo))
            {
                // Null is returned for no row, a NULL column, a value that is not a byte array, or
                // a zero-length array. Any rows after the first are ignored.
                if (dt.Rows.Count == 0) return null;
                var value = dt.Rows[0]["ARQUIVO_XML"];
                if (value == null || value == DBNull.Value) return null;
                var bytes = value as byte[];
                if (bytes == null || bytes.Length == 0) return null;
                return bytes;
            }
        }

        /// <summary>
        /// Maps the company's TIPO_AMBIENTE_EVENTOS_NFE parameter to an EnvironmentType. A missing
        /// company row throws InvalidOperationException.
        /// </summary>
        public EnvironmentType GetEnvironment(int codiEmp)
        {
            using (var dt = EnvironmentLoader(codiEmp))
            {
                if (dt.Rows.Count == 0)
                {
                    throw new InvalidOperationException("No environment configuration found for company " + codiEmp + ".");
                }

                // A NULL column makes Convert.ToInt32 throw InvalidCastException. Any integer
                // other than 1 or 2 reaches the default branch and throws
                // ArgumentOutOfRangeException.
                int raw = Convert.ToInt32(dt.Rows[0]["TIPO_AMBIENTE_EVENTOS_NFE"], CultureInfo.InvariantCulture);
                switch (raw)
                {
                    case 1: return EnvironmentType.Homologation;
                    case 2: return EnvironmentType.Production;
                    default:
                        throw new ArgumentOutOfRangeException(
                            "TIPO_AMBIENTE_EVENTOS_NFE",
                            raw,
                            "TIPO_AMBIENTE_EVENTOS_NFE must be 1 (Homologation) or 2 (Production)");
                }
            }
        }

        /// <summary>
        /// Returns true when EFSDOIMP has at least one IBS or CBS row for the company within the
        /// calendar month of the event's COMPETENCIA. A missing event row or a NULL competência
        /// yields false, not an exception.
        /// </summary>
        public bool IsPeriodoApurado(EventKey key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));

            DateTime competencia;
            using (var dt = CompetenciaLoader(key.CodiEmp, key.IEnvio, key.IdEvento, key.CodiNota))
            {
                if (dt.Rows.Count == 0) return false;
                var value = dt.Rows[0]["COMPETENCIA"];
                if (value == null || value == DBNull.Value) return false;
                competencia = Convert.ToDateTime(value, CultureInfo.InvariantCulture);
            }

            // Builds the full month from COMPETENCIA. A competência in mid-February of a leap year
            // gives the 1st as firstDay; adding one month and subtracting one day gives the 29th
            // as lastDay.
            var firstDay = new DateTime(competencia.Year, competencia.Month, 1);
            var lastDay = firstDay.AddMonths(1).AddDays(-1);

            using (var result = PeriodoApuradoLoader(key.CodiEmp, firstDay, lastDay))
            {
                if (result.Rows.Count == 0) return false;
                // Reads the COUNT(*) value by its column position. Any count above zero means the
                // period counts as apurado.
                return Convert.ToInt32(result.Rows[0][0], CultureInfo.InvariantCulture) > 0;
            }
        }

        /// <summary>
        /// Reads the environment parameter of one company from EFPARAMETRO for GetEnvironment.
        /// </summary>
        private DataTable ConsultarAmbiente(int codiEmp)
        {
            var sqlCommand = new SybaseCommand
            {
                CommandModel = "SELECT TIPO_AMBIENTE_EVENTOS_NFE FROM BETHADBA.EFPARAMETRO WHERE CODI_EMP = ?",
                TableName = "EFPARAMETRO"
            };
            sqlCommand.AddArgumentsValue("CODI_EMP", (object)codiEmp);

            return _executor.GetDataTable(sqlCommand);
        }

        private DataTable ConsultarXml(int codiEmp, int iEnvio, int idEvento, int codiNota, string tipoArquivo)
        {
            var sqlCommand = new SybaseCommand
            {
                CommandModel = SelectXmlByTipo,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS_XML"
            };
            sqlCommand.AddArgumentsValue("CODI_EMP", codiEmp);
            sqlCommand.AddArgumentsValue("I_ENVIO", iEnvio);
            sqlCommand.AddArgumentsValue("ID_EVENTO", idEvento);
            sqlCommand.AddArgumentsValue("CODI_NOTA", codiNota);
            sqlCommand.AddArgumentsValue("TIPO_ARQUIVO", tipoArquivo);

            return _executor.GetDataTable(sqlCommand);
        }

        /// <summary>
        /// Reads COMPETENCIA for one event row, which IsPeriodoApurado uses to pick the month.
        /// </summary>
        private DataTable ConsultarCompetencia(int codiEmp, int iEnvio, int idEvento, int codiNota)
        {
            var sqlCommand = new SybaseCommand
            {
                CommandModel = SelectCompetencia,
                TableName = "EFEVENTOS_ENVIO_ARQUIVOS"
            };
            sqlCommand.AddArgumentsValue("CODI_EMP", codiEmp);
            sqlCommand.AddArgumentsValue("I_ENVIO", iEnvio);
            sqlCommand.AddArgumentsValue("ID_EVENTO", idEvento);
            sqlCommand.AddArgumentsValue("CODI_NOTA", codiNota);

            return _executor.GetDataTable(sqlCommand);
        }

        private DataTable ConsultarPeriodoApurado(int codiEmp, DateTime firstDay, DateTime lastDay)
        {
            var sqlCommand = new SybaseCommand
            {
                CommandModel = SelectPeriodoApurado,
                TableName = "EFSDOIMP"
            };
            sqlCommand.AddArgumentsValue("CODI_EMP", codiEmp);
            // DATA_INICIO and DATA_FIM are labels only. The two dates fill the BETWEEN markers in
            // this order, after CODI_EMP.
            sqlCommand.AddArgumentsValue("DATA_INICIO", firstDay);
            sqlCommand.AddArgumentsValue("DATA_FIM", lastDay);

            return _executor.GetDataTable(sqlCommand);
        }
    }
}
