/*
 * Polls on a worker thread to ask a remote API whether the company stored in the local database is
 * blocked, and stops or restarts the host's web sockets based on the answer. Run receives the host
 * as its thread state and creates the Sybase connection through Connect when the field is null.
 * Each pass runs one check, disconnects, then sleeps for the registry-configured interval until
 * the shared cancellation token is signalled. IsCompanyBlocked chains GetCompanyId, SendRequest
 * and, on a 406 reply, RegisterBlock. Any exception inside that chain is reported as not blocked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;
using atendimento.Domain;
using TorreTro.Core;
using TorreTro.Persistence;
using TorreTro.Resources;

namespace TorreTro
{
    class CompanyBlockMonitor
    {
        private const string CompanyBlockedPath = "/api/dominio/integration/v2/companies/{0}/check-redis-company-blocked";

        public const int DefaultIntervalMinutes = 10;

        /// <summary>
        /// Set only from the result of waiting on the cancellation token. Once true, Run's loop
        /// ends after the current pass.
        /// </summary>
        private bool stopped;
        private bool Stopped
        {
            get { return stopped; }
            set { stopped = value; }
        }


        /// <summary>
        /// True from the start of Run until it leaves, including an exceptional exit, because Run
        /// resets it in a finally block.
        /// </summary>
        private bool running;
        public bool IsRunning
        {
            get { return running; }
            set { running = value; }
        }


        /// <summary>
        /// Created by Connect when null. The validator is built on this same connection, so the two
        /// stay paired.
        /// </summary>
        private MultiConexaoSybase connection;
        private global::꽀.IntegrationWorkerManager host;
        private EnvironmentValidator validator;
        private CancellationTokenSource cancellation;
        private HttpRequestFactory requestFactory = new HttpRequestFactory();

        /// <summary>
        /// The token source is shared with the caller; cancelling it wakes Wait early and ends the
        /// loop.
        /// </summary>
        public CompanyBlockMonitor(CancellationTokenSource cancellation)
        {
            this.cancellation = cancellation;
        }

        /// <summary>
        /// Opens the connection with the service's data source name, marks whether it runs in a
        /// data center, and then builds the validator on it. CanCheck needs the validator, so this
        /// call must come first.
        /// </summary>
        private void Connect()
        {
            connection = new MultiConexaoSybase();
            connection.IsDataCenter = global::꽀.EventLogServico.DataCenter;
            connection.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), Texts.BlockCheckConnectionName());
            validator = new EnvironmentValidator(connection);
        }

        /// <summary>
        /// Closes the connection only if one was ever created; before the first Connect it does
        /// nothing.
        /// </summary>
        private void Disconnect()
        {
            if (connection != null)
            {
                connection.Desconectar();
            }
        }

        /// <summary>
        /// Reads the interval in minutes from a value under HKLM subkeys. A missing key, a missing
        /// value or text that is not an integer all fall back to DefaultIntervalMinutes; for
        /// example a stored "15" gives 15 and "abc" gives 10.
        /// </summary>
        public int GetIntervalMinutes()
        {
            int minutes = DefaultIntervalMinutes;
            try
            {
                // OpenSubKey returns null for a missing key, so a missing intermediate key throws
                // into the outer catch, while a missing last key just leaves the default.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(Texts.RegistrySoftwareKey()).OpenSubKey(Texts.RegistryVendorKey()).OpenSubKey(Texts.RegistryServiceKey());
                if (key != null)
                {
                    try
                    {
                        minutes = int.Parse(key.GetValue(Texts.BlockCheckIntervalValue()).ToString());
                    }
                    catch
                    {
                        minutes = DefaultIntervalMinutes;
                    }
                }
            }
            catch
            {
                minutes = DefaultIntervalMinutes;
            }
            return minutes;
        }

        /// <summary>
        /// Thread entry point. state must be the host manager, otherwise the cast throws before
        /// IsRunning is set. The thread id and name are registered with the host's environment
        /// manager before the loop starts.
        /// </summary>
        public void Run(object state)
        {
            try
            {
                this.host = (global::꽀.IntegrationWorkerManager)state;
                this.IsRunning = true;
                int threadId = 꽷.ThreadNameRegistry.GetCurrentThreadId();
                this.host.EnvironmentManager.TryRegister(threadId, Thread.CurrentThread.Name);
                while (!this.Stopped)
                {
                    if (this.connection == null)
                    {
                        this.Connect();
                    }

                    // The license is checked only when integration is enabled, by short-circuit
                    // evaluation. When either check fails, the web sockets are left as they are
                    // for this pass.
                    if (this.CanCheck() && this.validator.IsLicenseActive())
                    {
                        // A blocked company stops the web sockets; any other result, including
                        // errors reported as not blocked, restarts them.
                        if (this.IsCompanyBlocked())
                        {
                            this.host.StopWebSockets();
                        }
                        else
                        {
                            this.host.RestartWebSockets();
                        }
                    }
                    // The connection is closed on every pass, even when no check ran. The interval
                    // is read again each time, so a registry change applies from the next wait.
                    this.Disconnect();
                    this.Wait(this.GetIntervalMinutes());
                }
            }
            finally
            {
                this.IsRunning = false;
            }
        }

        /// <summary>
        /// Blocks for the given minutes or until cancellation. WaitOne returns true only when the
        /// token is signalled, which sets Stopped; a full 10-minute timeout returns false and the
        /// loop repeats.
        /// </summary>
        private void Wait(int minutes)
        {
            if (this.Stopped)
            {
                return;
            }
            TimeSpan delay = TimeSpan.FromMinutes(minutes);
            this.Stopped = cancellation.Token.WaitHandle.WaitOne(delay);
        }

        /// <summary>
        /// Turns the company id into text, strips the Texts.Dash() text and uppercases it, then
        /// queries the block endpoint for that id.
        /// </summary>
        private bool IsCompanyBlocked()
        {
            bool blocked = false;
            string companyId = Texts.Empty();

            try
            {
                companyId = this.GetCompanyId().ToString();
                companyId = companyId.Replace(Texts.Dash(), Texts.Empty()).ToUpper();
                // When the id text equals Texts.Empty(), a not-found entry is logged on the
                // current connection and the result stays false.
                if (!companyId.Equals(Texts.Empty()))
                {
                    string resource = string.Format(Texts.CompanyBlockedPathFormat(), companyId);
                    // SendRequest hands the raw response back in the Retorno's objetoAdicional
                    // field, and the status code is checked here.
                    RespostaHttp response = (RespostaHttp)this.SendRequest(ApiSettings.BaseAddress, RequisicaoHttp.EMethod.GET, resource).objetoAdicional;
                    HttpStatusCode statusCode = response.ObterStatus();
                    // For the success codes listed, the company is blocked only when the body text
                    // equals Texts.TrueText().
                    if (statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Created || statusCode == HttpStatusCode.Accepted || statusCode == HttpStatusCode.NoContent)
                    {
                        blocked = response.ObterConteudo().ToString().Equals(Texts.TrueText());
                    }
                    else if (statusCode == HttpStatusCode.NotAcceptable)
                    {
                        blocked = response.ObterConteudo().Equals(Texts.TrueText());
                        this.RegisterBlock();
                    }
                    else
                    {
                        blocked = false;
                    }
                }
                else
                {
                    global::꽀.EventLogServico.IncluirLog(Texts.CompanyNotFoundMessage(), Thread.CurrentThread.Name, Texts.BlockCheckLogTitle(), Texts.Empty(), this.connection);
                }
            }
            catch
            {
                blocked = false;
            }
            return blocked;
        }

        /// <summary>
        /// Upserts the block record: it selects existing rows, then runs the update command when
        /// any row exists or the insert command otherwise, both with status argument 3.
        /// MessageBox.Show blocks this monitor thread until the message is dismissed.
        /// </summary>
        private void RegisterBlock()
        {
            string sql = Queries.SelectCompanyBlock();
            ODBCManager query = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = Texts.CompanyBlockTable()
            };
            using (DataSet dataSet = this.connection.GetDataSet(query))
            {
                ODBCManager command = new ODBCManager();
                if (dataSet.Tables[Texts.CompanyBlockTable()].Rows.Count > 0)
                {
                    command.CommandModel = Texts.UpdateCompanyBlockCommand();
                }
                else
                {
                    command.CommandModel = Texts.InsertCompanyBlockCommand();
                }
                command.AddArgumentsValue(Texts.BlockStatusArgument(), 3);
                this.connection.ExecuteCommand(command, false);
            }
            MessageBox.Show(Texts.CompanyBlockedMessage());
        }

        /// <summary>
        /// Reads the company id from the first row matched by a session-company filter with Id 1.
        /// Returns null when no row matches or any step throws; the exception message goes to the
        /// console.
        /// </summary>
        public Guid? GetCompanyId()
        {
            Guid? companyId;

            companyId = null;
            try
            {
                ODBCManager query;
                new ConnectionInitializer(this.connection);
                atendimento.AtendimentoOnvio.Custos.Banco.DadosSessaoCompany filter = new atendimento.AtendimentoOnvio.Custos.Banco.DadosSessaoCompany
                {
                    Id = 1
                };
                string sql = filter.BuildSelect(true);
                List<PredicateValue> predicates = filter.Parameters;
                query = new ODBCManager
                {
                    CommandModel = sql.ToString(),
                    TableName = Texts.CompanyTable()
                };
                // Each parameter produced by BuildSelect is bound onto the query in list order.
                predicates.ForEach(predicate =>
                {
                    query.AddArgumentsValue(predicate.Predicate, predicate.Value);
                });
                using (DataTable table = this.connection.GetDataTable(query, false))
                {
                    if (table.Rows.Count > 0)
                    {
                        atendimento.AtendimentoOnvio.Custos.Banco.DadosSessaoCompany company = new atendimento.AtendimentoOnvio.Custos.Banco.DadosSessaoCompany();
                        company.LoadFromRow(table.Rows[0]);
                        companyId = company.CompanyId;
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
                companyId = null;
            }
            return companyId;
        }

        /// <summary>
        /// Sends one request with a UTF-8 charset, the configured proxy and a JSON content type.
        /// Any response, whatever its status, yields a successful Retorno carrying it; only a
        /// thrown exception yields a failed Retorno with a prefixed message.
        /// </summary>
        public atendimento.Retorno SendRequest(string baseAddress, RequisicaoHttp.EMethod method, string resource = "")
        {
            atendimento.Retorno result;

            try
            {
                RequisicaoHttp request = this.requestFactory.Create(baseAddress, resource, method, null);
                request.DefinirCharset(System.Text.Encoding.UTF8.BodyName);
                request.DefinirProxy(ConfiguracaoProxy.Obter());
                request.DefinirTipoConteudo(Texts.JsonContentType());
                RespostaHttp response = request.Executar(Texts.Empty());
                result = new atendimento.Retorno(true);
                result.objetoAdicional = response;
            }
            catch (Exception e)
            {
                result = new atendimento.Retorno(false, Texts.RequestErrorPrefix() + e.Message);
            }

            return result;
        }

        /// <summary>
        /// Gate for each pass: true when the validator reports integration enabled. The validator
        /// must already exist.
        /// </summary>
        private bool CanCheck()
        {
            return this.validator.IsIntegrationEnabled();
        }
    }
}
