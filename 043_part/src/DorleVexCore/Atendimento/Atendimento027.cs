/*
 * Exports a DataTable as a semicolon-separated CSV and uploads it in two HTTP steps. Execute
 * writes the CSV to a temporary folder and gets an auth token from UploadAuthService.
 * DoUploadAsync then asks the service for an upload context with PostClientPath2 and sends the
 * file bytes with a PUT to the URI in that context. Both Execute overloads block on the async
 * upload, turn any exception into false, and delete the local file in finally whether or not the
 * upload worked. Cleanup removes files that have been in that folder for an hour or more.
 */
using ConexoesDBODBC.Sybase;
using DorleVexCore.Atendimento.Services;
using DomFrame01;
using Newtonsoft.Json;
using OnvioMessengerCommons;
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace DorleVexCore.Atendimento
{
    public class Atendimento027 : RotinaBase
    {
        private const string SEPARATOR = "|";
        private const string PATH_UPLOAD_ENDPOINT = "/partner-integration-service/v1/clients/upload";
        private const int PATH_UPLOAD_TIMEOUT_SEC = 60;

        private readonly MultiConexaoSybase dbConnection;
        private readonly UploadAuthService uploadAuthService;

        /// <summary>
        /// UTF-8 without a byte order mark, so the file starts directly with the header row.
        /// </summary>
        private static readonly Encoding CsvEncoding = new UTF8Encoding(false);
        /// <summary>
        /// Age at or above which CleanupStaleFiles deletes a file, measured from its last write
        /// time.
        /// </summary>
        private static readonly TimeSpan TempDirectoryMaxAge = TimeSpan.FromHours(1);

        /// <summary>
        /// Leaves both the connection and the auth service null, so both Execute overloads return
        /// false at once; Cleanup and the static helpers still work.
        /// </summary>
        public Atendimento027()
        {

        }

        public Atendimento027(MultiConexaoSybase connection)
        {
            dbConnection = connection;
            uploadAuthService = new UploadAuthService(connection);
        }

        /// <summary>
        /// Upload for a given routine. An empty table is accepted here and produces a file holding
        /// only the header line, while the other overload rejects it. The token is fetched after
        /// the CSV is written, so a missing token still costs a write and a delete.
        /// </summary>
        public bool Execute(RotinaObj obj, DataTable dataTable, string databaseName, DateTime referenceDate)
        {
            if (dataTable == null)
                return false;

            if (dbConnection == null || uploadAuthService == null)
                return false;

            string filePath = null;

            try
            {
                string tempDirectory = GetTempDirectory();

                if (!Directory.Exists(tempDirectory))
                    Directory.CreateDirectory(tempDirectory);

                // The upload keeps the name with its '|' separators; the local copy gets '_' in
                // their place, since '|' is not valid in a Windows file name.
                string fileName = GenerateCsvFileName(obj, databaseName, referenceDate);
                filePath = Path.Combine(tempDirectory, fileName.Replace(SEPARATOR, "_"));

                GenerateCsvFile(dataTable, filePath);

                string authToken = uploadAuthService.GetAuthToken();

                if (string.IsNullOrEmpty(authToken))
                    return false;

                // GetAwaiter().GetResult() blocks the calling thread until both HTTP steps finish.
                return DoUploadAsync(
                    GetPathUploadBaseUrl(),
                    obj.PartnerId(),
                    fileName,
                    authToken,
                    filePath)
                    .GetAwaiter().GetResult();
            }
            catch
            {
                return false;
            }
            finally
            {
                // O upload pode falhar por muitos motivos (timeout, URL inválida, etc.).
                // Garantimos que o CSV temporário não fique para trás se isso acontecer.
                DeleteTempFileSafely(filePath);
            }
        }

        /// <summary>
        /// Example: referenceDate 31/03 at 14:05:09 gives a month of 02, day clamped to 28 or 29,
        /// and a file name like "&lt;id&gt;|&lt;db&gt;|02-2024-29-14-05-09.csv".
        /// </summary>
        internal static string GenerateCsvFileName(RotinaObj obj, string databaseName, DateTime referenceDate)
        {
            return obj.Identificador() + SEPARATOR
                + NormalizeForFileName(databaseName) + SEPARATOR
                + FormatMonthYear(referenceDate.AddMonths(-1), referenceDate) + ".csv";
        }

        /// <summary>
        /// Variant for the fixed RotinaObj.EmpresaDistinta. It rejects empty tables, and its file
        /// name takes the month from referenceDate itself and the day and time from DateTime.Now.
        /// Example: referenceDate 2024-02-10 run at 2024-03-31 08:00:00 gives a date part of
        /// "02-2024-29-08-00-00".
        /// </summary>
        public bool Execute(DataTable dataTable, string databaseName, DateTime referenceDate)
        {
            if (dataTable == null || dataTable.Rows.Count == 0)
                return false;

            if (dbConnection == null || uploadAuthService == null)
                return false;

            string filePath = null;

            try
            {
                string tempDirectory = GetTempDirectory();

                if (!Directory.Exists(tempDirectory))
                    Directory.CreateDirectory(tempDirectory);

                string fileName = RotinaObj.EmpresaDistinta.Identificador() + SEPARATOR +
                    NormalizeForFileName(databaseName) + SEPARATOR +
                    FormatMonthYear(referenceDate, DateTime.Now) + ".csv";
                filePath = Path.Combine(tempDirectory, fileName.Replace(SEPARATOR, "_"));

                GenerateCsvFile(dataTable, filePath);

                string authToken = uploadAuthService.GetAuthToken();

                if (string.IsNullOrEmpty(authToken))
                    return false;

                return DoUploadAsync(
                    GetPathUploadBaseUrl(),
                    RotinaObj.EmpresaDistinta.PartnerId(),
                    fileName,
                    authToken,
                    filePath)
                    .GetAwaiter().GetResult();
            }
            catch
            {
                return false;
            }
            finally
            {
                DeleteTempFileSafely(filePath);
            }
        }

        /// <summary>
        /// Step one gets the upload context, and without an UploadUri nothing is sent. Step two
        /// reads the whole file into memory and PUTs it. The result is the PUT's success status,
        /// and any exception becomes false.
        /// </summary>
        private async Task<bool> DoUploadAsync(
            string baseUrl,
            string partnerId,
            string fileName,
            string authToken,
            string filePath)
        {
            try
            {
                Path2ClientContext context = await PostClientPath2(baseUrl, fileName, authToken, partnerId);

                if (context?.UploadUri == null)
                    return false;

                byte[] fileBytes = File.ReadAllBytes(filePath);

                using (HttpRequestMessage uploadRequest = new HttpRequestMessage(HttpMethod.Put, context.UploadUri))
                {
                    uploadRequest.Content = new ByteArrayContent(fileBytes);

                    // Server-side encryption headers are added only when the context names an
                    // algorithm or a key id; otherwise the PUT goes without them.
                    if (!string.IsNullOrEmpty(context.SseAlgorithm))
                        uploadRequest.Headers.Add("x-amz-server-side-encryption", context.SseAlgorithm);

                    if (!string.IsNullOrEmpty(context.SseKeyId))
                        uploadRequest.Headers.Add("x-amz-server-side-encryption-aws-kms-key-id", context.SseKeyId);

                    // The content type belongs to the content headers, so it is set after the
                    // content is created.
                    uploadRequest.Content.Headers.ContentType = new MediaTypeHeaderValue("text/csv");

                    using (HttpResponseMessage uploadResponse = await HttpClientStaticWrapper.SendAsync(uploadRequest, PATH_UPLOAD_TIMEOUT_SEC))
                        return uploadResponse.IsSuccessStatusCode;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// DoUploadAsync passes (baseUrl, fileName, authToken, partnerId): path1 is the URL, the
        /// "uploadName" header gets the file name, and the partner-id header is built from the
        /// partner id.
        /// </summary>
        private async Task<Path2ClientContext> PostClientPath2(string path1, string uploadName, string authToken, string path2)
        {
            try
            {
                // The request is a GET carrying the file name, the token as-is in Authorization,
                // and the partner id behind a fixed prefix, all as headers.
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, path1))
                {
                    request.Headers.Add("uploadName", uploadName);
                    request.Headers.Add("Authorization", authToken);
                    request.Headers.Add("partner-id", "dorlevex-dev-" + path2);

                    using (HttpResponseMessage response = await HttpClientStaticWrapper.SendAsync(request, PATH_UPLOAD_TIMEOUT_SEC))
                    {
                        // The body is read before the status check; on a failed status it is
                        // discarded and null is returned.
                        string Path2ClientContextJson = await response.Content.ReadAsStringAsync();

                        if (!response.IsSuccessStatusCode)
                            return null;

                        // Returns the nested context only when the JSON parsed and holds an
                        // UploadUri; malformed JSON throws into the catch, which also yields null.
                        Path2Client Path2 = JsonConvert.DeserializeObject<Path2Client>(Path2ClientContextJson);

                        if (Path2 != null && Path2.Path2ClientContext?.UploadUri != null)
                            return Path2.Path2ClientContext;

                        return null;
                    }
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes the column names on the first line, then one line per row, with fields joined by
        /// ';' and line ends from AppendLine. The whole text is built in memory and written in one
        /// call, which replaces any file already at filePath.
        /// </summary>
        internal static void GenerateCsvFile(DataTable dataTable, string filePath)
        {
            StringBuilder csv = new StringBuilder();

            // monta cabeçalho
            string[] headers = new string[dataTable.Columns.Count];

            for (int i = 0; i < dataTable.Columns.Count; i++)
                headers[i] = SanitizeForCsv(dataTable.Columns[i].ColumnName);

            csv.AppendLine(string.Join(";", headers));

            // monta linhas com base nas colunas da DataTable
            foreach (DataRow row in dataTable.Rows)
            {
                string[] values = new string[dataTable.Columns.Count];

                for (int j = 0; j < dataTable.Columns.Count; j++)
                {
                    object value = row[j];
                    DataColumn col = dataTable.Columns[j];

                    values[j] = SanitizeForCsv(FormatColumnValue(value, col));
                }

                csv.AppendLine(string.Join(";", values));
            }

            File.WriteAllText(filePath, csv.ToString(), CsvEncoding);
        }

        /// <summary>
        /// Null and DBNull become empty fields; the column's declared type, not the value's runtime
        /// type, picks the format.
        /// </summary>
        private static string FormatColumnValue(object value, DataColumn column)
        {
            if (value == DBNull.Value || value == null)
                return string.Empty;

            Type colType = column.DataType;

            // DateTime com hora => convertido para UTC
            if (colType == typeof(DateTime))
            {
                DateTime dt = (DateTime)value;

                // Values with a time part are converted to UTC, and an Unspecified kind is first
                // treated as local time. Example: at UTC-3, 2024-03-05 10:30:00 gives "2024-03-05
                // 13:30:00". Values at exactly midnight keep their date unconverted, written day,
                // month, year.
                if (dt.TimeOfDay != TimeSpan.Zero)
                {
                    DateTime utc = dt.Kind == DateTimeKind.Unspecified
                        ? DateTime.SpecifyKind(dt, DateTimeKind.Local).ToUniversalTime()
                        : dt.ToUniversalTime();
                    return utc.ToString("yyyy-MM-dd HH:mm:ss");
                }

                return dt.ToString("dd/MM/yyyy");
            }
            // DateTimeOffset values are always written as UTC with the time, even at midnight.
            if (colType == typeof(DateTimeOffset)) return ((DateTimeOffset)value).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            // Fractional numbers use the invariant culture, so the decimal mark is always '.':
            // 1234.5 stays "1234.5" whatever the machine's culture.
            if (colType == typeof(decimal)) return ((decimal)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (colType == typeof(double)) return ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (colType == typeof(float)) return ((float)value).ToString(System.Globalization.CultureInfo.InvariantCulture);

            // Every other type, integers and strings included, uses its own default ToString.
            return value.ToString();
        }

        /// <summary>
        /// Strips what would break the unquoted format: double quotes, CR, LF and the ';'
        /// delimiter. Example: a value a;b"c becomes abc. Null becomes an empty string.
        /// </summary>
        private static string SanitizeForCsv(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value ?? string.Empty;

            return value.Replace("\"", "").Replace("\r", "").Replace("\n", "").Replace(";", "");
        }

        /// <summary>
        /// All temporary CSVs go under this one subfolder of the user temp path, which is also the
        /// folder Cleanup scans.
        /// </summary>
        private static string GetTempDirectory()
        {
            return Path.Combine(Path.GetTempPath(), "Atendimento027");
        }

        /// <summary>
        /// The base URL is the first item of the configured domain, with trailing slashes removed
        /// so the joined path never has a doubled '/'.
        /// </summary>
        private static string GetPathUploadBaseUrl()
        {
            return DomFrame01.Configuracoes.DominioURL().Item1.TrimEnd('/') + "/partner-integration-service";
        }

        /// <summary>
        /// Replaces only a null or empty name with "default"; all other characters are kept as
        /// given.
        /// </summary>
        private static string NormalizeForFileName(string value)
        {
            if (!string.IsNullOrEmpty(value))
                return value;

            return "default";
        }

        /// <summary>
        /// Year and month come from targetDate; day and time of day come from sourceDate, with the
        /// day clamped to the length of the target month. Example: target 2023-02 and source
        /// 2023-03-30 17:45:10 give "02-2023-28-17-45-10".
        /// </summary>
        private static string FormatMonthYear(DateTime targetDate, DateTime sourceDate)
        {
            int daysInMonth = DateTime.DaysInMonth(targetDate.Year, targetDate.Month);
            int day = sourceDate.Day > daysInMonth ? daysInMonth : sourceDate.Day;

            DateTime result = new DateTime(targetDate.Year, targetDate.Month, day, 0, 0, 0, DateTimeKind.Local)
                .Add(sourceDate.TimeOfDay);

            return result.ToString("MM-yyyy-dd-HH-mm-ss");
        }

        public void Cleanup()
        {
            CleanupStaleFiles(GetTempDirectory(), DateTime.UtcNow);
        }

        /// <summary>
        /// Returns quietly when the folder is missing or cannot be listed. Each old file is deleted
        /// separately, so one failure does not stop the rest. Example: a file last written at 10:00
        /// UTC is kept at 10:59 and deleted from 11:00 on, since the test is "at least one hour".
        /// </summary>
        internal static void CleanupStaleFiles(string tempDirectory, DateTime utcNow)
        {
            string[] files;

            try
            {
                if (!Directory.Exists(tempDirectory))
                    return;

                files = Directory.GetFiles(tempDirectory);
            }
            catch
            {
                return;
            }

            foreach (string file in files.Where(f => IsFileOlderThanCutoff(f, utcNow)))
                DeleteTempFileSafely(file);
        }

        private static bool IsFileOlderThanCutoff(string filePath, DateTime utcNow)
        {
            try
            {
                return (utcNow - File.GetLastWriteTimeUtc(filePath)) >= TempDirectoryMaxAge;
            }
            catch
            {
                // arquivo sumiu no meio da iteração ou erro de permissão;
                // não é catastrófico, tentamos novamente na próxima execução
                return false;
            }
        }

        /// <summary>
        /// Accepts a null path, which happens when Execute fails before filePath is set, and does
        /// nothing when the file is already gone.
        /// </summary>
        internal static void DeleteTempFileSafely(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                    return;

                // Remove o atributo somente leitura antes de excluir.
                File.SetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
            }
            catch
            {
                // Best-effort: a próxima execução reclama isso via CleanupStaleFiles.
            }
        }
    }
}
