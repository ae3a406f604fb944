/*
 * Periodically fetches this office's Onvio status from a remote service, stores it in a local
 * table and reconfigures the host when the situation changes; each pass also refreshes two cached
 * flags for IRF and processes. Run takes the host as thread state, creates an OnvioIntegration
 * bound to the host and this monitor, then loops. Each pass connects, checks the database version,
 * and runs RequestStatus, ParseStatus, SaveStatus and ApplyEnvironment, followed by UpdateIrf and
 * UpdateProcesses. Requests carry a daily MD5 token that also depends on whether the server
 * address came from the registry. currentSituacao persists across passes, and cancelling the
 * shared token ends the loop.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;
using atendimento.Enums;
using atendimento.Domain;
using TorreTro.Core;
using TorreTro.Persistence;
using TorreTro.Resources;

namespace TorreTro
{
    public class OnvioStatusMonitor
    {
        /// <summary>
        /// Pass interval used when the registry sets none and DefaultInterval sees no pending work.
        /// </summary>
        private const int DefaultIntervalMinutes = 60;

        /// <summary>
        /// Shorter interval picked by DefaultInterval when not in an Onvio situation and the
        /// integration has pending work or pending sends.
        /// </summary>
        private const int ShortIntervalMinutes = 10;

        private const string App01Address = "https://app01.atendimento.example";
        private const string App04Address = "https://app04.atendimento.example";
        private const string App16Address = "https://app16.atendimento.example";

        private const string StatusCheckPath = "/api/v2/onvio/cliente/status/check";
        private const string StatusUpdatePath = "/api/v1/onvio/cliente/status/update";
        private const string NumeroSerieField = "numeroSerie";
        private const string SituacaoField = "situacao";
        private const string IrfCheckPath = "/api/v1/contabil/customer/irf/check";
        private const string ProcessesCheckPath = "/api/v1/contabil/customer/dominio-processos/check";

        private const string SerialNumberField = "serialNumber";
        /// <summary>
        /// Public, and also set by Wait from the cancellation token. When true, Wait returns at
        /// once and Run ends after the current pass.
        /// </summary>
        public bool StopRequested;

        /// <summary>
        /// Server selectors for GetServerAddress; they only choose which built-in default applies
        /// when the registry gives no address.
        /// </summary>
        private const int StatusServer = 1;

        private const int ProcessesServer = 4;

        private const int IrfServer = 16;

        /// <summary>
        /// True while Run executes; reset in Run's finally block.
        /// </summary>
        public bool IsRunning;

        /// <summary>
        /// When false, the next Wait skips its delay once and then turns the flag back on.
        /// </summary>
        private bool waitEnabled;
        private bool WaitEnabled
        {
            get { return waitEnabled; }
            set { waitEnabled = value; }
        }


        /// <summary>
        /// Records whether the last GetServerAddress call fell back to a built-in address.
        /// BuildToken folds this into the token, so the address must be resolved before the token
        /// is built, as SendGet's callers do by building the URL first.
        /// </summary>
        private bool usingDefaultAddress;
        private bool UsingDefaultAddress
        {
            get { return usingDefaultAddress; }
            set { usingDefaultAddress = value; }
        }


        /// <summary>
        /// A single connection object for the monitor's lifetime, opened at the start of each pass
        /// and closed at the end.
        /// </summary>
        private MultiConexaoSybase connection;
        private global::꽀.IntegrationWorkerManager host;
        /// <summary>
        /// Situation last applied to the host. It starts at the enum's zero value, which SaveStatus
        /// treats as unset and seeds from the stored row.
        /// </summary>
        private atendimento.DadosEscritorio.Situacao currentSituacao;
        /// <summary>
        /// Created in Run. DefaultInterval relies on it, so the interval can only be computed after
        /// Run has started.
        /// </summary>
        private OnvioIntegration integration;
        /// <summary>
        /// Log group that Connect rebinds to the connection on every pass.
        /// </summary>
        private global::꽀.LogGrupo logger;
        private CancellationTokenSource cancellation;

        /// <summary>
        /// The connection object exists from construction but stays closed until Connect.
        /// </summary>
        public OnvioStatusMonitor(CancellationTokenSource cancellation)
        {
            connection = new MultiConexaoSybase();
            this.StopRequested = false;
            this.IsRunning = false;
            this.WaitEnabled = true;
            
            logger = new global::꽀.LogGrupo();
            this.cancellation = cancellation;
        }

        /// <summary>
        /// Returns the registry address when the value exists and clears UsingDefaultAddress; that
        /// one value then serves all three servers. A missing intermediate key throws into the
        /// outer catch, and a missing value throws into the inner one; both pick a default by
        /// server: 4 gives the processes address, 16 the IRF address and anything else the status
        /// address.
        /// </summary>
        private string GetServerAddress(int server = StatusServer)
        {
            this.UsingDefaultAddress = true;
            string address = Texts.DefaultStatusAddress();
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(Texts.RegistrySoftwareKey()).OpenSubKey(Texts.RegistryVendorKey()).OpenSubKey(Texts.RegistryOnvioKey());
                if (key != null)
                {
                    try
                    {
                        address = key.GetValue(Texts.OnvioAddressValue()).ToString();
                        this.UsingDefaultAddress = false;
                    }
                    catch
                    {
                        switch (server)
                        {
                            case ProcessesServer:
                                address = Texts.DefaultProcessesAddress();
                                break;
                            case IrfServer:
                                address = Texts.DefaultIrfAddress();
                                break;
                            default:
                                address = Texts.DefaultStatusAddress();
                                break;
                        }
                    }
                }
            }
            catch
            {
                switch (server)
                {
                    case ProcessesServer:
                        address = Texts.DefaultProcessesAddress();
                        break;
                    case IrfServer:
                        address = Texts.DefaultIrfAddress();
                        break;
                    default:
                        address = Texts.DefaultStatusAddress();
                        break;
                }
            }
            return address;
        }

        /// <summary>
        /// Registry override for the pass interval. Missing keys or text that is not an integer
        /// fall back to DefaultInterval, which is computed up front even when the registry value
        /// wins.
        /// </summary>
        private int GetIntervalMinutes()
        {
            int minutes = this.DefaultInterval();
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(Texts.RegistrySoftwareKey()).OpenSubKey(Texts.RegistryVendorKey()).OpenSubKey(Texts.RegistryServiceKey());
                if (key != null)
                {
                    try
                    {
                        minutes = int.Parse(key.GetValue(Texts.OnvioIntervalValue()).ToString());
                    }
                    catch
                    {
                        minutes = this.DefaultInterval();
                    }
                }
            }
            catch
            {
                minutes = this.DefaultInterval();
            }
            return minutes;
        }

        /// <summary>
        /// Gives 10 minutes when the current situation is not an Onvio one and the integration
        /// reports pending work or pending sends; otherwise 60. In an Onvio situation the
        /// &amp;&amp; short-circuits, so neither pending check queries the database.
        /// </summary>
        private int DefaultInterval()
        {
            int minutes;
            if (!atendimento.DadosEscritorio.isOnvio(this.currentSituacao) && (this.integration.HasPendingWork(this.connection) || this.integration.HasPendingSend(this.connection)))
            {
                minutes = ShortIntervalMinutes;
            }
            else
            {
                minutes = DefaultIntervalMinutes;
            }
            return minutes;
        }

        /// <summary>
        /// Skips the delay once when WaitEnabled is false and re-arms it for later passes.
        /// Otherwise it blocks up to the interval, and a cancellation stores true in StopRequested.
        /// </summary>
        private void Wait(int minutes)
        {
            if (this.StopRequested)
            {
                return;
            }

            if (!this.WaitEnabled)
            {
                this.WaitEnabled = true;
                return;
            }

            TimeSpan delay = TimeSpan.FromMinutes(minutes);
            this.StopRequested = cancellation.Token.WaitHandle.WaitOne(delay);
        }

        /// <summary>
        /// Opens the connection, then rebinds the logger and the integration to it. Any exception
        /// returns false, so Run skips the pass's work but still disconnects and waits.
        /// </summary>
        private bool Connect()
        {
            try
            {
                this.connection.Conectar(global::꽀.FonteDadosServico.NomeConexao(), global::꼻.꼻꼟.꽀(), global::꼻.꼻꼟.꽫(), Texts.OnvioConnectionName());

                this.connection.IsDataCenter = global::꽀.EventLogServico.DataCenter;

                this.logger.DefinirConexao(this.connection);
                this.integration.SetLogger(this.logger);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Errors while closing are swallowed so the loop always reaches Wait.
        /// </summary>
        private void Disconnect()
        {
            try
            {
                this.connection.Desconectar();
            }
            catch
            {
            }
        }

        public void Run(object state)
        {
            try
            {
                this.host = (global::꽀.IntegrationWorkerManager)state;

                this.integration = new OnvioIntegration(this.host, this);

                this.IsRunning = true;
                atendimento.Retorno response;
                atendimento.DadosEscritorio status;
                int threadId = 꽷.ThreadNameRegistry.GetCurrentThreadId();
                this.host.EnvironmentManager.TryRegister(threadId, Thread.CurrentThread.Name);

                while (!this.StopRequested)
                {
                    // Nothing is fetched unless the connection opened and the database version is
                    // compatible.
                    if (this.Connect() && this.IsDatabaseUpdated())
                    {
                        response = this.RequestStatus();

                        if (response.sucesso)
                        {
                            status = this.ParseStatus(response.mensagem);
                            if (status != null)
                            {
                                // The parsed client code becomes the global serial number, which
                                // every later request appends to its URL.
                                atendimento.DadosSessao.isNumeroSerie = status.codigoCliente.ToString();
                            }
                        }
                        else
                        {
                            // A failed request leaves status null, so SaveStatus and
                            // ApplyEnvironment are both skipped.
                            status = null;
                        }


                        if (status != null)
                        {
                            response = this.SaveStatus(status);
                        }
                        // Here response holds SaveStatus's result whenever a status was parsed, so
                        // ApplyEnvironment runs only after a successful save.
                        if (response.sucesso && status != null)
                        {
                            this.ApplyEnvironment(status);
                        }
                        // The IRF and processes refreshes run on every connected pass, whatever
                        // the status outcome.
                        this.UpdateIrf();
                        this.UpdateProcesses();
                    }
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
        /// The URL is the status server address, the check path and the current serial number,
        /// joined without separators.
        /// </summary>
        private atendimento.Retorno RequestStatus()
        {
            return this.SendGet(this.GetServerAddress(StatusServer) + Texts.OnvioStatusCheckPath() + atendimento.DadosSessao.isNumeroSerie, RequisicaoHttp.EMethod.GET);
        }

        /// <summary>
        /// Same URL shape, built against the IRF server's address.
        /// </summary>
        private atendimento.Retorno RequestIrf()
        {
            return this.SendGet(this.GetServerAddress(IrfServer) + Texts.OnvioIrfCheckPath() + atendimento.DadosSessao.isNumeroSerie, RequisicaoHttp.EMethod.GET);
        }

        /// <summary>
        /// Same URL shape, built against the processes server's address.
        /// </summary>
        private atendimento.Retorno RequestProcesses()
        {
            return this.SendGet(this.GetServerAddress(ProcessesServer) + Texts.OnvioProcessesCheckPath() + atendimento.DadosSessao.isNumeroSerie, RequisicaoHttp.EMethod.GET);
        }

        /// <summary>
        /// Sets success and copies the body into mensagem only on HTTP 200. Other statuses and
        /// exceptions are logged and return the Retorno created by its parameterless constructor,
        /// so callers must check sucesso.
        /// </summary>
        private atendimento.Retorno SendGet(string url, RequisicaoHttp.EMethod method)
        {
            atendimento.Retorno result = new atendimento.Retorno();

            try
            {
                RequisicaoHttp request = new RequisicaoHttp(url, method);

                // The token is rebuilt for every request, so it follows the local date and the
                // address flag of this call.
                request.AdicionarCabecalho(Texts.TokenHeader(), this.BuildToken());
                request.DefinirProxy(ConfiguracaoProxy.Obter());
                RespostaHttp response = request.Executar(Texts.Empty());
                if (response.ObterStatus() == HttpStatusCode.OK)
                {
                    result.sucesso = true;
                    result.mensagem = response.ObterConteudo();
                }
                else
                {
                    this.logger.GravarLog(Texts.HttpErrorPrefix() + response.ObterDescricaoStatus() + Texts.Separator() + response.ObterConteudo(), 1, 0, SolutionCodes.None);
                }
            }
            catch (ExcecaoWeb e)
            {
                this.logger.GravarLog(e.Message.Replace(Texts.MessageTextToReplace(), Texts.MessageReplacement()), 1, 0, SolutionCodes.None);
            }
            catch (Exception e)
            {
                this.logger.GravarLog(Texts.OnvioRequestErrorPrefix() + e.Message, 1, 0, SolutionCodes.None);
            }
            return result;
        }

        /// <summary>
        /// Computes MD5 over three parts joined together: the MD5 of the seed text, today's date in
        /// the token format, and the lowercased address flag. bool.ToString gives "True" or
        /// "False", so the last part is "true" or "false".
        /// </summary>
        private string BuildToken()
        {
            return this.ComputeMd5(this.ComputeMd5(Texts.TokenSeed()) + DateTime.Today.ToString(Texts.TokenDateFormat()) + this.UsingDefaultAddress.ToString().ToLower());
        }

        /// <summary>
        /// Hashes the ASCII bytes of the text, so non-ASCII characters become '?' before hashing.
        /// BitConverter.ToString writes hyphen-separated byte pairs, which are stripped via
        /// Texts.Dash() and lowercased, so 16 hash bytes give 32 hex digits.
        /// </summary>
        private string ComputeMd5(string text)
        {
            string hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(text))).Replace(Texts.Dash(), Texts.Empty()).ToLower();
            }
            return hash;
        }

        /// <summary>
        /// XML-deserializes the status reply. On any failure it returns null and logs the error
        /// together with the raw content.
        /// </summary>
        private atendimento.DadosEscritorio ParseStatus(string content)
        {
            atendimento.DadosEscritorio status;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(atendimento.DadosEscritorio));
                status = (atendimento.DadosEscritorio)serializer.Deserialize(new MemoryStream(Encoding.Default.GetBytes(content)));
            }
            catch (Exception e)
            {
                status = null;
                this.logger.GravarLog(Texts.DeserializeErrorPrefix() + e.Message + Texts.DeserializeContentLabel() + content, 1, 0, SolutionCodes.None);
            }
            return status;
        }

        /// <summary>
        /// Same deserialize-or-null pattern, for the IRF reply.
        /// </summary>
        private atendimento.DadosRecolhimentoImpostoRetido ParseIrf(string content)
        {
            atendimento.DadosRecolhimentoImpostoRetido status;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(atendimento.DadosRecolhimentoImpostoRetido));
                status = (atendimento.DadosRecolhimentoImpostoRetido)serializer.Deserialize(new MemoryStream(Encoding.Default.GetBytes(content)));
            }
            catch (Exception e)
            {
                status = null;
                this.logger.GravarLog(Texts.DeserializeErrorPrefix() + e.Message + Texts.DeserializeContentLabel() + content, 1, 0, SolutionCodes.None);
            }
            return status;
        }

        /// <summary>
        /// Same deserialize-or-null pattern, for the processes permission reply.
        /// </summary>
        private atendimento.DadosTemPermissaoDominioProcessos ParseProcesses(string content)
        {
            atendimento.DadosTemPermissaoDominioProcessos status;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(atendimento.DadosTemPermissaoDominioProcessos));
                status = (atendimento.DadosTemPermissaoDominioProcessos)serializer.Deserialize(new MemoryStream(Encoding.Default.GetBytes(content)));
            }
            catch (Exception e)
            {
                status = null;
                this.logger.GravarLog(Texts.DeserializeErrorPrefix() + e.Message + Texts.DeserializeContentLabel() + content, 1, 0, SolutionCodes.None);
            }
            return status;
        }

        /// <summary>
        /// Loads the stored status rows and rewrites the kept row when its situation or serial
        /// differs from the fetched status. It then applies a changed situation to the host.
        /// Success is false on any exception, and otherwise follows ApplySituacao whenever that
        /// call is made.
        /// </summary>
        private atendimento.Retorno SaveStatus(atendimento.DadosEscritorio status)
        {
            StringBuilder sql = new StringBuilder();
            atendimento.Retorno result = new atendimento.Retorno();

            try
            {
                sql.Append(Texts.SelectAllFrom());
                sql.Append(Texts.StatusQueryTable());
                sql.Append(Texts.StatusQueryKey());
                sql.Append(Texts.StatusQueryFilter());
                ODBCManager query = new ODBCManager
                {
                    CommandModel = sql.ToString(),
                    TableName = Texts.StatusTableName()
                };
                DataTable table = this.connection.GetDataTable(query, false);
                try
                {
                    DataRow row;
                    int rowCount = table.Rows.Count;
                    switch (rowCount)
                    {
                        // With no stored row, a blank row is added and filled below, so the update
                        // inserts it.
                        case 0:
                            row = table.NewRow();
                            table.Rows.Add(row);
                            break;
                        case 1:
                            row = table.Rows[0];
                            break;
                        // With several rows, the first is kept and only other rows matching its
                        // serial are marked deleted.
                        default:
                            row = table.Rows[0];

                            foreach (DataRow duplicate in table.Select(Texts.SerialFilterPrefix() + row[Texts.SerialColumn()].ToString()))
                            {
                                if (duplicate == row)
                                {
                                    continue;
                                }
                                duplicate.Delete();
                            }

                            break;
                    }

                    atendimento.DadosEscritorio.Situacao savedSituacao;
                    // A blank stored situation counts as SemInformacao. A stored one seeds
                    // currentSituacao on the first pass, while it is still zero.
                    if (!string.IsNullOrEmpty(row[Texts.SituacaoColumn()].ToString()))
                    {
                        // Enum.Parse accepts either a member name or its numeric text; anything
                        // else throws into the outer catch.
                        savedSituacao = (atendimento.DadosEscritorio.Situacao)Enum.Parse(typeof(atendimento.DadosEscritorio.Situacao), row[Texts.SituacaoColumn()].ToString());
                        if (this.currentSituacao == 0)
                        {
                            this.currentSituacao = savedSituacao;
                        }
                    }
                    else
                    {
                        savedSituacao = atendimento.DadosEscritorio.Situacao.SemInformacao;
                    }

                    // Writes the row when either field differs. For example, an equal situation
                    // with a DBNull serial makes HasSerialChanged true and still forces a write.
                    if (savedSituacao != status.situacao || this.HasSerialChanged(row, status))
                    {
                        this.logger.GravarLog(Texts.StatusChangeFromLabel() + Convert.ToInt16(savedSituacao) + Texts.StatusChangeToLabel() + Convert.ToInt16(status.situacao) + Texts.StatusChangeSerialLabel() + ((row[Texts.SerialColumn()] != null) ? row[Texts.SerialColumn()].ToString() : Texts.NoSerialText()) + Texts.StatusChangeNewSerialLabel() + status.codigoCliente, 1, 0, SolutionCodes.None);

                        row[Texts.SerialColumn()] = status.codigoCliente;
                        row[Texts.SituacaoColumn()] = status.situacao;
                        this.connection.UpdateDataTable(table, query, false);
                        this.logger.GravarLog(Texts.StatusSavedMessage() + Convert.ToInt16(status.situacao).ToString(), 1, 0, SolutionCodes.None);
                        result.sucesso = true;
                    }
                    else
                    {
                        result.sucesso = true;
                    }

                    // The host is reconfigured whenever the applied situation differs from the
                    // fetched one, whether or not the row changed. currentSituacao only advances
                    // on success, so a failed apply is tried again next pass.
                    if (this.currentSituacao != status.situacao)
                    {
                        result.sucesso = this.ApplySituacao(status.situacao);
                        if (result.sucesso)
                        {
                            this.currentSituacao = status.situacao;
                        }
                    }
                }
                finally
                {
                    if (table != null)
                    {
                        table.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                result.sucesso = false;
                this.logger.GravarLog(Texts.StatusUpdateErrorPrefix() + e.Message, 1, 0, SolutionCodes.None);
            }
            return result;
        }

        /// <summary>
        /// True when the stored serial is null or DBNull, or when its integer value differs from
        /// codigoCliente. For example, stored 123 against client 123 gives false, while 124 gives
        /// true. A conversion error is logged and counted as unchanged.
        /// </summary>
        private bool HasSerialChanged(DataRow row, atendimento.DadosEscritorio status)
        {
            bool changed;
            try
            {
                object serial = row[Texts.SerialColumn()];
                if (serial != null && !(serial is DBNull))
                {
                    changed = !(Convert.ToInt32(serial) == status.codigoCliente);
                }
                else
                {
                    changed = true;
                }
            }
            catch (Exception e)
            {
                changed = false;
                this.logger.GravarLog(Texts.SerialCompareErrorPrefix() + e.Message, 1, 0, SolutionCodes.None);
            }
            return changed;
        }

        /// <summary>
        /// Acts only for situations where isReiniciarGrupos holds: it stops the host and, if the
        /// database version is still compatible, reinitialises it on this connection. The result is
        /// then whether initialisation returned Success; all other cases return true.
        /// </summary>
        private bool ApplySituacao(atendimento.DadosEscritorio.Situacao situacao)
        {
            bool applied = true;
            if (atendimento.DadosEscritorio.isReiniciarGrupos(situacao))
            {
                this.logger.GravarLog(Texts.StopServicesMessage() + Convert.ToInt16(situacao).ToString(), 1, 0, SolutionCodes.None);
                this.host.Stop();
                if (this.IsDatabaseUpdated())
                {
                    this.logger.GravarLog(Texts.RestartServicesMessage() + Convert.ToInt16(situacao).ToString(), 1, 0, SolutionCodes.None);
                    applied = this.host.Initialize(this.connection) == InitializationReturn.Success;
                }
            }
            return applied;
        }

        /// <summary>
        /// Compares the program and database versions through VerificaExecut; only
        /// VERSAO_COMPATIVEL counts as updated. The version text from the out parameter is
        /// discarded.
        /// </summary>
        private bool IsDatabaseUpdated()
        {
            string versaoBanco;
            return new atendimento.VerificaExecut(this.connection).CompararVersoes(false, out versaoBanco) == atendimento.VerificaExecut.VERSAO_COMPATIVEL;
        }

        /// <summary>
        /// Starts attendance in the integration only for the AmbienteAtendimento situation; other
        /// situations leave it untouched.
        /// </summary>
        private void ApplyEnvironment(atendimento.DadosEscritorio status)
        {
            if (status.situacao == atendimento.DadosEscritorio.Situacao.AmbienteAtendimento)
            {
                this.integration.StartAttendance();
            }
        }

        /// <summary>
        /// Caches the IRF message flag in a one-row table together with its last check time. The
        /// service is queried again when the row was never checked, when the stored status is the
        /// error value, or when it is the inactive value and at least 7 whole days have passed. For
        /// example, inactive and checked 6 days 23 hours ago sends no request.
        /// </summary>
        private void UpdateIrf()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(Texts.SelectFrom());
            sql.Append(Texts.IrfQueryTable());
            sql.Append(Texts.KeyFilterClause());
            sql.Append(Texts.IrfQueryFilter());
            ODBCManager query = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = Texts.IrfTableName()
            };
            DataTable table = this.connection.GetDataTable(query, false);
            try
            {
                DataRow row;
                if (table.Rows.Count == 0)
                {
                    row = table.NewRow();
                    table.Rows.Add(row);
                }
                else
                {
                    row = table.Rows[0];
                }
                DateTime? lastCheck;
                if (row[Texts.LastCheckColumn()].ToString() == Texts.Empty())
                {
                    lastCheck = null;
                }
                else
                {
                    lastCheck = new DateTime?(DateTime.Parse(row[Texts.LastCheckColumn()].ToString()));
                }

                if (lastCheck == null || ((DateTime.Now.Subtract(lastCheck.Value).Days >= 7 && row[Texts.IrfStatusColumn()].ToString().Equals(Texts.InactiveValue())) || row[Texts.IrfStatusColumn()].ToString().Equals(Texts.ErrorValue())))
                {
                    try
                    {
                        // A failed request or parse leaves irf null, so reading showMessage throws
                        // and the error value is stored, which forces a retry next pass.
                        atendimento.Retorno response = this.RequestIrf();
                        atendimento.DadosRecolhimentoImpostoRetido irf = this.ParseIrf(response.mensagem);
                        row[Texts.IrfStatusColumn()] = irf.showMessage;
                    }
                    catch
                    {
                        row[Texts.IrfStatusColumn()] = Texts.ErrorValue();
                    }
                    row[Texts.LastCheckColumn()] = DateTime.Now;
                }
                // The table is written back on every call, even when nothing changed.
                this.connection.UpdateDataTable(table, query, false);
            }
            finally
            {
                if (table != null)
                {
                    table.Dispose();
                }
            }
        }

        /// <summary>
        /// Does nothing when the settings row's processes option equals the inactive value.
        /// Otherwise it works like UpdateIrf with a one-day period, except that a stored active
        /// value is never checked again and a failure stores -1. For example, inactive and checked
        /// 30 hours ago gives Days = 1, so a request is sent.
        /// </summary>
        private void UpdateProcesses()
        {
            StringBuilder sql = new StringBuilder();

            bool disabled = false;
            sql.Append(Texts.SelectFrom());
            sql.Append(Texts.SettingsQueryTable());
            sql.Append(Texts.SettingsQueryKey());
            sql.Append(Texts.SettingsQueryFilter());
            ODBCManager settingsQuery = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = Texts.SettingsTableName()
            };
            using (DataTable settings = this.connection.GetDataTable(settingsQuery, false))
            {
                if (settings.Rows.Count > 0)
                {
                    DataRow settingsRow = settings.Rows[0];
                    disabled = settingsRow[Texts.ProcessesOptionColumn()].ToString().Equals(Texts.InactiveValue());
                }
            }
            // Clears the builder so the second query starts empty.
            sql.Length = 0;
            if (!disabled)
            {
                sql.Append(Texts.SelectFrom());
                sql.Append(Texts.ProcessesQueryTable());
                sql.Append(Texts.KeyFilterClause());
                sql.Append(Texts.ProcessesQueryFilter());
                ODBCManager query = new ODBCManager
                {
                    CommandModel = sql.ToString(),
                    TableName = Texts.ProcessesTableName()
                };
                DataTable table = this.connection.GetDataTable(query, false);
                try
                {
                    DataRow row;
                    if (table.Rows.Count == 0)
                    {
                        row = table.NewRow();
                        table.Rows.Add(row);
                    }
                    else
                    {
                        row = table.Rows[0];
                    }
                    DateTime? lastCheck;
                    if (row[Texts.LastCheckColumn()].ToString() == Texts.Empty())
                    {
                        lastCheck = null;
                    }
                    else
                    {
                        lastCheck = new DateTime?(DateTime.Parse(row[Texts.LastCheckColumn()].ToString()));
                    }
                    if (!row[Texts.ProcessesStatusColumn()].ToString().Equals(Texts.ActiveValue()) && (lastCheck == null || ((DateTime.Now.Subtract(lastCheck.Value).Days >= 1 && row[Texts.ProcessesStatusColumn()].ToString().Equals(Texts.InactiveValue())) || row[Texts.ProcessesStatusColumn()].ToString().Equals(Texts.ErrorValue()))))
                    {
                        try
                        {
                            atendimento.Retorno response = this.RequestProcesses();
                            atendimento.DadosTemPermissaoDominioProcessos processes = this.ParseProcesses(response.mensagem);
                            row[Texts.ProcessesStatusColumn()] = processes.hasPermission;
                        }
                        catch
                        {
                            row[Texts.ProcessesStatusColumn()] = -1;
                        }
                        row[Texts.LastCheckColumn()] = DateTime.Now;
                    }
                    this.connection.UpdateDataTable(table, query, false);
                }
                finally
                {
                    if (table != null)
                    {
                        table.Dispose();
                    }
                }
            }
        }
    }
}
