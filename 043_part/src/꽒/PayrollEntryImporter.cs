/*
 * Pulls payroll entries from a remote paged POST endpoint for a set of documents read from the
 * local database, writes them into local tables, and then confirms each handled entry back to the
 * service. Import drives the flow: GetDocuments supplies the filter, the page loop collects every
 * entry, and ProcessDocument handles one document's entries at a time. For each entry, Validate
 * runs ValidateEvent, FindEmployee, ValidateDates and ValidateDeletion; only when all pass do the
 * save steps run, in the order SaveCompetence, SaveEmployeeCompetence, SaveEntry and then
 * SaveEntryDates. Failures are written through the shared LogGrupo instance rather than ending the
 * run, except for HTTP errors while paging.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using atendimento.Enums;
using a;
using System.Text;
using System.Net;
using Newtonsoft.Json;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security;
using 꼨;
using 꽫;
using 꽒;
using 꽷;
using 꽀;

namespace 꽒
{
    /// <summary>
    /// Keeps no per-run state beyond the connection, the request factory and the log target, so one
    /// instance can run Import more than once.
    /// </summary>
    public class PayrollEntryImporter
    {

        /// <summary>
        /// Written as the status value on both the insert and the update in SaveCompetence.
        /// </summary>
        private const int StatusValue = 11;

        private const int ZeroValue = 0;

        private const string TypeValue = "I";

        /// <summary>
        /// Single database connection used for every read and write here and also bound to the log
        /// target in the constructor.
        /// </summary>
        private readonly MultiConexaoSybase _connection;

        /// <summary>
        /// Builds the paged POST request in Import only; ConfirmEntries sends its request through a
        /// plain HttpClient instead.
        /// </summary>
        private readonly 꽷.FabricaRequisicoesGarveLia _requestFactory;

        /// <summary>
        /// Log target for every GravarLog call in this class, configured once in the constructor.
        /// </summary>
        private 꽀.LogGrupo _currentPayload;
        private 꽀.LogGrupo _CurrentPayload
        {
            get
            {
                return _currentPayload;
            }
            set
            {
                 _currentPayload = value;
            }
        } 

        /// <summary>
        /// The connection, group and table must be set on the log target here, before any GravarLog
        /// call in the class can write through it.
        /// </summary>
        public PayrollEntryImporter(MultiConexaoSybase doDominio)
        {
            _connection = doDominio;
            _CurrentPayload = new 꽀.LogGrupo();
            _CurrentPayload.DefinirConexao(doDominio);
            _CurrentPayload.DefinirGrupo(ExecutionGroup.ApiFolha);
            _CurrentPayload.DefinirTabela(TransferTables.APIFolhaLancamentoRubricas);
            _requestFactory = new 꽷.FabricaRequisicoesGarveLia();
        }

        /// <summary>
        /// Lazy iterator: the query runs only when the sequence is enumerated, and it runs again on
        /// each new enumeration.
        /// </summary>
        public IEnumerable<string> GetDocuments()
        {
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.CommandModel = a.gv.꽘꽠();
            odbcManager.TableName = a.gv.꼫꽑();
            // Each row yields one string taken from the column named by the same key that
            // GetCompanyCode uses as its query argument.
            DataTable dataTable = _connection.GetDataTable(odbcManager, false);
            foreach (DataRow row in dataTable.Rows)
            {
                yield return row[a.gv.꼨꽣()].ToString();
            }
        }

        /// <summary>
        /// Stops early when payload.Parado() is true, both while paging and before each document is
        /// processed.
        /// </summary>
        public void Import(꽀.ControleDestino payload)
        {
            // Import enumerates this sequence twice, once in Any and once when the filter is
            // serialized, so the document query runs twice.
            IEnumerable<string> documents = GetDocuments();

            // With no documents, no key is fetched and no request is sent.
            if (documents == null || !documents.Any())
                return;

            꼨.ChaveApiOnvioMessenger keyProvider = new 꼨.ChaveApiOnvioMessenger();
            SecureString key = keyProvider.꽀(true);

            var baseUrl = global::꽫.GarveLiaApi.UrlGarveLia;
            var endpoint = a.gv.꽤꾏();

            var signature = 꼨.ConversorSecureString.꽀(key);
            
            // The authorization built from the key goes into the factory call, so every page
            // request below reuses the same signed POST request object.
            var request = _requestFactory.꽀(baseUrl, endpoint, 꽀.RequisicaoRestServico.EMethod.POST, new 꽫.ChaveAutorizacao(signature));
            
            request.SetEncodingPost(Encoding.UTF8.BodyName);
            request.SetUserAgent(꽫.꽫꽈.꽀());
            request.SetContentType(a.gv.꽋꽽());
            // The documents are serialized as part of the JSON body, and that body is the same for
            // every page request.
            var filter = new PayrollEntryFilter
            {
                꽻꼬 = documents,
                꽻꽭 = a.gv.꽏꾏()
            };
            request.SetPostData(JsonConvert.SerializeObject(filter));
            request.SetSeparadorParametros(a.gv.꽇꽴());
            // The loop runs until the service marks a page as last; page starts at 1 and is then
            // taken from the response, not counted locally.
            Boolean lastPage = false;
            Int32 page = 1;
            List<PayrollEntry> entries = new List<PayrollEntry>();
            do
            {

                // The page number is formatted into the string passed to Enviar, so each pass
                // targets the page chosen at the end of the previous pass.
                꽀.RespostaRestServico response = request.Enviar(string.Format(a.gv.꽤꽈(), page));

                // Any non-OK status or a missing response throws out of Import, so no entry from
                // any page gets processed or confirmed.
                if (response == null || response?.GetStatusCode() != HttpStatusCode.OK)
                {
                    throw new Exception(response?.GetMensagem() ?? a.gv.꽤꾓());
                }

                // Deserialized before logging, so a body that fails to parse throws here and
                // nothing is logged for that page.
                PayrollEntryPage result = JsonConvert.DeserializeObject<PayrollEntryPage>(response.GetConteudo());

                // Writes two log records per page, one from the request and one with the raw
                // response body.
                this._CurrentPayload.GravarLog(a.gv.꾂꽀() + request.GetEncodingPost(), 1L, 0L, SolutionCodes.None);
                this._CurrentPayload.GravarLog(a.gv.꾂꽫() + response.GetConteudo(), 1L, 0L, SolutionCodes.None);

                // This returns from Import instead of breaking the loop, so entries gathered from
                // earlier pages are dropped unprocessed when a page is empty or the run is
                // stopped.
                if (!result.꽯꼷.Any() || payload.Parado())
                    return;

                entries.AddRange(result.꽯꼷);
                // Example: a response reporting page 3 makes the next request ask for page 4.
                page = result.꽯꽧 + 1;
                lastPage = result.꽯꽚;
            } while (!lastPage);

            // Entries are grouped by distinct 꽻꾎 value, and each group gets its own
            // ProcessDocument call and its own confirmation request.
            entries.Select(e => e.꽻꾎).Distinct().ToList().ForEach(document => ProcessDocument(payload, entries, document));
        }

        /// <summary>
        /// Receives the full list of entries and filters it down to the ones matching the document.
        /// </summary>
        private void ProcessDocument(꽀.ControleDestino payload, List<PayrollEntry> entries, string document)
        {
            // Checked once per document, so a stop request takes effect between documents but not
            // between the entries of one document.
            if (payload.Parado())
                return;

            // Matching ignores case, and the entries are handled in ascending 꽻꽈 order.
            IOrderedEnumerable<PayrollEntry> documentEntries = entries
                .Where(e => e.꽻꾎.Equals(document, StringComparison.InvariantCultureIgnoreCase))
                .OrderBy(e => e.꽻꽈);
            List<PayrollEntry> processed = new List<PayrollEntry>();
            foreach (PayrollEntry entry in documentEntries)
            {
                // GetCompanyCode runs for each entry even though the document stays the same
                // within this loop.
                try
                {
                    int companyCode = GetCompanyCode(entry.꽻꾎);
                    ImportEntry(entry, companyCode);
                    processed.Add(entry);
                }
                catch (AggregateException ex)
                {
                    // Validation failures come as AggregateException; their messages are joined
                    // into one log line and the entry still counts as processed, so it gets
                    // confirmed.
                    this._CurrentPayload.GravarLog(string.Concat(a.gv.꽘꼧(), entry.꽻꽱, a.gv.꽘꽝(), string.Join(a.gv.꽷꽦(), ex.InnerExceptions.Select(inner => inner.Message))), 1L, 0L, SolutionCodes.None);
                    processed.Add(entry);
                }
                catch (Exception ex)
                {
                    // Any other error, including a missing company or a database failure, is
                    // logged and the entry is left out of the confirmation list, so it is not
                    // confirmed.
                    this._CurrentPayload.GravarLog(a.gv.꽘꼜() + ex.Message, 1L, 0L, SolutionCodes.None);
                }
            }
            // Sends one confirmation per document with the 꽻꽱 values of the processed entries,
            // converted to strings.
            ConfirmEntries(document, processed.Select(e => e.꽻꽱.ToString()));
        }

        /// <summary>
        /// Never throws: every failure, including a non-success HTTP status, ends up as a log line.
        /// </summary>
        public void ConfirmEntries(string document, IEnumerable<string> entryIds)
        {
            try
            {
                // An empty id list sends no request.
                if (!entryIds.Any())
                    return;
                꼨.ChaveApiOnvioMessenger keyProvider = new 꼨.ChaveApiOnvioMessenger();
                SecureString key = keyProvider.꽀(true);

                var baseUrl = global::꽫.GarveLiaApi.UrlGarveLia;
                var endpoint = a.gv.꾂꼻();

                var signature = 꼨.ConversorSecureString.꽀(key);

                var confirmation = new PayrollEntryStatusUpdate
                {
                    꽯꼭 = a.gv.꽤꼛(),
                    꽯꼛 = entryIds.ToList()
                };
                var body = JsonConvert.SerializeObject(confirmation);

                // A new HttpClient is created and disposed for each call.
                using (HttpClient client = new HttpClient())
                {
                    // The URL is the base address, the endpoint, a separator and then the document
                    // value appended directly.
                    var request = new HttpRequestMessage(new HttpMethod(a.gv.꾂꼨()), baseUrl + endpoint + a.gv.꾂꽒() + document)
                    {
                        Content = new StringContent(body, Encoding.UTF8, a.gv.꽋꽽())
                    };
                    // Sets the authorization header from the signature and a user-agent header,
                    // the same values Import puts on its request.
                    request.Headers.Add(a.gv.꽗꽖(), a.gv.꾂꾈() + signature);
                    request.Headers.Add(a.gv.꽒꽼(), 꽫.꽫꽈.꽀());

                    // Blocks on the asynchronous send with .Result, so this call waits for the
                    // HTTP round trip to finish.
                    var response = client.SendAsync(request).Result;

                    // The response body becomes the exception message, which the catch below
                    // writes to the log.
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new Exception(response.Content.ReadAsStringAsync().Result);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so entries that failed to confirm are not retried within
                // this run.
                this._CurrentPayload.GravarLog(a.gv.꾂꽷() + ex.Message, 1L, 0L, SolutionCodes.None);
            }
        }

        /// <summary>
        /// Upsert keyed by company and competence: the lookup decides between inserting a new row
        /// and updating the existing one.
        /// </summary>
        private void SaveCompetence(int companyCode, DateTime competence, PayrollEntry entry)
        {
            string command = a.gv.꾂꽇();
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.CommandModel = command;
            odbcManager.TableName = a.gv.꾂꽋();
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
            odbcManager.AddArgumentsValue(a.gv.꽼꽸(), competence);
            // Zero rows means no row exists for this company and month, so the full set of fields
            // is inserted.
            if (_connection.GetDataTable(odbcManager, false).Rows.Count <= 0)
            {
                odbcManager = new ODBCManager();
                odbcManager.CommandModel = a.gv.꾂꽰();
                odbcManager.TableName = a.gv.꾂꽋();
                odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
                odbcManager.AddArgumentsValue(a.gv.꽼꽸(), competence);
                // The insert also stores 꽻꽈, the current time, 꽻꾎 and 꽻꾖; the update branch
                // rewrites only the status, the zero value, the time and 꽻꽈.
                odbcManager.AddArgumentsValue(a.gv.꾂꾅(), StatusValue);
                odbcManager.AddArgumentsValue(a.gv.꼨꼟(), 0);
                odbcManager.AddArgumentsValue(a.gv.꾂꼲(), entry.꽻꽈);
                odbcManager.AddArgumentsValue(a.gv.꾂꽿(), DateTime.Now);
                odbcManager.AddArgumentsValue(a.gv.꽦꼶(), entry.꽻꾎);
                odbcManager.AddArgumentsValue(a.gv.꽫꾓(), entry.꽻꾖);
                this._connection.ExecuteCommand(odbcManager, false);
            }
            else
            {
                // On the update path 꽻꾎 and 꽻꾖 are not written, so the values from the first
                // insert are kept.
                odbcManager = new ODBCManager();
                odbcManager.CommandModel = a.gv.꾂꾉();
                odbcManager.TableName = a.gv.꾂꽋();
                odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
                odbcManager.AddArgumentsValue(a.gv.꽼꽸(), competence);
                odbcManager.AddArgumentsValue(a.gv.꾂꾅(), StatusValue);
                odbcManager.AddArgumentsValue(a.gv.꼨꼟(), 0);
                odbcManager.AddArgumentsValue(a.gv.꾂꽿(), DateTime.Now);
                odbcManager.AddArgumentsValue(a.gv.꾂꼲(), entry.꽻꽈);
                this._connection.ExecuteCommand(odbcManager, false);
            }
        }

        /// <summary>
        /// Same upsert pattern as SaveCompetence, keyed by company, competence and employee code.
        /// </summary>
        private void SaveEmployeeCompetence(int companyCode, int employeeCode, DateTime competence, PayrollEntry entry)
        {
            string command = a.gv.꾂꽄();
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.CommandModel = command;
            odbcManager.TableName = a.gv.꾂꽋();
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
            odbcManager.AddArgumentsValue(a.gv.꽼꽸(), competence);
            odbcManager.AddArgumentsValue(a.gv.꽫꾊(), employeeCode);
            // A missing row is inserted with 꽻꾖, and the method returns so the update below does
            // not also run.
            if (this._connection.GetDataTable(odbcManager, false).Rows.Count <= 0)
            {
                odbcManager = new ODBCManager();
                odbcManager.CommandModel = a.gv.꾂꼵();
                odbcManager.TableName = a.gv.꾂꽋();
                odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
                odbcManager.AddArgumentsValue(a.gv.꽼꽸(), competence);
                odbcManager.AddArgumentsValue(a.gv.꽫꾊(), employeeCode);
                odbcManager.AddArgumentsValue(a.gv.꼨꼟(), 0);
                odbcManager.AddArgumentsValue(a.gv.꽫꾓(), entry.꽻꾖);
                this._connection.ExecuteCommand(odbcManager, false);
                return;
            }
            // An existing row only has the zero-valued field reset; its other columns are left as
            // they are.
            odbcManager = new ODBCManager();
            odbcManager.CommandModel = a.gv.꾂꾐();
            odbcManager.TableName = a.gv.꾂꽋();
            odbcManager.AddArgumentsValue(a.gv.꼨꼟(), 0);
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
            odbcManager.AddArgumentsValue(a.gv.꽼꽸(), competence);
            odbcManager.AddArgumentsValue(a.gv.꽫꾊(), employeeCode);
            this._connection.ExecuteCommand(odbcManager, false);
        }

        /// <summary>
        /// Validate throws AggregateException when any check fails, so the save calls below run
        /// only for entries that passed every check.
        /// </summary>
        public void ImportEntry(PayrollEntry entry, int companyCode)
        {
            DateTime competence;
            string employeeCode;
            // Competence is always the first day of 꽻꽺's month; for example, a 꽻꽺 on the 20th of a
            // month becomes the 1st of that month.
            competence = new DateTime(entry.꽻꽺.Year, entry.꽻꽺.Month, 1);
            // The first tuple item is not used here, since a failed validation has already thrown;
            // only the employee code is kept.
            var (valid, employee) = Validate(entry, companyCode);
            employeeCode = employee;
            // Runs in a fixed order: the company-month row, then the employee-month row, then the
            // entry and its dates.
            SaveCompetence(companyCode, competence, entry);
            SaveEmployeeCompetence(companyCode, int.Parse(employeeCode), competence, entry);
            SaveEntry(entry, companyCode, int.Parse(employeeCode), competence);
        }

        /// <summary>
        /// Upsert keyed by company, competence, employee and the event code 꽻꼞; both branches then
        /// call SaveEntryDates.
        /// </summary>
        public void SaveEntry(PayrollEntry entry, int companyCode, int employeeCode, DateTime competence)
        {
            string command = String.Empty;
            ODBCManager odbcManager;

            command = a.gv.꾂꽪();
            odbcManager = new ODBCManager();
            odbcManager.CommandModel = command;
            odbcManager.TableName = a.gv.꾂꼰();
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
            odbcManager.AddArgumentsValue(a.gv.꽼꽸(), competence);
            odbcManager.AddArgumentsValue(a.gv.꽫꾊(), employeeCode);
            odbcManager.AddArgumentsValue(a.gv.꾂꾃(), entry.꽻꼞);
            // No existing row leads to an insert that stores 꽻꼢, the operation type 꽥꽀 and 꽻꾖.
            if (this._connection.GetDataTable(odbcManager, false).Rows.Count <= 0)
            {
                command = a.gv.꾂꽩();
                odbcManager = new ODBCManager();
                odbcManager.CommandModel = command;
                odbcManager.TableName = a.gv.꾂꼰();
                odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
                odbcManager.AddArgumentsValue(a.gv.꽼꽸(), competence);
                odbcManager.AddArgumentsValue(a.gv.꽫꾊(), employeeCode);
                odbcManager.AddArgumentsValue(a.gv.꾂꾃(), entry.꽻꼞);
                odbcManager.AddArgumentsValue(a.gv.꼪(), entry.꽻꼢);
                odbcManager.AddArgumentsValue(a.gv.꼨꼟(), 0);
                odbcManager.AddArgumentsValue(a.gv.꾂꼠(), entry.꽥꽀);
                odbcManager.AddArgumentsValue(a.gv.꽫꾓(), entry.꽻꾖);
                this._connection.ExecuteCommand(odbcManager, false);
                // Dates are saved only after the entry row exists.
                this.SaveEntryDates(entry, companyCode, employeeCode);
                return;
            }
            // The update rewrites 꽻꼢, the operation type and the zero value; 꽻꾖 keeps the value
            // from the insert.
            command = a.gv.꾂꽍();
            odbcManager = new ODBCManager();
            odbcManager.CommandModel = command;
            odbcManager.TableName = a.gv.꾂꼰();
            odbcManager.AddArgumentsValue(a.gv.꼨꼟(), 0);
            odbcManager.AddArgumentsValue(a.gv.꼪(), entry.꽻꼢);
            odbcManager.AddArgumentsValue(a.gv.꾂꼠(), entry.꽥꽀);
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
            odbcManager.AddArgumentsValue(a.gv.꽼꽸(), competence);
            odbcManager.AddArgumentsValue(a.gv.꽫꾊(), employeeCode);
            odbcManager.AddArgumentsValue(a.gv.꾂꾃(), entry.꽻꼞);
            this._connection.ExecuteCommand(odbcManager, false);
            this.SaveEntryDates(entry, companyCode, employeeCode);
        }

        /// <summary>
        /// Adds only dates not already stored for this company, 꽻꽺 value, employee and event code;
        /// it never removes dates.
        /// </summary>
        public void SaveEntryDates(PayrollEntry entry, int companyCode, int employeeCode)
        {
            
            // Delete operations write no dates.
            if (entry.꽥꽀.Equals(atendimento.Transmissao.Threads.Folha.Rubricas.Enum.OperationTypeEnum.Delete))
                return;

            string command = a.gv.꾂꼴();
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.CommandModel = command;
            odbcManager.TableName = a.gv.꾂꽗();
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
            odbcManager.AddArgumentsValue(a.gv.꽼꽸(), entry.꽻꽺);
            odbcManager.AddArgumentsValue(a.gv.꽫꾊(), employeeCode);
            odbcManager.AddArgumentsValue(a.gv.꾂꾃(), entry.꽻꼞);
            // The lookup uses entry.꽻꽺 as given, not the first-of-month competence used by the
            // other save methods.
            DataTable dataTable = this._connection.GetDataTable(odbcManager, false);
            List<DateTime> existingDates = new List<DateTime>();
            foreach (DataRow dataRow in dataTable.Rows)
            {
                existingDates.Add(Convert.ToDateTime(dataRow[a.gv.꾂꽮()].ToString()));
            }
            // Duplicate dates in the entry are collapsed, and a null date list inserts nothing.
            // For example, stored dates {5th} and entry dates {5th, 9th, 9th} insert only the 9th.
            foreach (DateTime date in entry?.꽻꾏?.Distinct().Where(d => !existingDates.Contains(d)) ?? new List<DateTime>())
            {
                command = a.gv.꾂꽣();
                odbcManager = new ODBCManager();
                odbcManager.CommandModel = command;
                odbcManager.TableName = a.gv.꾂꽗();
                odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
                odbcManager.AddArgumentsValue(a.gv.꽼꽸(), entry.꽻꽺);
                odbcManager.AddArgumentsValue(a.gv.꽫꾊(), employeeCode);
                odbcManager.AddArgumentsValue(a.gv.꾂꾃(), entry.꽻꼞);
                odbcManager.AddArgumentsValue(a.gv.꾂꽮(), date);
                odbcManager.AddArgumentsValue(a.gv.꽫꾓(), entry.꽻꾖);
                this._connection.ExecuteCommand(odbcManager, false);
            }
        }

        /// <summary>
        /// Looks up the company by document and returns its code.
        /// </summary>
        public int GetCompanyCode(string document)
        {
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.CommandModel = a.gv.꾂꽃();
            odbcManager.TableName = a.gv.꽦꾀();
            odbcManager.AddArgumentsValue(a.gv.꼨꽣(), document);
            DataTable dataTable = this._connection.GetDataTable(odbcManager, false);
            // A missing company throws a plain Exception, which ProcessDocument logs without
            // confirming the entry.
            if (dataTable.Rows.Count == 0)
            {
                throw new Exception(a.gv.꾂꽦());
            }
            // Only the first row is read, even when more than one row matches.
            return Convert.ToInt32(dataTable.Rows[0][a.gv.꽷()].ToString());
        }

        /// <summary>
        /// Runs every check before failing, so one AggregateException reports all failed checks
        /// together, not just the first one.
        /// </summary>
        public Tuple<bool, string> Validate(PayrollEntry entry, int companyCode)
        {
            List<Tuple<bool, string>> results = new List<Tuple<bool, string>>();
            results.Add(this.ValidateEvent(entry.꽻꾎, entry.꽻꼞.ToString(), entry.꽻꽺, companyCode));
            var (found, employeeCode) = this.FindEmployee(companyCode, entry.꽻꾌, entry.꽻꽺, entry.꽻꼤, entry.꽻꽙.ToString(), entry.꽻꾀);
            results.Add(new Tuple<bool, string>(found, employeeCode));
            results.Add(this.ValidateDates(entry));
            // The deletion check needs a numeric employee code, so it runs only when FindEmployee
            // found a row.
            if (found)
            {
                results.Add(this.ValidateDeletion(entry, companyCode, int.Parse(employeeCode)));
            }
            // Example: an unknown event and dates outside the month together produce an
            // AggregateException with two inner exceptions.
            if (results.Any(result => !result.Item1))
            {
                throw new AggregateException(results
                    .Where(result => !result.Item1)
                    .Select(result => new Exception(result.Item2)));
            }
            return new Tuple<bool, string>(true, employeeCode);
        }

        /// <summary>
        /// A null or empty date list passes.
        /// </summary>
        public Tuple<bool, string> ValidateDates(PayrollEntry entry)
        {
            // Nothing to check, so the entry is treated as valid.
            if (entry.꽻꾏 == null || !entry.꽻꾏.Any<DateTime>())
            {
                return new Tuple<bool, string>(true, a.gv.꾂꽎());
            }
            // Returns on the first bad date, so only one date error is ever reported.
            foreach (DateTime dateTime in entry.꽻꾏)
            {
                if (dateTime <= new DateTime(1900, 1, 1))
                {
                    return new Tuple<bool, string>(false, string.Format(a.gv.꾂꽼(), entry.꽻꼞)); 
                }
                // A date passes only when its month and year match 꽻꽺; for example, with 꽻꽺 in
                // March, a March date passes and an April date fails.
                if (dateTime.Month == entry.꽻꽺.Month && dateTime.Year == entry.꽻꽺.Year)
                {
                    continue; 
                }
                
                return new Tuple<bool, string>(false, a.gv.꾂꽵() + dateTime.ToString(a.gv.꾈꽽()) + a.gv.꾂꼹() + entry.꽻꽺.ToString(a.gv.꾃꽙()) + a.gv.꼻꽊());
            }

            return new Tuple<bool, string>(true, a.gv.꾂꼺());
            
        }

        /// <summary>
        /// Non-delete operations always pass; a delete passes only when a matching entry row
        /// already exists.
        /// </summary>
        public Tuple<bool, string> ValidateDeletion(PayrollEntry entry, int companyCode, int employeeCode)
        {
            if (!entry.꽥꽀.Equals(atendimento.Transmissao.Threads.Folha.Rubricas.Enum.OperationTypeEnum.Delete))
            {
                return new Tuple<bool, string>(true, a.gv.꾂꼥());
            }
            string command = a.gv.꾂꼦();
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.CommandModel = command;
            odbcManager.TableName = a.gv.꾂꼰();
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
            odbcManager.AddArgumentsValue(a.gv.꽫꾊(), employeeCode);
            odbcManager.AddArgumentsValue(a.gv.꾂꾃(), entry.꽻꼞);
            // The month key is built as the first day of 꽻꽺's month, matching the competence that
            // SaveEntry writes.
            odbcManager.AddArgumentsValue(a.gv.꽼꽸(), new DateTime(entry.꽻꽺.Year, entry.꽻꽺.Month, 1));
            DataTable dataTable = this._connection.GetDataTable(odbcManager, false);
            // No matching row means there is nothing to delete, which fails validation with the
            // event code in the message.
            if (dataTable == null || dataTable.Rows.Count <= 0)
            {
                return new Tuple<bool, string>(false, string.Format(a.gv.꾂꽆(), entry.꽻꼞));
            }
            return new Tuple<bool, string>(true, a.gv.꾂꽏());
        }

        /// <summary>
        /// Returns true with the employee code from the first eligible row, or false with a
        /// message; it throws only when all three lookup keys are missing.
        /// </summary>
        public Tuple<bool, string> FindEmployee(int companyCode, string registration, DateTime competence, string document = null, string alternativeKey = null, DateTime referenceDate = default(DateTime))
        {
            // At least one of document, alternativeKey or a non-default referenceDate is required.
            if (string.IsNullOrWhiteSpace(document) && string.IsNullOrWhiteSpace(alternativeKey) && referenceDate == default(DateTime))
            {
                throw new Exception(a.gv.꾂꾑());
            }
            ODBCManager odbcManager = new ODBCManager();
            // A non-blank document selects the document-based filter, and the other two keys are
            // then not sent; otherwise alternativeKey and referenceDate are used.
            string filter = string.IsNullOrWhiteSpace(document) ? a.gv.꾂꾊() : a.gv.꾂꼱();
            odbcManager.CommandModel = a.gv.꾂꽟() + filter + a.gv.꾂꽌();
            odbcManager.TableName = a.gv.꼲꽭();
            if (string.IsNullOrWhiteSpace(document))
            {
                odbcManager.AddArgumentsValue(a.gv.꾂꼫(), alternativeKey);
                odbcManager.AddArgumentsValue(a.gv.꼻꾔(), referenceDate);
            }
            else
            {
                odbcManager.AddArgumentsValue(a.gv.꾂꽤(), document);
            }
            odbcManager.AddArgumentsValue(a.gv.꽷(), companyCode);
            odbcManager.AddArgumentsValue(a.gv.꽫꾀(), registration);
            DataTable dataTable = this._connection.GetDataTable(odbcManager, false);
            // No rows returns a failure that names the registration and the company.
            if (dataTable.Rows.Count == 0)
            {
                return new Tuple<bool, string>(false, string.Format(a.gv.꾂꾂(), registration, companyCode));
            }
            // Rows are checked in the order returned, and the first eligible row wins.
            foreach (DataRow dataRow in dataTable.Rows)
            {
                string situation = dataRow[a.gv.꾂꽖()].ToString();
                string dateColumn = null;
                // The situation value picks which date column decides eligibility; situations not
                // matched here leave dateColumn null, and the row is accepted as is.
                if (situation == a.gv.꽰꽟())
                {
                    dateColumn = a.gv.꾂꽢();
                }
                else if (situation == a.gv.꾂꾔() || situation == a.gv.꽰꼱())
                {
                    dateColumn = a.gv.꾂꾋();
                }
                else if (situation == a.gv.꽰꾊())
                {
                    dateColumn = a.gv.꾂꽐();
                }
                else if (situation == a.gv.꼛() || situation == a.gv.꽷꽡())
                {
                    dateColumn = a.gv.꼻꾔();
                }

                // A row whose chosen date column is empty is skipped.
                if (dateColumn != null)
                {
                    if (string.IsNullOrEmpty(dataRow[dateColumn].ToString()))
                    {
                        continue;
                    }
                    DateTime date = Convert.ToDateTime(dataRow[dateColumn]);
                    // The row is skipped when the competence comes before the start of that date's
                    // month; for example, a date in June skips a May competence and accepts a June
                    // one.
                    if (competence < new DateTime(date.Year, date.Month, 1))
                    {
                        continue;
                    }
                }

                // Returns the row's code as text; callers pass it to int.Parse.
                return new Tuple<bool, string>(true, dataRow[a.gv.꽫꾊()].ToString());
            }
            // Reached when rows exist but none is eligible, which is a different message from the
            // no-rows case.
            return new Tuple<bool, string>(false, a.gv.꾂꼾() + registration + a.gv.꾂꼩());
        }

        /// <summary>
        /// Checks, in order, the competence, that an event row exists, then the row's start date
        /// and an optional end date; only the first row is used.
        /// </summary>
        public Tuple<bool, string> ValidateEvent(string document, string eventCode, DateTime competence, int companyCode)
        {
            // Both date checks below compare against this first day of the competence month.
            DateTime firstDay = new DateTime(competence.Year, competence.Month, 1);
            ODBCManager odbcManager = new ODBCManager();
            odbcManager.CommandModel = a.gv.꾂꼘();
            odbcManager.TableName = a.gv.꾂꼣();
            odbcManager.AddArgumentsValue(a.gv.꼨꽣(), document);
            odbcManager.AddArgumentsValue(a.gv.꾂꾃(), eventCode);
            // The query runs before the competence check, so it also runs for an invalid
            // competence.
            DataTable dataTable = this._connection.GetDataTable(odbcManager, false);
            // A default competence, or one on or before the first day of 1900, fails before the
            // row is examined.
            if (competence == default(DateTime) || competence <= new DateTime(1900, 1, 1))
            {
                return new Tuple<bool, string>(false, a.gv.꾂꼮());
            }
            if (dataTable.Rows.Count <= 0)
            {
                return new Tuple<bool, string>(false, string.Format(a.gv.꾂꾗(), eventCode, companyCode));
            }
            // An empty start column fails with its own message, separate from a start that can't
            // be parsed.
            if (string.IsNullOrEmpty(dataTable.Rows[0][a.gv.꾂꽯()].ToString()))
            {
                return new Tuple<bool, string>(false, string.Format(a.gv.꾂꽻(), companyCode));
            }
            DateTime dateTime;
            // Fails when the start can't be parsed or its month begins after the competence month;
            // a start later in the same month still passes.
            if (!DateTime.TryParse(dataTable.Rows[0][a.gv.꾂꽯()].ToString(), out dateTime) || new DateTime(dateTime.Year, dateTime.Month, 1) > firstDay)
            {
                return new Tuple<bool, string>(false, string.Format(a.gv.꾂꽥(), companyCode));
            }
            // The end date is checked only when it is present and the flag column matches the
            // value compared here.
            if (!string.IsNullOrEmpty(dataTable.Rows[0][a.gv.꾂꽸()].ToString()) && a.gv.꽍꽒().Equals(dataTable.Rows[0][a.gv.꾂꼚()].ToString()))
            {
                DateTime dateTime2;
                // The end is widened to the last day of its month; for example, an end in February
                // fails a March competence but passes a February one.
                if (!DateTime.TryParse(dataTable.Rows[0][a.gv.꾂꽸()].ToString(), out dateTime2) || new DateTime(dateTime2.Year, dateTime2.Month, DateTime.DaysInMonth(dateTime2.Year, dateTime2.Month)) < firstDay)
                {
                    return new Tuple<bool, string>(false, string.Format(a.gv.꾂꽹(), companyCode));
                }
            }
            // Reaching this line means every event check passed.
            return new Tuple<bool, string>(true, a.gv.꾂꽜());
        }
    }
}
