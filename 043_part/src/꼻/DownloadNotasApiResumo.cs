/*
 * Writes two daily monitoring records about note downloads as JSON rows through an ODBC
 * connection: an alert when the catalog queue is at least a day behind, and a summary on every
 * run. This happens only when the agent's table belongs to the API execution group. Each record
 * follows the same sequence: check a per-key marker row for today, build the payload, wrap it in a
 * Registro with office lookups, insert it, and then stamp the marker. The marker is stamped only
 * after a successful insert. Every database step catches its own errors, logs them through
 * RegistrarLog and returns a fallback, so a failure degrades the record instead of stopping the
 * cycle.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using atendimento.Enums;
using 꽀;
using 꽷;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Globalization;
using System.Threading;
using gv = a.gv;

namespace 꼻
{
    /// <summary>
    /// Registra, uma vez por dia, o resumo do download de notas da API e o alerta de fila de catálogo atrasada.
    /// </summary>
    public class DownloadNotasApiResumo
    {
        public const int LimiteDiasAtraso = 1;
        private const string ServicoTelemetriaNotasApi = "dominio-contabil-notas-api-tm";
        private const string ServicoTelemetria = "dominio-contabil-tm";
        private const string FuncionalidadeResumoDiario = "download_notas_api_resumo_diario";
        private const string FuncionalidadeFilaAtrasada = "download_notas_api_fila_atrasada";
        private const string StatusInfo = "info";
        private const string StatusErro = "error";
        private const string ObjetoAgenteComunicacao = "agente_comunicacao";
        private const string TipoMonitoriaResumo = "monitoria_notas_api_resumo";
        private const string TipoMonitoriaAlerta = "monitoria_notas_api_alerta";
        private const string RotinaOrigem = "atendimento.AtendimentoOnvio.ProcessarAcaoOnvio.processaRecebimentoMesmaTabela";
        private const string FormatoData = "yyyy-MM-dd HH:mm:ss";
        private const string TabelaConfiguracaoInicial = "GEINICIAL";
        private const string ColunaChave = "CHAVE";
        private const string ColunaSecao = "SECAO";
        private const string ColunaValor = "VALOR";

        /// <summary>
        /// The shared Sybase connection is used for every lookup, insert and marker update in this
        /// class.
        /// </summary>
        private readonly MultiConexaoSybase conexaoSybase;
        /// <summary>
        /// This supplies the numeric counters copied into both payloads.
        /// </summary>
        private readonly ControleDestino controleThreads;
        /// <summary>
        /// This gates RegistrarResumo and is the preferred log sink; when it is null, nothing is
        /// recorded and logs fall back to the event log.
        /// </summary>
        private readonly DadosAcaoOnvioServico infoAgente;

        /// <summary>
        /// The dependencies are stored without null checks. A null agent is tolerated because
        /// RegistrarResumo and RegistrarLog both test for it.
        /// </summary>
        public DownloadNotasApiResumo(MultiConexaoSybase sybase, ControleDestino multithread, DadosAcaoOnvioServico infoAgente)
        {
            conexaoSybase = sybase;
            controleThreads = multithread;
            this.infoAgente = infoAgente;
        }

        /// <summary>
        /// The alert is evaluated before the summary, and the summary receives the same lateness
        /// flag so both records agree. Each one has its own daily marker, so either can succeed
        /// while the other is skipped or fails.
        /// </summary>
        public void RegistrarResumo(DateTime data_ultimo_download, GeneralReturns resultado_ciclo)
        {
            try
            {
                // Anything outside the API execution group, or an agent without a table, returns
                // silently and writes nothing.
                if (infoAgente == null || ((꽀.DadosAcaoServico)infoAgente).Tabela() == null || ((꽀.DadosAcaoServico)infoAgente).Tabela().Grupo() != ExecutionGroup.API)
                    return;

                // A null result means no last-download date is known. That case is never treated
                // as late, and the summary flags it as an undefined offset.
                int? tempo_aguardando_download = CalcularDiasAtraso(data_ultimo_download);
                // The literal 1 is the one-day threshold. Zero (same day) and negative values (a
                // date in the future) are not late.
                bool fila_catalogo_atrasada = tempo_aguardando_download.HasValue && tempo_aguardando_download.Value >= 1;
                if (fila_catalogo_atrasada)
                    this.RegistrarFilaAtrasada(data_ultimo_download, tempo_aguardando_download.Value, resultado_ciclo);

                // The summary is attempted on every call, whether or not an alert was raised.
                this.RegistrarResumoDiario(data_ultimo_download, tempo_aguardando_download, fila_catalogo_atrasada, resultado_ciclo);
            }
            catch (Exception ex)
            {
                // This catches exceptions that escape the inner helpers, such as failures while
                // reading the thread counters, so the caller's cycle continues.
                this.RegistrarLog(gv.꽣꼪() + ex.Message);
            }
        }

        /// <summary>
        /// This compares calendar dates in local time, ignoring the time of day.
        /// </summary>
        internal static int? CalcularDiasAtraso(DateTime data_ultimo_download)
        {
            if (data_ultimo_download == DateTime.MinValue)
                return null;

            // A download yesterday at 23:59 checked today at 00:01 gives 1, which counts as late,
            // even though only two minutes passed. A download earlier today gives 0.
            return (DateTime.Now.Date - data_ultimo_download.Date).Days;
        }

        /// <summary>
        /// The alert is sent at most once per day, because it returns early when its own marker
        /// already holds today's date.
        /// </summary>
        private void RegistrarFilaAtrasada(DateTime data_ultimo_download, int tempo_aguardando_download, GeneralReturns resultado_ciclo)
        {
            if (this.JaRegistradoHoje(gv.꽣꽓()))
                return;

            // Online mode selects the mode label and sets the thread-related fields to null, so
            // they disappear from the JSON.
            bool baixa_api_web = 꽀.EventLogServico.ModoOnline;
            string funcionalidade = gv.꽣꽨();
            string status = gv.꽣꽅();
            var payload_atrasada = new DadosDownload
            {
                Tipo = gv.꽣꽧(),
                FilaCatalogoAtrasada = true,
                LimiteDiasAtraso = 1,
                OffsetStartDate = FormatarData(data_ultimo_download),
                DataExecucao = DateTime.Now.ToString(gv.꼲꼰()),
                DiasAtrasoCatalogo = tempo_aguardando_download,
                ResultadoCiclo = resultado_ciclo.ToString(),
                ModoDownload = baixa_api_web ? gv.꽣꼭() : gv.꽣꾁(),
                DominioWeb = 꽀.EventLogServico.DataCenter,
                MultiThreadsApi = baixa_api_web ? ((bool?)null) : 꽀.EventLogServico.ConexaoLigada,
                Host = Environment.MachineName,
                MinutosAguardar = (long)controleThreads.IdGrupoExecucao(),
                ThreadsDownload = baixa_api_web ? ((int?)null) : controleThreads.TentativasGlobais(),
                NotasBaixadasDiaAtual = controleThreads.IdFilaExecucao()
            };

            // The marker is written only when the insert succeeded. A failed save leaves it unset,
            // so the next call the same day tries again.
            Registro registro = MontarRegistro(funcionalidade, status, payload_atrasada);
            bool telemetria_salva = SalvarRegistro(registro);
            if (telemetria_salva)
            {
                this.MarcarRegistroHoje(gv.꽣꽓());
                this.RegistrarLog(gv.꽣꼛() + FormatarData(data_ultimo_download) + gv.꽣꼸() + resultado_ciclo.ToString());
            }
        }

        private void RegistrarResumoDiario(DateTime data_ultimo_download, int? tempo_aguardando_download, bool fila_catalogo_atrasada, GeneralReturns resultado_ciclo)
        {
            // This uses a different marker key from the alert, so the summary's once-per-day limit
            // is independent of the alert's.
            if (this.JaRegistradoHoje(gv.꽣꾆()))
                return;

            // This yields default values if the query fails or returns no rows. A default
            // insertion date becomes null through FormatarData and is omitted.
            var baixas = this.ObterUltimaBaixa();
            bool baixa_api_web = 꽀.EventLogServico.ModoOnline;
            string funcionalidade = gv.꽣꽁();
            string status = gv.꽣꽳();
            var payload_resumo = new DadosDownload
            {
                Tipo = gv.꽣꽛(),
                FilaCatalogoAtrasada = fila_catalogo_atrasada,
                LimiteDiasAtraso = 1,
                OffsetStartDate = FormatarData(data_ultimo_download),
                OffsetIndefinido = !tempo_aguardando_download.HasValue,
                DataExecucao = DateTime.Now.ToString(gv.꼲꼰()),
                DiasAtrasoCatalogo = tempo_aguardando_download,
                ResultadoCiclo = resultado_ciclo.ToString(),
                ModoDownload = baixa_api_web ? gv.꽣꼭() : gv.꽣꾁(),
                DominioWeb = 꽀.EventLogServico.DataCenter,
                MultiThreadsApi = baixa_api_web ? ((bool?)null) : 꽀.EventLogServico.ConexaoLigada,
                Host = Environment.MachineName,
                MinutosAguardar = (long)controleThreads.IdGrupoExecucao(),
                ThreadsDownload = baixa_api_web ? ((int?)null) : controleThreads.TentativasGlobais(),
                NotasBaixadasDiaAtual = controleThreads.IdFilaExecucao(),
                NotasBaixadasOntem = this.ObterNotasBaixadasOntem(),
                UltimoJobId = baixas.JobId,
                UltimoJobStatus = baixas.JobStatus,
                UltimoJobDataInsercao = FormatarData(baixas.DataInsercao)
            };

            Registro registro = MontarRegistro(funcionalidade, status, payload_resumo);
            bool monitoria_salva = SalvarRegistro(registro);
            if (monitoria_salva)
            {
                this.MarcarRegistroHoje(gv.꽣꾆());
                this.RegistrarLog(gv.꽣꽑());
            }
        }

        /// <summary>
        /// Each record triggers three separate database lookups for office data. Any lookup that
        /// fails or finds nothing contributes the shared fallback value instead of throwing.
        /// </summary>
        private Registro MontarRegistro(string funcionalidade, string status, object dados)
        {
            return new Registro
            {
                Escritorio = this.ObterEscritorio(),
                EscritorioNome = this.ObterNomeEscritorio(),
                CompanyId = this.ObterCompanyId(),
                UsuarioOnvio = 꽀.DadosSessaoServico.Usuario ?? gv.꽵(),
                Horario = DateTime.Now.ToString(gv.꼲꼰()),
                Funcionalidade = funcionalidade,
                Status = status,
                Objeto = gv.꽣꽂(),
                Geral = dados
            };
        }

        /// <summary>
        /// Success only means ExecuteCommand did not throw; the affected row count is not checked.
        /// Any exception, including one from serialization, is logged and reported as false.
        /// </summary>
        private bool SalvarRegistro(Registro dados)
        {
            try
            {
                // Ignoring nulls drops null payload fields, such as thread data in online mode or
                // an unknown offset date, instead of writing them as JSON nulls.
                string json_dados = JsonConvert.SerializeObject(dados, new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore
                });

                var odbc_manager = new ODBCManager()
                {
                    TableName = gv.꽰꽸(),
                    CommandModel = gv.꽣꾄()
                };

                odbc_manager.AddArgumentsValue(gv.꽣꼬(), gv.꽣꽭());
                odbc_manager.AddArgumentsValue(gv.꽣꽱(), gv.꽰꼚());
                // The serialized record, with its nested payload, is the third argument of the
                // insert.
                odbc_manager.AddArgumentsValue(gv.꽣꾖(), json_dados);

                ((ConexaoDBODBC)conexaoSybase).ExecuteCommand(odbc_manager, false);
                return true;
            }
            catch (Exception ex)
            {
                this.RegistrarLog(gv.꽣꾎() + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The same gv value serves as both the table name and the column read from the first row.
        /// No rows, a null or DBNull value, or any exception all give 0.
        /// </summary>
        private long ObterNotasBaixadasOntem()
        {
            try
            {
                var odbc_manager = new ODBCManager()
                {
                    TableName = gv.꽣꾌(),
                    CommandModel = gv.꽣꼤()
                };

                using (DataTable table = conexaoSybase.GetDataTable(odbc_manager, false))
                {
                    if (table.Rows.Count > 0)
                       return ConverterLong(table.Rows[0][gv.꽣꾌()]);
                }
            }
            catch (Exception ex)
            {
                this.RegistrarLog(gv.꽣꽙() + ex.Message);
            }

            return 0;
        }

        /// <summary>
        /// Only the first row is read. DBNull job fields become empty strings through ToString, and
        /// the insertion date is left at its default unless a real value is present.
        /// </summary>
        private UltimaBaixa ObterUltimaBaixa()
        {
            var baixas = new UltimaBaixa();
            try
            {
                var odbc_manager = new ODBCManager()
                {
                    TableName = gv.꽣꾀(),
                    CommandModel = gv.꽣꽺()
                };

                using (DataTable table = conexaoSybase.GetDataTable(odbc_manager, false))
                {
                    if (table.Rows.Count > 0)
                    {
                        DataRow row = table.Rows[0];
                        baixas.JobId = row[gv.꽣꼞()].ToString();
                        baixas.JobStatus = row[gv.꽫꽍()].ToString();
                        // Assigning only when the value is neither DBNull nor null keeps the
                        // default date, which FormatarData later turns into an omitted field.
                        if (!(row[gv.꽣꼢()] is DBNull) && row[gv.꽣꼢()] != null)
                            baixas.DataInsercao = Convert.ToDateTime(row[gv.꽣꼢()]);
                    }
                }
            }
            catch (Exception ex)
            {
                this.RegistrarLog(gv.꽣꾏() + ex.Message);
            }

            return baixas;
        }

        /// <summary>
        /// This returns true only when a marker row exists and its stored text parses exactly as a
        /// timestamp dated today. A missing row, an unparseable value or a query error all return
        /// false, so the record is sent again rather than skipped.
        /// </summary>
        private bool JaRegistradoHoje(string data)
        {
            try
            {
                var select_manager = new ODBCManager()
                {
                    TableName = gv.꽰꽰(),
                    CommandModel = gv.꽣꽈()
                };
                select_manager.AddArgumentsValue(gv.꽉(), gv.꽰꾅());
                select_manager.AddArgumentsValue(gv.꼼(), data);

                using (DataTable table = conexaoSybase.GetDataTable(select_manager, false))
                {
                    if (table.Rows.Count == 0)
                        return false;

                    DateTime data_salva;
                    // The parse format must match the one MarcarRegistroHoje writes with. If they
                    // differ, the parse always fails and the daily limit stops working.
                    if (DateTime.TryParseExact(table.Rows[0][gv.꼪()].ToString(), gv.꼲꼰(), CultureInfo.InvariantCulture, DateTimeStyles.None, out data_salva))
                        return data_salva.Date == DateTime.Today;
                }
            }
            catch (Exception ex)
            {
                this.RegistrarLog(gv.꽣꾓() + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// This is an upsert: it looks up the marker row with the same two arguments
        /// JaRegistradoHoje uses, then updates its timestamp or inserts a new row. Errors are
        /// logged only, leaving the marker unset so the next call repeats the send.
        /// </summary>
        private void MarcarRegistroHoje(string data)
        {
            try
            {
                // The timestamp is captured once so the update and the insert store the same value
                // in the format JaRegistradoHoje parses.
                string horario = DateTime.Now.ToString(gv.꼲꼰());
                var select_manager = new ODBCManager()
                {
                    TableName = gv.꽰꽰(),
                    CommandModel = gv.꽃꽀()
                };
                select_manager.AddArgumentsValue(gv.꽉(), gv.꽰꾅());
                select_manager.AddArgumentsValue(gv.꼼(), data);

                using (DataTable table = conexaoSybase.GetDataTable(select_manager, false))
                {
                    if (table.Rows.Count > 0)
                    {
                        var command_manager = new ODBCManager()
                        {
                            TableName = gv.꽰꽰(),
                            CommandModel = gv.꽃꽫()
                        };
                        // The update adds the timestamp first, while the insert below adds it
                        // third. Each order belongs to its own command model.
                        command_manager.AddArgumentsValue(gv.꼪(), horario);
                        command_manager.AddArgumentsValue(gv.꽉(), gv.꽰꾅());
                        command_manager.AddArgumentsValue(gv.꼼(), data);
                        ((ConexaoDBODBC)conexaoSybase).ExecuteCommand(command_manager, false);
                    }
                    else
                    {
                        var command_manager = new ODBCManager()
                        {
                            TableName = gv.꽰꽰(),
                            CommandModel = gv.꽃꼻()
                        };
                        command_manager.AddArgumentsValue(gv.꽉(), gv.꽰꾅());
                        command_manager.AddArgumentsValue(gv.꼼(), data);
                        command_manager.AddArgumentsValue(gv.꼪(), horario);
                        // Only a new row gets this fourth argument, which is filled with the
                        // shared fallback value.
                        command_manager.AddArgumentsValue(gv.꼨꼸(), gv.꽵());
                        ((ConexaoDBODBC)conexaoSybase).ExecuteCommand(command_manager, false);
                    }
                }
            }
            catch (Exception ex)
            {
                this.RegistrarLog(gv.꽃꼨() + ex.Message);
            }
        }

        private string ObterEscritorio()
        {
            return this.ConsultarValor(gv.꽃꽒(), gv.꽃꾈());
        }

        private string ObterNomeEscritorio()
        {
            return this.ConsultarValor(gv.꽃꽷(), gv.꽃꽇());
        }

        private string ObterCompanyId()
        {
            return this.ConsultarValor(gv.꽃꽋(), gv.꼴꼘());
        }

        /// <summary>
        /// This reads the first row's value column, the same column name the marker check parses.
        /// No rows, DBNull or an exception all yield the fallback value, so callers never receive
        /// an exception from it.
        /// </summary>
        private string ConsultarValor(string command, string table_name)
        {
            try
            {
                var odbc_manager = new ODBCManager()
                {
                    TableName = table_name,
                    CommandModel = command
                };

                using (DataTable table = conexaoSybase.GetDataTable(odbc_manager, false))
                {
                    return table.Rows.Count == 0 || table.Rows[0][gv.꼪()] is DBNull
                        ? gv.꽵()
                        : table.Rows[0][gv.꼪()].ToString();
                }
            }
            catch (Exception ex)
            {
                this.RegistrarLog(gv.꽃꽰() + ex.Message);
                return gv.꽵();
            }
        }

        /// <summary>
        /// The agent table's log is preferred. Otherwise the message goes to the event log with the
        /// current thread's name. All exceptions are swallowed, which the catch blocks elsewhere in
        /// this class rely on so that logging can never rethrow.
        /// </summary>
        private void RegistrarLog(string mensagem)
        {
            try
            {
                if (infoAgente != null && ((꽀.DadosAcaoServico)infoAgente).Tabela() != null)
                {
                    ((꽀.DadosAcaoServico)infoAgente).Tabela().GravarLog(mensagem);
                    return;
                }
                
                꽀.EventLogServico.IncluirLog(mensagem, Thread.CurrentThread.Name, gv.꽃꾅(), gv.꼢(), conexaoSybase);
            }
            catch (Exception)
            {
            }
        }

        private static long ConverterLong(object valor)
        {
            if (valor == null || valor is DBNull)
                return 0;

            return Convert.ToInt64(valor);
        }

        /// <summary>
        /// DateTime.MinValue is the "no date" marker from callers and from UltimaBaixa's default.
        /// Returning null lets the serializer drop the field.
        /// </summary>
        private static string FormatarData(DateTime data)
        {
            if (data == DateTime.MinValue)
                return null;

            return data.ToString(gv.꼲꼰());
        }

        /// <summary>
        /// This holds the first row of the last-job query. The strings start at the shared fallback
        /// value, and the date starts at default(DateTime), which equals DateTime.MinValue.
        /// </summary>
        private sealed class UltimaBaixa
        {
            private DateTime dataInsercao;
            private string jobId = gv.꽵();
            private string jobStatus = gv.꽵();

            public string JobId
            {
                get { return this.jobId; }
                set { this.jobId = value; }
            }

            public string JobStatus
            {
                get { return this.jobStatus; }
                set { this.jobStatus = value; }
            }

            public DateTime DataInsercao
            {
                get { return this.dataInsercao; }
                set { this.dataInsercao = value; }
            }
        }

        /// <summary>
        /// This is the JSON envelope inserted by SalvarRegistro. Geral carries the payload as an
        /// untyped object, so it is serialized as a nested JSON object with its own property names.
        /// </summary>
        private sealed class Registro
        {
            [JsonProperty("escritorio")]
            public string Escritorio { get; set; }

            [JsonProperty("escritorio_nome")]
            public string EscritorioNome { get; set; }

            [JsonProperty("company_id")]
            public string CompanyId { get; set; }

            [JsonProperty("usuario_onvio")]
            public string UsuarioOnvio { get; set; }

            [JsonProperty("objeto")]
            public string Objeto { get; set; }

            [JsonProperty("funcionalidade")]
            public string Funcionalidade { get; set; }

            [JsonProperty("status")]
            public string Status { get; set; }

            [JsonProperty("horario")]
            public string Horario { get; set; }

            [JsonProperty("geral")]
            public object Geral { get; set; }
        }

        /// <summary>
        /// This payload is shared by the alert and the summary. The summary alone fills
        /// OffsetIndefinido, NotasBaixadasOntem and the last-job fields. Nullable fields left null
        /// are omitted from the JSON, while non-nullable ones are always written.
        /// </summary>
        private sealed class DadosDownload
        {
            [JsonProperty("tipo")]
            public string Tipo { get; set; }

            [JsonProperty("fila_catalogo_atrasada")]
            public bool FilaCatalogoAtrasada { get; set; }

            [JsonProperty("limite_dias_atraso")]
            public int LimiteDiasAtraso { get; set; }

            [JsonProperty("offset_start_date")]
            public string OffsetStartDate { get; set; }

            [JsonProperty("offset_indefinido")]
            public bool? OffsetIndefinido { get; set; }

            [JsonProperty("data_execucao")]
            public string DataExecucao { get; set; }

            [JsonProperty("dias_atraso_catalogo")]
            public int? DiasAtrasoCatalogo { get; set; }

            [JsonProperty("resultado_ciclo")]
            public string ResultadoCiclo { get; set; }

            [JsonProperty("modo_download")]
            public string ModoDownload { get; set; }

            [JsonProperty("dominio_web")]
            public bool DominioWeb { get; set; }

            [JsonProperty("multi_threads_api")]
            public bool? MultiThreadsApi { get; set; }

            [JsonProperty("host")]
            public string Host { get; set; }

            [JsonProperty("minutos_aguardar")]
            public long MinutosAguardar { get; set; }

            [JsonProperty("threads_download")]
            public int? ThreadsDownload { get; set; }

            [JsonProperty("notas_baixadas_dia_atual")]
            public int NotasBaixadasDiaAtual { get; set; }

            [JsonProperty("notas_baixadas_ontem")]
            public long? NotasBaixadasOntem { get; set; }

            [JsonProperty("ultimo_job_id")]
            public string UltimoJobId { get; set; }

            [JsonProperty("ultimo_job_status")]
            public string UltimoJobStatus { get; set; }

            [JsonProperty("ultimo_job_data_insercao")]
            public string UltimoJobDataInsercao { get; set; }
        }
    }
}
