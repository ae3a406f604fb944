/*
 * Synchronizes collective-agreement data between a local database, reached through the shared
 * MultiConexaoSybase connection, and a remote REST API called through Requisitar, plus one XML
 * status service reached through ConsultarServico. The public methods read pending, monitored or
 * cancelled rows, call the API, and write the results back with a repeated
 * lookup-then-insert-or-update pattern whose column lists are built from dictionaries sorted by
 * key. 꽇 posts pending conventions and then calls 꽀 to pull their details, 꽀 refuses to run while
 * 꼻 finds cancellations, and 꼲 may end monitoring through EncerrarMonitoramento, which in turn
 * calls 꼨. The per-convention writes in 꽀 share one transaction on the connection, while
 * monitoring rows are written outside it. Progress and errors go to the grouped log configured in
 * the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using atendimento.Enums;
using atendimento.Transmissao.Threads.Folha.Sindicato.MonitorSindical.Enum;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace 꽒
{
    /// <summary>
    /// Its only state is the connection, HTTP client and log set in the constructor, so one
    /// instance can run the public methods one after another. The boolean passed to GetDataTable
    /// and ExecuteCommand says whether a call joins the open transaction; the private writers
    /// called from 꽀 pass true and rely on 꽀 having opened one.
    /// </summary>
    public class ProcessadorMonitorSindical
    {
        /// <summary>
        /// Server numbers accepted by ObterUrlServidor: 4 and 16 select their own fallback URL, and
        /// any other value, including 1, falls to the default branch of the switch.
        /// </summary>
        private const int ServidorApp01 = 1;
        private const int ServidorApp04 = 4;
        private const int ServidorApp16 = 16;

        /// <summary>
        /// Every query and command uses this connection. It is cast to ConexaoDBODBC for
        /// ExecuteCommand and the transaction calls, so the instance passed in must also be of that
        /// type or the cast throws InvalidCastException.
        /// </summary>
        private readonly MultiConexaoSybase conexao;
        /// <summary>
        /// Only Requisitar uses it, to build each authenticated request for the API.
        /// </summary>
        private readonly global::꽷.FabricaRequisicoesGarveLia clienteHttp;

        /// <summary>
        /// Configured once in the constructor, and every log line this class writes goes through
        /// it.
        /// </summary>
        private global::꽀.LogGrupo Log { get; set; }

        /// <summary>
        /// The log receives its connection, group and table here, before any method can run,
        /// because every public method writes to it from its first step.
        /// </summary>
        public ProcessadorMonitorSindical(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
            Log = new global::꽀.LogGrupo();
            Log.DefinirConexao(conexao);
            Log.DefinirGrupo(ExecutionGroup.MonitorSindical);
            Log.DefinirTabela(TransferTables.MonitorSindical);
            clienteHttp = new global::꽷.FabricaRequisicoesGarveLia();
        }

        /// <summary>
        /// Verifica a existência de Convenções que foram canceladas e ainda não tiveram o cancelamento enviado para a API
        /// </summary>
        public bool 꼻()
        {
            // Only the presence of rows matters: one row is enough to return true, and 꽀 then
            // stops before syncing anything. The query runs outside the transaction.
            var modeloComando = string.Empty;
            var odbcManager = new ODBCManager();

            modeloComando = a.gv.꾋꼺();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼥() };

            return conexao.GetDataTable(odbcManager, false).Rows.Count > 0;
        }

        /// <summary>
        /// Notifica a API sobre as Convenções que foram canceladas.
        /// </summary>
        public void 꼨()
        {
            // Each cancelled convention is sent as a DELETE with item.꽀() appended to the URL, and
            // its monitoring row is then marked CancelamentoConfirmado with Cancelado visibility.
            foreach (var item in ObterConvencoesCanceladas())
            {
                try
                {
                    // A DELETE carries no body, so null is passed and Requisitar skips
                    // SetPostData; the string result is discarded.
                    Requisitar<string, object>(a.gv.꾋꼦() + item.꽀(), global::꽀.RequisicaoRestServico.EMethod.DELETE, null);
                    AtualizarMonitoramento(item.꽫(), item.꽀(), StatusMonitoramentoEnum.CancelamentoConfirmado, StatusChaveMonitoramentoEnum.Cancelado);
                    Log.GravarLog(a.gv.꾋꽆() + item.꽀() + a.gv.꾋꽏(), 1L, 0L, SolutionCodes.None);
                }
                catch (Exception erro)
                {
                    // Requisitar throws ExcecaoApiMonitorSindical with the API's own message, so
                    // an error whose trimmed text equals this one message, ignoring case, is
                    // treated as a finished cancellation: the row is still marked confirmed and a
                    // different log text is written. Any other error is logged and rethrown, which
                    // ends the loop and leaves the later items unprocessed.
                    if (!erro.Message.Trim().Equals(a.gv.꾋꾑(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        Log.GravarLog(a.gv.꾋꼱() + item.꽀() + a.gv.꽷꼲() + erro.Message, 1L, 0L, SolutionCodes.None);
                        throw erro;
                    }
                    AtualizarMonitoramento(item.꽫(), item.꽀(), StatusMonitoramentoEnum.CancelamentoConfirmado, StatusChaveMonitoramentoEnum.Cancelado);
                    Log.GravarLog(a.gv.꾋꽆() + item.꽀() + a.gv.꾋꾊(), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Obtém o ID e o IDF das Convenções canceladas que não foram processadas na API
        /// </summary>
        private IEnumerable<ConvencaoCancelada> ObterConvencoesCanceladas()
        {
            var modeloComando = string.Empty;
            var odbcManager = new ODBCManager();

            // As an iterator, this runs the query only when 꼨's foreach starts, and each row
            // becomes a ConvencaoCancelada as it is read.
            modeloComando = a.gv.꼝꼮();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼫() };

            var dataTable = conexao.GetDataTable(odbcManager, false);

            foreach (DataRow dataRow in dataTable.Rows)
            {
                var convencao = new ConvencaoCancelada();
                convencao.꽀(dataRow[a.gv.꼝꼘()].ToString());
                // int.Parse throws FormatException on an empty or non-numeric column. That happens
                // during MoveNext of 꼨's foreach, outside its try block, so it stops the whole
                // notification.
                convencao.꽀(int.Parse(dataRow[a.gv.꾋꾍()].ToString()));

                yield return convencao;
            }
        }

        /// <summary>
        /// Encerra o monitoramento e notifica a API sobre as convenções canceladas.
        /// </summary>
        private void EncerrarMonitoramento()
        {
            // Reached from 꼲 when the client is not active. The first command runs, then 꼨
            // notifies the API, and only then the last command; if 꼨 rethrows, the second log line
            // and the last command are skipped. Nothing here opens a transaction, so the first
            // command stays applied even when 꼨 fails.
            Log.GravarLog(a.gv.꾋꽟(), 1L, 0L, SolutionCodes.None);

            // string.Format places 1 into the command text itself, while 3 goes in as a bound
            // argument.
            var modeloComando = string.Format(a.gv.꾋꽌(), 1);
            var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼫() };
            odbcManager.AddArgumentsValue(a.gv.꾋꽤(), 3);
            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);

            꼨();

            Log.GravarLog(a.gv.꾋꾂(), 1L, 0L, SolutionCodes.None);

            // This closing command has no arguments and no TableName, unlike the others in this
            // method.
            odbcManager = new ODBCManager { CommandModel = a.gv.꾋꽖() };
            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);
        }

        public bool 꽷()
        {
            // Same shape as 꼻 with a different query on the same table: the answer is only whether
            // any row comes back.
            var modeloComando = string.Empty;
            var odbcManager = new ODBCManager();

            modeloComando = a.gv.꾋꾔();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼥() };

            return conexao.GetDataTable(odbcManager, false).Rows.Count > 0;
        }

        /// <summary>
        /// Sincroniza as convenções monitoradas com o status informado.
        /// </summary>
        public void 꽀(StatusMonitoramentoEnum status = StatusMonitoramentoEnum.Sucesso)
        {
            // Pending cancellations block synchronization completely: while 꼻 finds one, this
            // method only logs and returns, so nothing is synced in that call.
            if (꼻())
            {
                Log.GravarLog(a.gv.꾋꽢(), 1L, 0L, SolutionCodes.None);
                return;
            }

            // Lazy sequence: the client-code lookup and the query run at the Count() in the log
            // line below, which is outside any try, so the exception ObterCodigoCliente throws
            // when there is no client row reaches the caller.
            var convencoesMonitoradas = ObterConvencoesMonitoradas(status);

            Log.GravarLog(string.Format(a.gv.꾋꾋(), status.ToString(), convencoesMonitoradas.Count()), 1L, 0L, SolutionCodes.None);

            // Each monitored convention gets its own transaction, so a failure rolls back only
            // that convention's rows and the loop goes on with the next one.
            foreach (var convencaoMonitorada in convencoesMonitoradas)
            {
                ((ConexaoDBODBC)conexao).BeginTransaction();

                try
                {
                    List<ConvencaoColetiva> convencoesProcessar = new List<ConvencaoColetiva>();

                    // The GET URL ends with 꽥꽹, and the single extra parameter is a fixed prefix
                    // plus 꽥꽜 formatted with a format string. When the date column was null, 꽥꽜 is
                    // 1900-01-01 (set in ObterConvencoesMonitoradas), and that date is sent.
                    convencoesProcessar = Requisitar<object, List<ConvencaoColetiva>>(
                        a.gv.꾋꽐() + convencaoMonitorada.꽥꽹,
                        global::꽀.RequisicaoRestServico.EMethod.GET,
                        null,
                        a.gv.꾋꼾() + convencaoMonitorada.꽥꽜.ToString(a.gv.꼻꽕()));

                    Log.GravarLog(string.Format(a.gv.꾋꼩(), convencoesProcessar.Count, convencaoMonitorada.꽥꽜.ToLongDateString()), 1L, 0L, SolutionCodes.None);

                    // Every write in this loop passes true for the transaction flag, so all of
                    // them commit or roll back together. For a null element, InserirConvencao
                    // returns null, and each following Inserir call receives a null collection
                    // through ?. and returns after one log line.
                    foreach (var convencao in convencoesProcessar)
                    {
                        var idConvencao = InserirConvencao(convencao, convencaoMonitorada.꽥꼚, convencaoMonitorada.꽥꽹, convencaoMonitorada.꽥꽻);

                        InserirSindicatos(idConvencao, convencao?.꽥꼽);
                        InserirSindicatosLaborais(idConvencao, convencao?.꽥꼯?.PisosSalariais, convencao);
                        InserirClausulasComDataBase(idConvencao, convencao);
                        InserirClausulas(idConvencao, convencao?.꽥꼯?.AuxilioAlimentacao);
                        InserirClausulas(idConvencao, convencao?.꽥꼯?.AuxilioCreche);
                        InserirClausulas(idConvencao, convencao?.꽥꼯?.QuebraCaixa);
                        InserirClausulas(idConvencao, convencao?.꽥꼯?.SeguroVida);
                        InserirClausulas(idConvencao, convencao?.꽥꼯?.HoraExtra);
                        RegistrarConvencao(idConvencao);

                        // 3 is passed as the visualizacao argument. The returned id, new or taken
                        // from the existing row, is the one AtualizarStatusConvencao marks
                        // Processando inside the same transaction.
                        var idProcessamentoConvencao = RegistrarProcessamentoConvencao(idConvencao, convencaoMonitorada.꽥꽥, 3);
                        AtualizarStatusConvencao(idProcessamentoConvencao, StatusConvencaoInstrumentoEnum.Processando, true);
                    }

                    ((ConexaoDBODBC)conexao).CommitTransaction();

                    // Runs after the commit and outside the transaction. The monitoring status is
                    // Sucesso when convencaoMonitorada.꽇() returns 0, and Processado otherwise.
                    AtualizarMonitoramento(convencaoMonitorada.꽥꽥, convencaoMonitorada.꽥꽹, convencaoMonitorada.꽇() == 0 ? StatusMonitoramentoEnum.Sucesso : StatusMonitoramentoEnum.Processado);
                }
                catch (Exception erro)
                {
                    ((ConexaoDBODBC)conexao).RollbackTransaction();
                    // After the rollback, the monitoring row is written outside the transaction,
                    // so the Erro status stays even though the convention data does not.
                    AtualizarMonitoramento(convencaoMonitorada.꽥꽥, convencaoMonitorada.꽥꽹, StatusMonitoramentoEnum.Erro);
                    Log.GravarLog(a.gv.꾋꼘() + convencaoMonitorada.꽥꽻 + a.gv.꽷꼲() + erro.Message, 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Registra a convenção processada, caso ainda não esteja registrada.
        /// </summary>
        private void RegistrarConvencao(string idConvencao)
        {
            // A null or blank id, which InserirConvencao returns for a null convention, is logged
            // and skipped instead of being registered.
            if (string.IsNullOrWhiteSpace(idConvencao))
            {
                Log.GravarLog(a.gv.꾋꼣(), 1L, 0L, SolutionCodes.None);
                return;
            }

            var modeloComando = a.gv.꾋꼮();
            var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꾗() };
            odbcManager.AddArgumentsValue(a.gv.꾋꽯(), idConvencao);

            // An existing row leaves only a log line, so registering the same id twice inserts it
            // once. The check and the insert both run in the caller's transaction.
            if (conexao.GetDataTable(odbcManager, true).Rows.Count > 0)
            {
                Log.GravarLog(a.gv.꾋꽻() + idConvencao, 1L, 0L, SolutionCodes.None);
                return;
            }

            modeloComando = a.gv.꾋꽥();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꾗() };
            // The new row gets a fresh GUID string as its own key, next to the convention id.
            odbcManager.AddArgumentsValue(a.gv.꾋꽸(), Guid.NewGuid().ToString());
            odbcManager.AddArgumentsValue(a.gv.꾋꽯(), idConvencao);

            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

            Log.GravarLog(a.gv.꾋꼚() + idConvencao, 1L, 0L, SolutionCodes.None);
        }

        /// <summary>
        /// Registra ou atualiza o processamento de uma convenção e retorna o seu ID.
        /// </summary>
        private string RegistrarProcessamentoConvencao(string idConvencao, object idConvencaoEsocial, int visualizacao = 3)
        {
            // The GUID is created first but used only when no row exists for the pair of
            // convention id and idConvencaoEsocial; otherwise the first matching row's id takes
            // its place.
            var id = Guid.NewGuid().ToString();

            var modeloComando = a.gv.꾋꽹();
            var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽜() };
            odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
            odbcManager.AddArgumentsValue(a.gv.꾋꾍(), idConvencaoEsocial);
            var dataTable = conexao.GetDataTable(odbcManager, true);

            if (dataTable.Rows.Count <= 0)
            {
                modeloComando = a.gv.꾋꼳();
                odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽜() };
                odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);
                odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
                odbcManager.AddArgumentsValue(a.gv.꾋꾍(), idConvencaoEsocial);
                odbcManager.AddArgumentsValue(a.gv.꾋꼙(), visualizacao);

                ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                return id;
            }

            // If the lookup returns several rows, only the first is used, and its visualizacao is
            // overwritten with the value passed in.
            id = dataTable.Rows[0][a.gv.꾋꽸()].ToString();

            modeloComando = a.gv.꾋꽡();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽜() };
            odbcManager.AddArgumentsValue(a.gv.꾋꼙(), visualizacao);
            odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

            return id;
        }

        /// <summary>
        /// Obtém as convenções do monitoramento com o status informado.
        /// </summary>
        private IEnumerable<ConvencaoMonitorada> ObterConvencoesMonitoradas(StatusMonitoramentoEnum status = StatusMonitoramentoEnum.Sucesso)
        {
            // Because this is an iterator, the lookup runs when enumeration begins, not when the
            // method is called. The same client code is copied into every ConvencaoMonitorada.
            var codigoCliente = ObterCodigoCliente();

            var modeloComando = a.gv.꼝꼩();
            var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼫() };
            // The status enum is bound as its integer value.
            odbcManager.AddArgumentsValue(a.gv.꾋꽛(), (int)status);
            var dataTable = conexao.GetDataTable(odbcManager, false);

            foreach (DataRow dataRow in dataTable.Rows)
            {
                // Columns read with int.Parse throw FormatException when empty or non-numeric. A
                // null date column becomes 1900-01-01 instead of failing, while a non-null one
                // goes through DateTime.Parse with the current culture.
                var convencao = new ConvencaoMonitorada
                {
                    꽥꽸 = dataRow[a.gv.꾋꽸()].ToString(),
                    꽥꽻 = dataRow[a.gv.꽗꽼()].ToString(),
                    꽥꽯 = codigoCliente,
                    꽥꽥 = int.Parse(dataRow[a.gv.꾋꾍()].ToString()),
                    꽥꽹 = dataRow[a.gv.꼝꼘()].ToString(),
                    꽥꽜 = dataRow[a.gv.꼝꼣()] == DBNull.Value ? new DateTime(1900, 01, 01) : DateTime.Parse(dataRow[a.gv.꼝꼣()].ToString()),
                    꽥꼚 = int.Parse(dataRow[a.gv.꽐꽕()].ToString())
                };
                // The status is parsed from the row and cast to the enum. A cast from int to an
                // enum does not check that the number is defined, so an unexpected value still
                // produces an enum value.
                convencao.꽀((StatusMonitoramentoEnum)int.Parse(dataRow[a.gv.꾋꽛()].ToString()));

                yield return convencao;
            }
        }

        /// <summary>
        /// Insere os sindicatos de uma convenção
        /// </summary>
        /// <param name="idConvencao">ID da convenção cujos os sindicatos serão inseridos</param>
        /// <param name="sindicatos">Sindicatos da convenção a serem inseridos</param>
        private void InserirSindicatos(string idConvencao, IEnumerable<SindicatoConvencao> sindicatos)
        {
            // A null list and an empty list are handled the same way: one log line and no database
            // work.
            if (sindicatos == null || !sindicatos.Any())
            {
                Log.GravarLog(a.gv.꾋꽽() + idConvencao, 1L, 0L, SolutionCodes.None);
                return;
            }

            Log.GravarLog(string.Format(a.gv.꾋꽘(), sindicatos.Count(), idConvencao), 1L, 0L, SolutionCodes.None);

            foreach (var sindicato in sindicatos)
            {
                string modeloComando = string.Empty;
                var odbcManager = new ODBCManager();

                // Existence is checked by the pair 꽥꾔 and idConvencao inside the transaction. A
                // match turns the write into an update, so replaying a convention never duplicates
                // its unions.
                modeloComando = a.gv.꾋꼝();
                odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽶() };
                odbcManager.AddArgumentsValue(a.gv.꾋꽊(), sindicato.꽥꾔);
                odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);

                if (conexao.GetDataTable(odbcManager, true).Rows.Count <= 0)
                {
                    // The five fixed columns each get one placeholder. 꽥꼩 adds a sixth column and
                    // placeholder only when it is not blank, which keeps both lists the same
                    // length. The arguments are then added in exactly the column order, with the
                    // optional one last.
                    var campos = new List<string> { a.gv.꾋꽊(), a.gv.꾋꽾(), a.gv.꾋꽲(), a.gv.꽫꾃(), a.gv.꾋꾇() };
                    var parametros = new List<string> { a.gv.꽇꽴(), a.gv.꽇꽴(), a.gv.꽇꽴(), a.gv.꽇꽴(), a.gv.꽇꽴() };
                    if (!string.IsNullOrWhiteSpace(sindicato.꽥꼩))
                    {
                        campos.Add(a.gv.꾋꽴());
                        parametros.Add(a.gv.꽇꽴());
                    }
                    // The statement is assembled from fixed pieces around the two joined lists;
                    // only the lists change with the data.
                    modeloComando = a.gv.꾋꾕() + string.Join(a.gv.꾈꽦(), campos) + a.gv.꾋꽬() + string.Join(a.gv.꾈꽦(), parametros) + a.gv.꽷꾗();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽶() };
                    odbcManager.AddArgumentsValue(a.gv.꾋꽊(), sindicato.꽥꾔);
                    odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
                    odbcManager.AddArgumentsValue(a.gv.꾋꽲(), sindicato.꽥꽢);
                    odbcManager.AddArgumentsValue(a.gv.꽫꾃(), sindicato.꽥꼾);
                    odbcManager.AddArgumentsValue(a.gv.꾋꾇(), sindicato.꽥꼘);
                    if (!string.IsNullOrWhiteSpace(sindicato.꽥꼩))
                    {
                        odbcManager.AddArgumentsValue(a.gv.꾋꽴(), sindicato.꽥꼩);
                    }

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꾋꽕(), sindicato.꽥꾔, sindicato.꽥꽢), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    // The update sets three columns, or four when 꽥꼩 is not blank, so a blank
                    // value leaves the stored one as it was. The set values are bound first and
                    // the two lookup keys last, in the same order as in the lookup.
                    var campos = new List<string> { a.gv.꾋꼶(), a.gv.꾋꼟(), a.gv.꾋꾒() };
                    if (!string.IsNullOrWhiteSpace(sindicato.꽥꼩))
                    {
                        campos.Add(a.gv.꾋꽞());
                    }
                    modeloComando = a.gv.꾋꼧() + string.Join(a.gv.꾈꽦(), campos) + a.gv.꾋꽝();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽶() };
                    odbcManager.AddArgumentsValue(a.gv.꾋꽲(), sindicato.꽥꽢);
                    odbcManager.AddArgumentsValue(a.gv.꽫꾃(), sindicato.꽥꼾);
                    odbcManager.AddArgumentsValue(a.gv.꾋꾇(), sindicato.꽥꼘);
                    if (!string.IsNullOrWhiteSpace(sindicato.꽥꼩))
                    {
                        odbcManager.AddArgumentsValue(a.gv.꾋꽴(), sindicato.꽥꼩);
                    }
                    odbcManager.AddArgumentsValue(a.gv.꾋꽊(), sindicato.꽥꾔);
                    odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꾋꼜(), sindicato.꽥꾔, sindicato.꽥꽢), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Insere os sindicatos laborais de uma convenção
        /// </summary>
        /// <param name="idConvencao">ID da convenção cujos os sindicatos serão inseridos</param>
        /// <param name="sindicatos">Sindicatos laborais da convenção a serem inseridos</param>
        /// <param name="convencao">Convenção à qual os sindicatos pertencem</param>
        private void InserirSindicatosLaborais(string idConvencao, IEnumerable<PisoSalarial> sindicatos, ConvencaoColetiva convencao)
        {
            // 꽀 passes convencao?.꽥꼯?.PisosSalariais, so a null convention always arrives here as
            // a null list and returns. Past this check convencao is not null.
            if (sindicatos == null || !sindicatos.Any())
            {
                Log.GravarLog(a.gv.꾋꽠() + idConvencao, 1L, 0L, SolutionCodes.None);
                return;
            }

            Log.GravarLog(string.Format(a.gv.꾋꼽(), sindicatos.Count(), idConvencao), 1L, 0L, SolutionCodes.None);

            foreach (var sindicato in sindicatos)
            {
                // Keys become column names and values become arguments. Optional entries are left
                // out rather than bound as null, so an update leaves those columns unchanged and
                // an insert leaves them to the table.
                var parametros = new Dictionary<string, object>();
                parametros[a.gv.꾋꽸()] = sindicato.Id;
                parametros[a.gv.꾋꽾()] = idConvencao;
                parametros[a.gv.꼲꼠()] = sindicato.Descricao;
                if (!string.IsNullOrWhiteSpace(sindicato.Observacao))
                {
                    parametros[a.gv.꽢꽤()] = sindicato.Observacao;
                }
                parametros[a.gv.꼪()] = sindicato.Valor;
                // A ClausulaId of zero or less counts as absent.
                if (sindicato.ClausulaId > 0)
                {
                    parametros[a.gv.꾋꼡()] = sindicato.ClausulaId;
                }

                // Both dates are cut to the first of their month before comparing, so the day
                // never matters. Example: a convention 꽥꽬 of 2023-05-17 and a DataAplicacao of
                // 2023-03-10 compare as 2023-05-01 > 2023-03-01, which sets
                // dataBaseConvencaoPosterior.
                var possuiDataBase = sindicato.DataAplicacao.HasValue;
                var dataBaseConvencaoPosterior = false;
                if (possuiDataBase && convencao.꽥꽬.HasValue)
                {
                    var dataBaseConvencao = new DateTime(convencao.꽥꽬.Value.Year, convencao.꽥꽬.Value.Month, 1);
                    var dataBaseSindicato = new DateTime(sindicato.DataAplicacao.Value.Year, sindicato.DataAplicacao.Value.Month, 1);
                    dataBaseConvencaoPosterior = dataBaseConvencao > dataBaseSindicato;
                }

                // When the convention month is later, 꾋꼯 keeps the original DataAplicacao and 꾋꼿
                // takes the full convention date, in the example 2023-03-10 and 2023-05-17. A same
                // or later application month, or a missing convention date, puts DataAplicacao in
                // 꾋꼿 only. Without an application date, neither key is set.
                if (possuiDataBase && dataBaseConvencaoPosterior)
                {
                    parametros[a.gv.꾋꼯()] = sindicato.DataAplicacao.Value;
                    parametros[a.gv.꾋꼿()] = convencao.꽥꽬.Value;
                }
                else if (possuiDataBase)
                {
                    parametros[a.gv.꾋꼿()] = sindicato.DataAplicacao.Value;
                }

                // The lookup binds 꾋꽸 to sindicato.Id together with the convention id, the same
                // pair the dictionary already holds.
                var modeloComando = a.gv.꾋꽔();
                var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽉() };
                odbcManager.AddArgumentsValue(a.gv.꾋꽸(), sindicato.Id);
                odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
                var sindicatosLaborais = conexao.GetDataTable(odbcManager, true);

                if (sindicatosLaborais.Rows.Count <= 0)
                {
                    // Column names and arguments are both emitted in key order, which keeps them
                    // aligned. The placeholder list takes its length from the unsorted keys, which
                    // is enough because every placeholder is the same text.
                    var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                    var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                    modeloComando = a.gv.꾋꼷() + campos + a.gv.꾋꼼() + valores + a.gv.꽷꾗();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽉() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꾋꽚(), sindicato.Id, sindicato.Descricao, sindicato.Valor), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    // Only the first matching row's id is used. Each set clause is a key plus the
                    // same suffix, bound in key order, with that id appended last.
                    var id = sindicatosLaborais.Rows[0][a.gv.꾋꽸()].ToString();
                    var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
                    modeloComando = a.gv.꾋꼪() + atualizacao + a.gv.꾋꽓();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽉() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }
                    odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꾋꽨(), sindicato.Id, sindicato.Descricao, sindicato.Valor), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Envia as convenções pendentes para a API e registra o retorno no monitoramento.
        /// </summary>
        public void 꽇()
        {
            // ToList runs the pending query once, so the count logged here and the loop see the
            // same rows.
            var convencoesPendentes = ObterConvencoesPendentes().ToList();
            Log.GravarLog(string.Format(a.gv.꾋꽅(), convencoesPendentes.Count), 1L, 0L, SolutionCodes.None);

            foreach (var convencaoPendente in convencoesPendentes)
            {
                try
                {
                    // The POST body is the ConvencaoPendente serialized to JSON. The 꽥꽟 of the
                    // response becomes the idTransferTables key of the monitoring row, paired with
                    // 꽸꽪.
                    var convencaoESocial = Requisitar<ConvencaoPendente, ConvencaoESocial>(a.gv.꾋꽧(), global::꽀.RequisicaoRestServico.EMethod.POST, convencaoPendente);
                    AtualizarMonitoramento(convencaoPendente.꽸꽪, convencaoESocial.꽥꽟, StatusMonitoramentoEnum.PendentePrimeiroSincronismo, StatusChaveMonitoramentoEnum.Processado);

                    Log.GravarLog(a.gv.꾋꾁() + convencaoPendente.꽸꼵 + a.gv.꾋꼭() + convencaoPendente.꽸꾐 + a.gv.꾋꼛(), 1L, 0L, SolutionCodes.None);
                }
                catch (Exception erro)
                {
                    // A failed send marks the convention Erro outside any transaction, logs the
                    // message and moves on to the next one.
                    AtualizarStatusConvencao(convencaoPendente.꽸꼰, StatusConvencaoInstrumentoEnum.Erro, false);
                    Log.GravarLog(a.gv.꾋꼸() + convencaoPendente.꽸꼰 + a.gv.꾋꾆() + erro.Message, 1L, 0L, SolutionCodes.None);
                }
            }

            // Any pending row, sent or failed, triggers one immediate sync of rows in
            // PendentePrimeiroSincronismo, the status just written for successful sends. 꽀 can
            // still return early if 꼻 finds cancellations.
            if (convencoesPendentes.Any())
            {
                꽀(StatusMonitoramentoEnum.PendentePrimeiroSincronismo);
            }
        }

        /// <summary>
        /// Insere ou atualiza o monitoramento de uma convenção.
        /// </summary>
        /// <param name="idConvencaoEsocial">ID da convenção no eSocial.</param>
        /// <param name="idTransferTables">ID da convenção no TransferTables.</param>
        /// <param name="status">Status do monitoramento que será definido.</param>
        /// <param name="visualizacao">Status de visualização do monitoramento.</param>
        private void AtualizarMonitoramento(int idConvencaoEsocial, string idTransferTables, StatusMonitoramentoEnum status = StatusMonitoramentoEnum.PendentePrimeiroSincronismo, StatusChaveMonitoramentoEnum? visualizacao = null)
        {
            // Both keys are required: a blank idTransferTables or a non-positive
            // idConvencaoEsocial is logged and nothing is written.
            if (string.IsNullOrWhiteSpace(idTransferTables) || idConvencaoEsocial <= 0)
            {
                Log.GravarLog(a.gv.꾋꽁(), 1L, 0L, SolutionCodes.None);
                return;
            }

            var parametros = new Dictionary<string, object>();
            parametros[a.gv.꾋꾍()] = idConvencaoEsocial;
            parametros[a.gv.꾋꽳()] = idTransferTables;
            parametros[a.gv.꾋꽛()] = status;
            // Only a Sucesso status stamps the 꾋꽑 time. Other statuses leave any earlier value in
            // place on update, because only keys present in the dictionary are set.
            if (status == StatusMonitoramentoEnum.Sucesso)
            {
                parametros[a.gv.꾋꽑()] = DateTime.Now;
            }
            // Visibility is written only when supplied. 꽀 leaves it out, so its updates keep
            // whatever visibility the row already had.
            if (visualizacao.HasValue)
            {
                parametros[a.gv.꾋꽤()] = visualizacao.Value;
            }

            // The existing row is found by idTransferTables alone, outside any transaction.
            var modeloComando = a.gv.꾋꽂();
            var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼫() };
            odbcManager.AddArgumentsValue(a.gv.꾋꽳(), idTransferTables);
            var monitorSindical = conexao.GetDataTable(odbcManager, false);

            if (monitorSindical.Rows.Count <= 0)
            {
                // A new row gets a GUID id added to the dictionary before the column list is
                // built, so it is sorted along with the other keys.
                parametros[a.gv.꾋꽸()] = Guid.NewGuid().ToString();
                var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                modeloComando = a.gv.꾋꾄() + campos + a.gv.꾋꼬() + valores + a.gv.꽷꾗();
                odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼫() };
                foreach (var parametro in parametros.OrderBy(e => e.Key))
                {
                    odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                }

                ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);

                Log.GravarLog(string.Format(a.gv.꾋꽭(), idTransferTables, idConvencaoEsocial), 1L, 0L, SolutionCodes.None);
                return;
            }

            // The first match is updated by its id, which is bound after the set values.
            // idConvencaoEsocial and idTransferTables are rewritten too, since both are in the
            // dictionary.
            var id = monitorSindical.Rows[0][a.gv.꾋꽸()].ToString();
            var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
            modeloComando = a.gv.꾋꽱() + atualizacao + a.gv.꾋꾖();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼫() };
            foreach (var parametro in parametros.OrderBy(e => e.Key))
            {
                odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
            }
            odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);

            Log.GravarLog(string.Format(a.gv.꾋꾎(), idTransferTables, idConvencaoEsocial), 1L, 0L, SolutionCodes.None);
        }

        /// <summary>
        /// Atualiza o status de uma convenção.
        /// </summary>
        /// <param name="idConvencao">ID da convenção que terá o status atualizado.</param>
        /// <param name="status">Status da convenção que será definido.</param>
        /// <param name="emTransacao">Define se os comandos são executados na transação aberta.</param>
        private void AtualizarStatusConvencao(string idConvencao, StatusConvencaoInstrumentoEnum status, bool emTransacao = true)
        {
            // Looks up the status row by the convention id. emTransacao is passed to the lookup
            // and to whichever command follows, so they run together inside or outside the
            // caller's transaction.
            var modeloComando = string.Empty;
            var odbcManager = new ODBCManager();

            modeloComando = a.gv.꾋꾌();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼤() };
            odbcManager.AddArgumentsValue(a.gv.꾋꽸(), idConvencao);

            if (conexao.GetDataTable(odbcManager, emTransacao).Rows.Count <= 0)
            {
                // With no row yet, only id and status are inserted and the method stops, without
                // the timestamp the update path adds for Processando.
                modeloComando = a.gv.꾋꽙();
                odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼤() };
                odbcManager.AddArgumentsValue(a.gv.꾋꽸(), idConvencao);
                odbcManager.AddArgumentsValue(a.gv.꽫꽍(), status);

                ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, emTransacao);
                return;
            }

            // The set fragment depends on the status. Processando uses a fragment that also takes
            // a time argument, so DateTime.Now is bound after the status and before the id; any
            // other status binds only status and id.
            var atualizacao = status == StatusConvencaoInstrumentoEnum.Processando ? a.gv.꾋꾀() : a.gv.꽵();

            modeloComando = a.gv.꾋꽺() + atualizacao + a.gv.꾋꼞();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼤() };
            odbcManager.AddArgumentsValue(a.gv.꽫꽍(), status);

            if (status == StatusConvencaoInstrumentoEnum.Processando)
            {
                odbcManager.AddArgumentsValue(a.gv.꾋꼢(), DateTime.Now);
            }
            odbcManager.AddArgumentsValue(a.gv.꾋꽸(), idConvencao);

            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, emTransacao);
        }

        /// <summary>
        /// Obtém o código do cliente cadastrado.
        /// </summary>
        private string ObterCodigoCliente()
        {
            // Returns the column from the first row only. When the query returns nothing, the loop
            // body never runs and the exception below is thrown; 꾅 and the iterators that call
            // this method do not catch it.
            var modeloComando = string.Empty;
            var odbcManager = new ODBCManager();

            modeloComando = a.gv.꾋꾏();
            odbcManager.CommandModel = modeloComando;
            odbcManager.TableName = a.gv.꾋꼥();

            foreach (DataRow dataRow in conexao.GetDataTable(odbcManager, false).Rows)
            {
                return dataRow[a.gv.꾋꾇()].ToString();
            }

            throw new Exception(a.gv.꾋꽈());
        }

        /// <summary>
        /// Obtém as convenções pendentes de envio.
        /// </summary>
        private IEnumerable<ConvencaoPendente> ObterConvencoesPendentes()
        {
            // Deferred like the other iterators: the client-code lookup and the query run when 꽇
            // calls ToList. Each row becomes one ConvencaoPendente. 꽸꽪 uses int.Parse and throws
            // on an empty or non-numeric column; the other fields are plain strings.
            var codigoCliente = ObterCodigoCliente();

            var modeloComando = a.gv.꼝꼾();
            var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꽜() };
            var dataTable = conexao.GetDataTable(odbcManager, false);

            foreach (DataRow dataRow in dataTable.Rows)
            {
                yield return new ConvencaoPendente
                {
                    꽸꼰 = dataRow[a.gv.꾋꽸()].ToString(),
                    꽸꾐 = dataRow[a.gv.꽗꽼()].ToString(),
                    꽸꽄 = codigoCliente,
                    꽸꼵 = dataRow[a.gv.꾋꾇()].ToString(),
                    꽸꽪 = int.Parse(dataRow[a.gv.꾋꾍()].ToString()),
                    꽸꼠 = dataRow[a.gv.꾋꽾()].ToString()
                };
            }
        }

        /// <summary>
        /// Insere as cláusulas da convenção que dependem da data base.
        /// </summary>
        private void InserirClausulasComDataBase(string idConvencao, ConvencaoColetiva convencao)
        {
            // A null convention, a null adjustment list or an empty list all end here with one log
            // line, so convencao is not null past this point.
            var clausulas = convencao?.꽥꼯?.ReajustesSalariais;
            if (clausulas == null || !clausulas.Any())
            {
                Log.GravarLog(a.gv.꾋꾓() + idConvencao, 1L, 0L, SolutionCodes.None);
                return;
            }

            Log.GravarLog(string.Format(a.gv.꽐꽀(), clausulas.Count(), idConvencao), 1L, 0L, SolutionCodes.None);

            foreach (var clausula in clausulas)
            {
                var parametros = new Dictionary<string, object>();
                // Always stored: clause id, convention id, 꽐꽫 and the proportional flag.
                // TipoReajuste and Observacao are skipped when blank, Valor when exactly zero, and
                // ClausulaId when not positive.
                parametros[a.gv.꾋꾇()] = clausula.Id;
                parametros[a.gv.꾋꽾()] = idConvencao;
                parametros[a.gv.꽐꽫()] = clausula.ReajusteBase;
                if (!string.IsNullOrWhiteSpace(clausula.TipoReajuste))
                {
                    parametros[a.gv.꽐꼻()] = clausula.TipoReajuste;
                }
                if (clausula.Valor != decimal.Zero)
                {
                    parametros[a.gv.꼪()] = clausula.Valor;
                }
                if (!string.IsNullOrWhiteSpace(clausula.Observacao))
                {
                    parametros[a.gv.꽢꽤()] = clausula.Observacao;
                }
                parametros[a.gv.꽐꼨()] = clausula.Proporcional;
                if (clausula.ClausulaId > 0)
                {
                    parametros[a.gv.꾋꼡()] = clausula.ClausulaId;
                }

                var possuiDataBase = clausula.DataAplicacao.HasValue;
                if (possuiDataBase)
                {
                    parametros[a.gv.꽐꽒()] = clausula.DataAplicacao.Value;
                }

                // retroativo compares month starts as InserirSindicatosLaborais does. A convention
                // dated 2023-05-17 against a clause dated 2023-03-10 gives 1; a clause dated
                // 2023-05-30 gives 0 because both become 2023-05-01. Without either date it stays
                // 0, and it is always stored.
                var retroativo = 0;
                if (possuiDataBase && convencao.꽥꽬.HasValue)
                {
                    var dataBaseConvencao = new DateTime(convencao.꽥꽬.Value.Year, convencao.꽥꽬.Value.Month, 1);
                    var dataBaseClausula = new DateTime(clausula.DataAplicacao.Value.Year, clausula.DataAplicacao.Value.Month, 1);
                    retroativo = dataBaseConvencao > dataBaseClausula ? 1 : 0;
                }
                parametros[a.gv.꽐꾈()] = retroativo;

                // For a retroactive clause, 꽐꽷 takes the full convention date and 꾋꼯 the clause's
                // month start, in the example 2023-05-17 and 2023-03-01. Otherwise 꽐꽷 takes the
                // clause date when there is one and is left out when there is not.
                if (retroativo == 1 && convencao.꽥꽬.HasValue)
                {
                    parametros[a.gv.꽐꽷()] = convencao.꽥꽬.Value;
                }
                else if (possuiDataBase)
                {
                    parametros[a.gv.꽐꽷()] = clausula.DataAplicacao.Value;
                }

                if (retroativo == 1 && possuiDataBase)
                {
                    parametros[a.gv.꾋꼯()] = new DateTime(clausula.DataAplicacao.Value.Year, clausula.DataAplicacao.Value.Month, 1);
                }

                // Lookup by clause id and convention id in the caller's transaction. The insert
                // and update below follow the same key-sorted pattern as AtualizarMonitoramento,
                // with a new GUID id only on insert.
                var modeloComando = a.gv.꽐꽇();
                var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽋() };
                odbcManager.AddArgumentsValue(a.gv.꾋꾇(), clausula.Id);
                odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
                var dataTable = conexao.GetDataTable(odbcManager, true);

                if (dataTable.Rows.Count <= 0)
                {
                    parametros[a.gv.꾋꽸()] = Guid.NewGuid().ToString();
                    var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                    var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                    modeloComando = a.gv.꽐꽰() + campos + a.gv.꾋꼼() + valores + a.gv.꽷꾗();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽋() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꾅(), clausula.Id, clausula.TipoReajuste), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    var id = dataTable.Rows[0][a.gv.꾋꽸()].ToString();
                    var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
                    modeloComando = a.gv.꽐꼲() + atualizacao + a.gv.꾋꽓();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽋() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }
                    odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꽿(), clausula.Id, clausula.TipoReajuste), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Insere as cláusulas da convenção.
        /// </summary>
        private void InserirClausulas(string idConvencao, IEnumerable<ClausulaAuxilioAlimentacao> clausulas)
        {
            // Same null-or-empty guard as the other clause writers. The overloads differ only in
            // the properties they read, the optional keys they fill and the command pieces they
            // use.
            if (clausulas == null || !clausulas.Any())
            {
                Log.GravarLog(a.gv.꽐꾉() + idConvencao, 1L, 0L, SolutionCodes.None);
                return;
            }

            Log.GravarLog(string.Format(a.gv.꽐꽄(), clausulas.Count(), idConvencao), 1L, 0L, SolutionCodes.None);

            foreach (var clausula in clausulas)
            {
                // Each nullable number or date is stored only when it has a value and each string
                // only when it is not blank, so a re-sent clause with a missing field keeps the
                // stored value on update.
                var parametros = new Dictionary<string, object>();
                parametros[a.gv.꾋꾇()] = clausula.꽥꾈;
                parametros[a.gv.꾋꽾()] = idConvencao;
                if (!string.IsNullOrWhiteSpace(clausula.꽥꽷))
                {
                    parametros[a.gv.꾅꽊()] = clausula.꽥꽷;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꽇))
                {
                    parametros[a.gv.꽐꼵()] = clausula.꽥꽇;
                }
                if (clausula.꽥꽋.HasValue)
                {
                    parametros[a.gv.꼪()] = clausula.꽥꽋.Value;
                }
                if (clausula.꽥꽰.HasValue)
                {
                    parametros[a.gv.꽐꾐()] = clausula.꽥꽰.Value;
                }
                if (clausula.꽥꾅.HasValue)
                {
                    parametros[a.gv.꽐꽪()] = clausula.꽥꾅.Value;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꼲))
                {
                    parametros[a.gv.꽐꼰()] = clausula.꽥꼲;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꽿))
                {
                    parametros[a.gv.꽢꽤()] = clausula.꽥꽿;
                }
                if (clausula.꽥꾉.HasValue)
                {
                    parametros[a.gv.꽐꾃()] = clausula.꽥꾉.Value;
                }
                if (clausula.꽥꽄 > 0)
                {
                    parametros[a.gv.꾋꼡()] = clausula.꽥꽄;
                }

                // The existence check keys on 꽥꾈 and the convention id, the same pair the
                // dictionary holds.
                var modeloComando = a.gv.꽐꽩();
                var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꼠() };
                odbcManager.AddArgumentsValue(a.gv.꾋꾇(), clausula.꽥꾈);
                odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
                var dataTable = conexao.GetDataTable(odbcManager, true);

                if (dataTable.Rows.Count <= 0)
                {
                    // On insert a fresh GUID id joins the dictionary before sorting, so it takes
                    // its sorted place among the columns and arguments.
                    parametros[a.gv.꾋꽸()] = Guid.NewGuid().ToString();
                    var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                    var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                    modeloComando = a.gv.꽐꽍() + campos + a.gv.꾋꼼() + valores + a.gv.꽷꾗();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꼠() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꼴(), clausula.꽥꾈, clausula.꽥꽷), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    // The update reuses the first row's id and binds the set values in key order,
                    // with that id last.
                    var id = dataTable.Rows[0][a.gv.꾋꽸()].ToString();
                    var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
                    modeloComando = a.gv.꽐꽗() + atualizacao + a.gv.꽐꽮();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꼠() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }
                    odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꽣(), clausula.꽥꾈, clausula.꽥꽷), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Insere as cláusulas da convenção.
        /// </summary>
        private void InserirClausulas(string idConvencao, IEnumerable<ClausulaAuxilioCreche> clausulas)
        {
            // Same flow as the overload above, with its own command pieces for the lookup, insert
            // and update.
            if (clausulas == null || !clausulas.Any())
            {
                Log.GravarLog(a.gv.꽐꽃() + idConvencao, 1L, 0L, SolutionCodes.None);
                return;
            }

            Log.GravarLog(string.Format(a.gv.꽐꽦(), clausulas.Count(), idConvencao), 1L, 0L, SolutionCodes.None);

            foreach (var clausula in clausulas)
            {
                // Only the clause id and convention id are always present. 꽥꾐, 꽥꽪, 꽥꼰, 꽥꾃 and a
                // positive 꽥꽩 are added when set.
                var parametros = new Dictionary<string, object>();
                parametros[a.gv.꾋꾇()] = clausula.꽥꼵;
                parametros[a.gv.꾋꽾()] = idConvencao;
                if (!string.IsNullOrWhiteSpace(clausula.꽥꾐))
                {
                    parametros[a.gv.꾅꽊()] = clausula.꽥꾐;
                }
                if (clausula.꽥꽪.HasValue)
                {
                    parametros[a.gv.꽐꽎()] = clausula.꽥꽪.Value;
                }
                if (clausula.꽥꼰.HasValue)
                {
                    parametros[a.gv.꼪()] = clausula.꽥꼰.Value;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꾃))
                {
                    parametros[a.gv.꽐꽼()] = clausula.꽥꾃;
                }
                // A 꽥꽩 of zero or below is left out, so an update does not touch the stored value.
                if (clausula.꽥꽩 > 0)
                {
                    parametros[a.gv.꾋꼡()] = clausula.꽥꽩;
                }

                // Keyed on 꽥꼵 and the convention id, inside the caller's transaction.
                var modeloComando = a.gv.꽐꽵();
                var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꼹() };
                odbcManager.AddArgumentsValue(a.gv.꾋꾇(), clausula.꽥꼵);
                odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
                var dataTable = conexao.GetDataTable(odbcManager, true);

                if (dataTable.Rows.Count <= 0)
                {
                    // A new GUID becomes the row id only on insert.
                    parametros[a.gv.꾋꽸()] = Guid.NewGuid().ToString();
                    var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                    var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                    modeloComando = a.gv.꽐꼺() + campos + a.gv.꾋꼼() + valores + a.gv.꽷꾗();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꼹() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꼥(), clausula.꽥꼵, clausula.꽥꾐), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    // The existing id is bound after the sorted set values.
                    var id = dataTable.Rows[0][a.gv.꾋꽸()].ToString();
                    var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
                    modeloComando = a.gv.꽐꼦() + atualizacao + a.gv.꽐꽮();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꼹() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }
                    odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꽆(), clausula.꽥꼵, clausula.꽥꾐), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Insere as cláusulas da convenção.
        /// </summary>
        private void InserirClausulas(string idConvencao, IEnumerable<ClausulaQuebraCaixa> clausulas)
        {
            // Same guard and flow as the other clause overloads, with its own command pieces.
            if (clausulas == null || !clausulas.Any())
            {
                Log.GravarLog(a.gv.꽐꽏() + idConvencao, 1L, 0L, SolutionCodes.None);
                return;
            }

            Log.GravarLog(string.Format(a.gv.꽐꾑(), clausulas.Count(), idConvencao), 1L, 0L, SolutionCodes.None);

            foreach (var clausula in clausulas)
            {
                // Only the clause id and convention id are always present. 꽥꽦, 꽥꽎, 꽥꽼, 꽥꽵 and a
                // positive 꽥꼹 are added only when set, so missing values never overwrite stored
                // ones.
                var parametros = new Dictionary<string, object>();
                parametros[a.gv.꾋꾇()] = clausula.꽥꽃;
                parametros[a.gv.꾋꽾()] = idConvencao;
                if (!string.IsNullOrWhiteSpace(clausula.꽥꽦))
                {
                    parametros[a.gv.꾅꽊()] = clausula.꽥꽦;
                }
                if (clausula.꽥꽎.HasValue)
                {
                    parametros[a.gv.꽐꽎()] = clausula.꽥꽎.Value;
                }
                if (clausula.꽥꽼.HasValue)
                {
                    parametros[a.gv.꼪()] = clausula.꽥꽼.Value;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꽵))
                {
                    parametros[a.gv.꽐꽼()] = clausula.꽥꽵;
                }
                if (clausula.꽥꼹 > 0)
                {
                    parametros[a.gv.꾋꼡()] = clausula.꽥꼹;
                }

                // Keyed on 꽥꽃 and the convention id, inside the caller's transaction.
                var modeloComando = a.gv.꽐꼱();
                var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꾊() };
                odbcManager.AddArgumentsValue(a.gv.꾋꾇(), clausula.꽥꽃);
                odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
                var dataTable = conexao.GetDataTable(odbcManager, true);

                if (dataTable.Rows.Count <= 0)
                {
                    parametros[a.gv.꾋꽸()] = Guid.NewGuid().ToString();
                    var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                    var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                    modeloComando = a.gv.꽐꽟() + campos + a.gv.꾋꼼() + valores + a.gv.꽷꾗();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꾊() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꽌(), clausula.꽥꽃, clausula.꽥꽦), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    // The first match's id goes last, after the set values in key order.
                    var id = dataTable.Rows[0][a.gv.꾋꽸()].ToString();
                    var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
                    modeloComando = a.gv.꽐꼫() + atualizacao + a.gv.꽐꽮();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꾊() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }
                    odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꽤(), clausula.꽥꽃, clausula.꽥꽦), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Insere as cláusulas da convenção.
        /// </summary>
        private void InserirClausulas(string idConvencao, IEnumerable<ClausulaSeguroVida> clausulas)
        {
            // Same guard and flow as the other clause overloads, with its own command pieces.
            if (clausulas == null || !clausulas.Any())
            {
                Log.GravarLog(a.gv.꽐꾂() + idConvencao, 1L, 0L, SolutionCodes.None);
                return;
            }

            Log.GravarLog(string.Format(a.gv.꽐꽖(), clausulas.Count(), idConvencao), 1L, 0L, SolutionCodes.None);

            foreach (var clausula in clausulas)
            {
                // Only the clause id and convention id are always present. 꽥꼥, 꽥꼦, 꽥꽆, 꽥꽏 and a
                // positive 꽥꾑 are added only when set.
                var parametros = new Dictionary<string, object>();
                parametros[a.gv.꾋꾇()] = clausula.꽥꼺;
                parametros[a.gv.꾋꽾()] = idConvencao;
                if (!string.IsNullOrWhiteSpace(clausula.꽥꼥))
                {
                    parametros[a.gv.꽐꾔()] = clausula.꽥꼥;
                }
                if (clausula.꽥꼦.HasValue)
                {
                    parametros[a.gv.꽐꽢()] = clausula.꽥꼦.Value;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꽆))
                {
                    parametros[a.gv.꽐꾋()] = clausula.꽥꽆;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꽏))
                {
                    parametros[a.gv.꽢꽤()] = clausula.꽥꽏;
                }
                if (clausula.꽥꾑 > 0)
                {
                    parametros[a.gv.꾋꼡()] = clausula.꽥꾑;
                }

                // Keyed on 꽥꼺 and the convention id, inside the caller's transaction.
                var modeloComando = a.gv.꽐꽐();
                var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꼾() };
                odbcManager.AddArgumentsValue(a.gv.꾋꾇(), clausula.꽥꼺);
                odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
                var dataTable = conexao.GetDataTable(odbcManager, true);

                if (dataTable.Rows.Count <= 0)
                {
                    parametros[a.gv.꾋꽸()] = Guid.NewGuid().ToString();
                    var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                    var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                    modeloComando = a.gv.꽐꼩() + campos + a.gv.꾋꼼() + valores + a.gv.꽷꾗();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꼾() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꼘(), clausula.꽥꼺, clausula.꽥꼥), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    // The first match's id goes last, after the set values in key order.
                    var id = dataTable.Rows[0][a.gv.꾋꽸()].ToString();
                    var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
                    modeloComando = a.gv.꽐꼣() + atualizacao + a.gv.꽐꽮();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꼾() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }
                    odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꼮(), clausula.꽥꼺, clausula.꽥꼥), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Insere as cláusulas da convenção.
        /// </summary>
        private void InserirClausulas(string idConvencao, IEnumerable<ClausulaHoraExtra> clausulas)
        {
            // Same guard and flow as the other clause overloads, with its own command pieces.
            if (clausulas == null || !clausulas.Any())
            {
                Log.GravarLog(a.gv.꽐꾗() + idConvencao, 1L, 0L, SolutionCodes.None);
                return;
            }

            Log.GravarLog(string.Format(a.gv.꽐꽯(), clausulas.Count(), idConvencao), 1L, 0L, SolutionCodes.None);

            foreach (var clausula in clausulas)
            {
                // Only the clause id and convention id are always present. 꽥꽍, 꽥꼴, 꽥꽗, 꽥꽮 and a
                // positive 꽥꽣 are added only when set.
                var parametros = new Dictionary<string, object>();
                parametros[a.gv.꾋꾇()] = clausula.꽥꼠;
                parametros[a.gv.꾋꽾()] = idConvencao;
                if (clausula.꽥꽍.HasValue)
                {
                    parametros[a.gv.꽐꽻()] = clausula.꽥꽍.Value;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꼴))
                {
                    parametros[a.gv.꽐꽥()] = clausula.꽥꼴;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꽗))
                {
                    parametros[a.gv.꽢꽤()] = clausula.꽥꽗;
                }
                if (!string.IsNullOrWhiteSpace(clausula.꽥꽮))
                {
                    parametros[a.gv.꽐꽸()] = clausula.꽥꽮;
                }
                if (clausula.꽥꽣 > 0)
                {
                    parametros[a.gv.꾋꼡()] = clausula.꽥꽣;
                }

                // Keyed on 꽥꼠 and the convention id, inside the caller's transaction.
                var modeloComando = a.gv.꽐꼚();
                var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽹() };
                odbcManager.AddArgumentsValue(a.gv.꾋꾇(), clausula.꽥꼠);
                odbcManager.AddArgumentsValue(a.gv.꾋꽾(), idConvencao);
                var dataTable = conexao.GetDataTable(odbcManager, true);

                if (dataTable.Rows.Count <= 0)
                {
                    parametros[a.gv.꾋꽸()] = Guid.NewGuid().ToString();
                    var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                    var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                    modeloComando = a.gv.꽐꽜() + campos + a.gv.꾋꼼() + valores + a.gv.꽷꾗();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽹() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꽾(), clausula.꽥꼠, clausula.꽥꽮), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    // The first match's id goes last, after the set values in key order.
                    var id = dataTable.Rows[0][a.gv.꾋꽸()].ToString();
                    var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
                    modeloComando = a.gv.꽐꾍() + atualizacao + a.gv.꽐꽮();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽹() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }
                    odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                    Log.GravarLog(string.Format(a.gv.꽐꼳(), clausula.꽥꼠, clausula.꽥꽮), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Maps a code through a fixed case-insensitive table and returns the input unchanged when
        /// nothing matches. Three different keys share one target, and that target is also a key
        /// mapping to itself. A null code is looked up as an empty string, and unless that matches
        /// a key, null is returned.
        /// </summary>
        private string ConverterAbrangencia(string codigo) => new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            { a.gv.꽐꼙(), a.gv.꽐꽡() },
            { a.gv.꽐꽽(), a.gv.꽐꽘() },
            { a.gv.꽐꽘(), a.gv.꽐꽘() },
            { a.gv.꽐꼝(), a.gv.꽐꽘() },
            { a.gv.꽐꽶(), a.gv.꽐꽊() }
        }.TryGetValue(codigo ?? string.Empty, out string abrangencia) ? abrangencia : codigo;

        /// <summary>
        /// Same lookup-or-passthrough rule as ConverterAbrangencia, with a two-entry table.
        /// </summary>
        private string ConverterTipo(string codigo) => new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
        {
            { a.gv.꽐꽲(), a.gv.꽐꾇() },
            { a.gv.꽐꽴(), a.gv.꽐꾕() }
        }.TryGetValue(codigo ?? string.Empty, out string tipo) ? tipo : codigo;

        /// <summary>
        /// Insere ou atualiza os instrumentos coletivos de um sindicato.
        /// </summary>
        private void InserirInstrumentos(SindicatoCadastrado sindicato, IEnumerable<InstrumentoColetivo> instrumentos)
        {
            // Called from 꾅 with the list Requisitar returned. A null list makes Count() throw,
            // and 꾅 catches that as a failure of the current union.
            Log.GravarLog(string.Format(a.gv.꽐꽬(), instrumentos.Count()), 1L, 0L, SolutionCodes.None);

            foreach (var instrumento in instrumentos)
            {
                var parametros = new Dictionary<string, object>();
                parametros[a.gv.꽐꽕()] = sindicato.꼻();
                parametros[a.gv.꽐꼶()] = instrumento.꽥꽔;
                parametros[a.gv.꽐꼟()] = instrumento.꽥꽉;
                parametros[a.gv.꾋꾇()] = instrumento.꽥꼿;
                // Abrangência and tipo codes are translated through ConverterAbrangencia and
                // ConverterTipo, and the registration code goes through LimparCodigo. Other
                // strings are stored as received when they are not blank.
                if (!string.IsNullOrWhiteSpace(instrumento.꽥꽛))
                {
                    parametros[a.gv.꽐꾒()] = ConverterAbrangencia(instrumento.꽥꽛);
                }
                if (!string.IsNullOrWhiteSpace(instrumento.꽥꾁))
                {
                    parametros[a.gv.꽐꽞()] = instrumento.꽥꾁;
                }
                if (!string.IsNullOrWhiteSpace(instrumento.꽥꽳?.꽥꾂))
                {
                    parametros[a.gv.꽢꽤()] = instrumento.꽥꽳.꽥꾂;
                }
                if (!string.IsNullOrWhiteSpace(instrumento.꽥꽳?.꽥꽖))
                {
                    parametros[a.gv.꽐꼧()] = instrumento.꽥꽳.꽥꽖;
                }
                if (!string.IsNullOrWhiteSpace(instrumento.꽥꽓))
                {
                    parametros[a.gv.꽐꽝()] = ConverterTipo(instrumento.꽥꽓);
                }
                if (!string.IsNullOrWhiteSpace(instrumento.꽥꼸))
                {
                    parametros[a.gv.꽐꼜()] = instrumento.꽥꼸;
                }
                if (!string.IsNullOrWhiteSpace(instrumento.꽥꽧))
                {
                    parametros[a.gv.꽐꽠()] = instrumento.꽥꽧;
                }
                if (!string.IsNullOrWhiteSpace(instrumento.꽥꽅))
                {
                    parametros[a.gv.꽐꼽()] = LimparCodigo(instrumento.꽥꽅);
                }
                if (!string.IsNullOrWhiteSpace(instrumento.꽥꽔))
                {
                    parametros[a.gv.꽐꼡()] = instrumento.꽥꽔;
                }
                // Dates arrive as strings and use TryParse with the current culture, so an
                // unparsable value is left out instead of failing the instrument.
                if (DateTime.TryParse(instrumento.꽥꽚, out DateTime dataInicial))
                {
                    parametros[a.gv.꽐꼯()] = dataInicial;
                }
                if (DateTime.TryParse(instrumento.꽥꼪, out DateTime dataFinal))
                {
                    parametros[a.gv.꽐꼿()] = dataFinal;
                }
                // Year and month become the first of that month only when both are positive. A
                // month above 12 still reaches the DateTime constructor and throws
                // ArgumentOutOfRangeException, which 꾅 records as an error for this union.
                if (instrumento.꽥꼼 > 0 && instrumento.꽥꼷 > 0)
                {
                    parametros[a.gv.꽐꽔()] = new DateTime(instrumento.꽥꼼, instrumento.꽥꼷, 1);
                }
                if (DateTime.TryParse(instrumento.꽥꽨, out DateTime dataAtualizacao))
                {
                    parametros[a.gv.꽐꽉()] = dataAtualizacao;
                }
                // The update timestamp is always set, so even an unchanged instrument rewrites
                // that column.
                parametros[a.gv.꽵꼢()] = DateTime.Now;

                // Only the first entry of 꽥꽁 is used.
                var telefone = instrumento.꽥꽁?.FirstOrDefault();
                if (telefone != null)
                {
                    if (!string.IsNullOrWhiteSpace(telefone.꽸꾉))
                    {
                        parametros[a.gv.꽐꼷()] = telefone.꽸꾉;
                    }
                    if (!string.IsNullOrWhiteSpace(telefone.꽸꽿))
                    {
                        parametros[a.gv.꽐꼼()] = telefone.꽸꽿;
                    }
                }

                // The secondary phone is the first entry of 꽥꾆 whose number, after
                // RemoverFormatacao, equals sindicato.꽀() after the same cleanup. Entries with a
                // null number are skipped before RemoverFormatacao, which would throw on null; 꾅
                // has already rejected a blank sindicato.꽀().
                var telefoneSindicato = instrumento.꽥꾆?.FirstOrDefault(e => e.꽸꽿 != null && RemoverFormatacao(e.꽸꽿).Equals(RemoverFormatacao(sindicato.꽀())));
                if (telefoneSindicato != null)
                {
                    if (!string.IsNullOrWhiteSpace(telefoneSindicato.꽸꾉))
                    {
                        parametros[a.gv.꽐꽚()] = telefoneSindicato.꽸꾉;
                    }
                    if (!string.IsNullOrWhiteSpace(telefoneSindicato.꽸꽿))
                    {
                        parametros[a.gv.꽐꼪()] = telefoneSindicato.꽸꽿;
                    }
                }

                // The joined list of 꽥꼙 values is stored whenever the primary list has entries,
                // while the unified list needs both lists non-empty, as UnificarEmails also
                // checks.
                if (instrumento.꽥꼭 != null && instrumento.꽥꼭.Any())
                {
                    parametros[a.gv.꽐꽓()] = string.Join(a.gv.꾈꽦(), instrumento.꽥꼭.Select(e => e.꽥꼙));
                }
                if (instrumento.꽥꼛 != null && instrumento.꽥꼛.Any() && instrumento.꽥꼭 != null && instrumento.꽥꼭.Any())
                {
                    parametros[a.gv.꽐꽨()] = UnificarEmails(instrumento.꽥꼛, instrumento.꽥꼭);
                }

                var modeloComando = string.Empty;
                var odbcManager = new ODBCManager();
                modeloComando = a.gv.꽐꽅();
                odbcManager.CommandModel = modeloComando;
                odbcManager.TableName = a.gv.꽐꽧();
                // Existence is keyed on the instrument's 꽥꼿 and sindicato.꽀(), outside any
                // transaction. Each instrument is written at once, so a failure later in the list
                // keeps the earlier ones.
                odbcManager.AddArgumentsValue(a.gv.꾋꾇(), instrumento.꽥꼿);
                odbcManager.AddArgumentsValue(a.gv.꽐꼪(), sindicato.꽀());
                var dataTable = conexao.GetDataTable(odbcManager, false);

                if (dataTable.Rows.Count <= 0)
                {
                    // Unlike the other writers, this stores the Guid object itself as the id, not
                    // its string.
                    parametros[a.gv.꾋꽸()] = Guid.NewGuid();
                    var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                    var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                    modeloComando = a.gv.꽐꾁() + campos + a.gv.꾋꼼() + valores + a.gv.꽷꾗();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽧() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);

                    Log.GravarLog(a.gv.꽐꼭() + instrumento.꽥꽔 + a.gv.꽐꼛() + sindicato.꽀(), 1L, 0L, SolutionCodes.None);
                }
                else
                {
                    var id = dataTable.Rows[0][a.gv.꾋꽸()].ToString();
                    var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
                    modeloComando = a.gv.꽐꼸() + atualizacao + a.gv.꽐꾆();
                    odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽧() };
                    foreach (var parametro in parametros.OrderBy(e => e.Key))
                    {
                        odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                    }
                    odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

                    ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);

                    Log.GravarLog(a.gv.꽐꽁() + instrumento.꽥꽔 + a.gv.꽐꼛() + sindicato.꽀(), 1L, 0L, SolutionCodes.None);
                }
            }
        }

        /// <summary>
        /// Replaces three a.gv results with a fourth, one after another. A null input throws
        /// NullReferenceException, which is why callers check for null first.
        /// </summary>
        private string RemoverFormatacao(string valor) => valor.Replace(a.gv.꼻꽊(), a.gv.꽵())
                   .Replace(a.gv.꼻꽲(), a.gv.꽵())
                   .Replace(a.gv.꼻꼝(), a.gv.꽵());

        /// <summary>
        /// Executa uma requisição autenticada na API e retorna o conteúdo da resposta.
        /// </summary>
        private TRetorno Requisitar<TEnvio, TRetorno>(string url, global::꽀.RequisicaoRestServico.EMethod metodo, TEnvio corpo, params string[] parametros)
        {
            // A fresh account list supplies the authentication object on every call. When it has
            // no token yet, its 꽀 overload is called with no headers, and the token is read again
            // afterwards.
            var autenticacao = new global::꼻.ListaContasIntegracao().꽒();
            if (autenticacao.꾈() == null)
            {
                autenticacao.꽀((WebHeaderCollection)null, a.gv.꽒꽃());
            }

            var token = autenticacao.꾈();
            string servico = global::꽫.GarveLiaApi.UrlGarveLia;
            // clienteHttp builds the request from the fixed API base, the relative url, the method
            // and the token. The body is UTF-8 and is serialized to JSON only when corpo is not
            // null, so GET and DELETE pass null.
            var requisicao = clienteHttp.꽀(servico, url, metodo, token);
            requisicao.SetEncodingPost(Encoding.UTF8.BodyName);
            requisicao.SetUserAgent(global::꽫.꽫꽈.꽀());
            requisicao.SetContentType(a.gv.꽋꽽());
            if (corpo != null)
            {
                requisicao.SetPostData(JsonConvert.SerializeObject(corpo));
            }
            // The query parameters are joined into one string and handed to Enviar. The separator
            // set just before is the same a.gv value that ConsultarServico puts between endpoint
            // and parameters.
            requisicao.SetSeparadorParametros(a.gv.꽇꽴());

            var resposta = requisicao.Enviar(string.Join(a.gv.꽇꾾(), parametros));

            // A non-OK answer never returns. A readable API error message becomes a ExcecaoApiMonitorSindical so that
            // callers can match its exact text. An unparsable body falls back to the status
            // description, and a missing body to the default message.
            if (resposta == null || resposta?.GetStatusCode() != HttpStatusCode.OK)
            {
                if (!string.IsNullOrWhiteSpace(resposta?.GetConteudo()))
                {
                    try
                    {
                        var retornoErro = JsonConvert.DeserializeObject<RetornoErroMonitorSindical>(resposta.GetConteudo());
                        if (!string.IsNullOrEmpty(retornoErro?.꽥꾍))
                        {
                            throw new ExcecaoApiMonitorSindical(retornoErro?.꽥꾍);
                        }
                    }
                    catch (ExcecaoApiMonitorSindical erroApi)
                    {
                        throw erroApi;
                    }
                    catch (Exception erro)
                    {
                        if (!string.IsNullOrEmpty(resposta?.GetMensagem()))
                        {
                            throw new Exception(resposta?.GetMensagem());
                        }
                        throw erro;
                    }
                }
                // Also reached when the error body parses but carries an empty message, since no
                // exception was thrown inside the try.
                throw new Exception(resposta?.GetMensagem() ?? a.gv.꽐꽳());
            }

            // A 200 response is read as a RespostaApi envelope and only its Data is returned.
            // Nulls in the JSON are ignored, and nesting deeper than 128 levels makes Json.NET
            // throw.
            var configuracao = new JsonSerializerSettings { MaxDepth = 128, NullValueHandling = NullValueHandling.Ignore };
            return JsonConvert.DeserializeObject<RespostaApi<TRetorno>>(resposta?.GetConteudo(), configuracao).Data;
        }

        /// <summary>
        /// Sincroniza os instrumentos coletivos dos sindicatos cadastrados.
        /// </summary>
        public void 꾅()
        {
            // The client code is read once, before the loop and outside the try, so a missing
            // client row stops the run before any union is processed.
            var codigoCliente = ObterCodigoCliente();
            var sindicatos = ObterSindicatos(codigoCliente);
            // Counts plain errors, those not sent for intervention, since the last success. Three
            // in a row stop the run.
            var errosConsecutivos = 0;

            Log.GravarLog(string.Format(a.gv.꽐꽛(), sindicatos.Count()), 1L, 0L, SolutionCodes.None);

            foreach (var sindicato in sindicatos)
            {
                var statusMonitoramento = StatusSindicatoMonitorSindicalEnum.Enviado;
                var motivoErro = string.Empty;
                var exigeIntervencao = false;
                try
                {
                    // A blank sindicato.꽀() throws a message that ErroExigeIntervencao recognizes,
                    // so it is recorded as needing intervention instead of counting towards the
                    // stop.
                    if (string.IsNullOrWhiteSpace(sindicato.꽀()))
                    {
                        throw new Exception(a.gv.꽐꽑());
                    }

                    // Two query parameters are sent, sindicato.꽀() and the client code, each with
                    // its own fixed prefix.
                    var instrumentos = Requisitar<object, List<InstrumentoColetivo>>(a.gv.꽐꽂(), global::꽀.RequisicaoRestServico.EMethod.GET, null, a.gv.꽐꾄() + sindicato.꽀(), a.gv.꽐꼬() + codigoCliente);
                    Log.GravarLog(string.Format(a.gv.꽐꽭(), sindicato.꽀(), instrumentos.Count), 1L, 0L, SolutionCodes.None);

                    InserirInstrumentos(sindicato, instrumentos);

                    // An empty list is not an error: the union is marked NaoEncontradoInstrumentos
                    // and the error streak is reset, just as on success.
                    statusMonitoramento = instrumentos.Count <= 0 ? StatusSindicatoMonitorSindicalEnum.NaoEncontradoInstrumentos : StatusSindicatoMonitorSindicalEnum.Sucesso;
                    errosConsecutivos = 0;
                }
                catch (Exception erro)
                {
                    motivoErro = erro.Message;
                    statusMonitoramento = StatusSindicatoMonitorSindicalEnum.Erro;
                    // Only the exact message text decides between an intervention and a plain
                    // error.
                    exigeIntervencao = ErroExigeIntervencao(motivoErro);
                }
                finally
                {
                    // The condition uses the non-short-circuit |: a success status or an
                    // intervention error is stored as is, and a plain error becomes
                    // ErroNaoNotificado. Example: Erro with exigeIntervencao true stays Erro and
                    // also gets an error row; Erro with false is stored as ErroNaoNotificado.
                    var idMonitoramento = RegistrarMonitoramentoSindicato(sindicato, !statusMonitoramento.Equals(StatusSindicatoMonitorSindicalEnum.Erro) | exigeIntervencao ? statusMonitoramento : StatusSindicatoMonitorSindicalEnum.ErroNaoNotificado);

                    // Intervention errors neither raise nor reset errosConsecutivos; only plain
                    // errors raise it.
                    if (exigeIntervencao)
                    {
                        RegistrarErroMonitoramento(idMonitoramento, motivoErro);
                    }
                    else if (statusMonitoramento.Equals(StatusSindicatoMonitorSindicalEnum.Erro))
                    {
                        Log.GravarLog(a.gv.꽐꽱() + sindicato.꽀() + a.gv.꽷꼲() + motivoErro, 1L, 0L, SolutionCodes.None);
                        errosConsecutivos++;
                    }

                    //Interrompe o processamento após erros consecutivos
                    if (errosConsecutivos >= 3)
                    {
                        // Thrown from the finally block after the current union's status is saved.
                        // For the sequence plain error, intervention error, plain error, plain
                        // error, the count reaches 3 on the fourth union, and the message carries
                        // only that last motive.
                        throw new Exception(a.gv.꽐꾖() + motivoErro);
                    }
                }
            }
        }

        /// <summary>
        /// Determina se o erro ocorrido no processamento do sindicato exige intervenção manual.
        /// </summary>
        /// <param name="motivoErro">Motivo do erro</param>
        /// <returns>'True' caso o erro exija intervenção. 'False' caso não</returns>
        private bool ErroExigeIntervencao(string motivoErro)
        {
            // Exact comparison, ignoring case, against four fixed messages. A message with any
            // extra text, such as a prefix or trailing detail, does not match.
            return new List<string>() { a.gv.꽐꽑(), a.gv.꽐꾎(), a.gv.꽐꾌(), a.gv.꽐꼤() }
                   .Contains(motivoErro, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Registra o erro do monitoramento
        /// </summary>
        /// <param name="idMonitoramento">ID do monitoramento que terá o erro registrado</param>
        /// <param name="motivoErro">Motivo do erro</param>
        private void RegistrarErroMonitoramento(Guid idMonitoramento, string motivoErro)
        {
            // Runs a first command bound only to the monitoring id, then inserts a new row with a
            // fresh GUID, that monitoring id and the motive. Neither runs in a transaction, so the
            // first stays applied if the insert fails.
            string modeloComando = a.gv.꽐꽙();
            var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꾀() };
            odbcManager.AddArgumentsValue(a.gv.꽐꽺(), idMonitoramento.ToString());
            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);

            modeloComando = a.gv.꽐꼞();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꾀() };
            odbcManager.AddArgumentsValue(a.gv.꾋꽸(), Guid.NewGuid().ToString());
            odbcManager.AddArgumentsValue(a.gv.꽐꽺(), idMonitoramento.ToString());
            odbcManager.AddArgumentsValue(a.gv.꼲꼠(), motivoErro);
            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);
        }

        /// <summary>
        /// Obtém os sindicatos cadastrados.
        /// </summary>
        private IEnumerable<SindicatoCadastrado> ObterSindicatos(string codigoCliente)
        {
            // Deferred: the query runs when 꾅 first enumerates the result. int.Parse on the 꽐꽕
            // column throws FormatException on empty or non-numeric data, and every union gets the
            // codigoCliente passed in.
            var modeloComando = a.gv.꼝꾋();
            var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꼝꽐() };
            var dataTable = conexao.GetDataTable(odbcManager, false);

            foreach (DataRow dataRow in dataTable.Rows)
            {
                var sindicato = new SindicatoCadastrado();
                sindicato.꽀(dataRow[a.gv.꽗꽼()].ToString() ?? a.gv.꽵());
                sindicato.꽀(int.Parse(dataRow[a.gv.꽐꽕()].ToString()));
                sindicato.꽫(codigoCliente);

                yield return sindicato;
            }
        }

        /// <summary>
        /// Insere ou atualiza o monitoramento de um sindicato e retorna o seu ID.
        /// </summary>
        private Guid RegistrarMonitoramentoSindicato(SindicatoCadastrado sindicato, StatusSindicatoMonitorSindicalEnum status)
        {
            // Looks up by sindicato.꽀() outside any transaction. With no row, a new one is
            // inserted with the fresh GUID, client, status and current time; otherwise the first
            // row's status and time are updated and its id is returned.
            var modeloComando = string.Empty;
            var id = Guid.NewGuid();

            modeloComando = a.gv.꽐꼢();
            var odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꾏() };
            odbcManager.AddArgumentsValue(a.gv.꽗꽼(), sindicato.꽀());
            var dataTable = conexao.GetDataTable(odbcManager, false);

            if (dataTable.Rows.Count <= 0)
            {
                modeloComando = a.gv.꽐꽈();
                odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꾏() };
                odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id.ToString());
                odbcManager.AddArgumentsValue(a.gv.꽫꾓(), sindicato.꽫());
                odbcManager.AddArgumentsValue(a.gv.꽗꽼(), sindicato.꽀());
                odbcManager.AddArgumentsValue(a.gv.꽫꽍(), status);
                odbcManager.AddArgumentsValue(a.gv.꾋꽑(), DateTime.Now);
                ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);

                return id;
            }

            // Guid.Parse throws FormatException if the stored id is not a GUID, and 꾅 calls this
            // from its finally block, where nothing catches it.
            id = Guid.Parse(dataTable.Rows[0][a.gv.꾋꽸()].ToString());

            modeloComando = a.gv.꽐꾓();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꾏() };
            odbcManager.AddArgumentsValue(a.gv.꽫꽍(), status);
            odbcManager.AddArgumentsValue(a.gv.꾋꽑(), DateTime.Now);
            odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id.ToString());
            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);

            return id;
        }

        /// <summary>
        /// Obtém a URL do servidor configurada no registro ou a URL padrão do servidor informado.
        /// </summary>
        private (string url, bool usandoPadrao) ObterUrlServidor(int servidor = ServidorApp01)
        {
            // Starts from the default URL with usandoPadrao true; only a value actually read from
            // the registry clears that flag.
            string url;
            var usandoPadrao = true;

            url = a.gv.꾃꼰();
            try
            {
                // A missing intermediate subkey makes OpenSubKey return null and the next call
                // throw NullReferenceException, which lands in the outer catch. Only a null last
                // subkey skips the block and keeps the default URL.
                var chave = Registry.LocalMachine.OpenSubKey(a.gv.꽨()).OpenSubKey(a.gv.꽅()).OpenSubKey(a.gv.꾃꾃());
                if (chave != null)
                {
                    try
                    {
                        // A missing value makes GetValue return null and ToString throw, which
                        // falls to the switch; it picks the URL for server 4, server 16 or the
                        // default.
                        url = chave.GetValue(a.gv.꾃꽩()).ToString();
                        usandoPadrao = false;
                    }
                    catch
                    {
                        url = servidor switch
                        {
                            ServidorApp04 => a.gv.꾃꼠(),
                            ServidorApp16 => a.gv.꾃꽍(),
                            _ => a.gv.꾃꼰()
                        };
                    }
                }
            }
            catch
            {
                url = servidor switch
                {
                    ServidorApp04 => a.gv.꾃꼠(),
                    ServidorApp16 => a.gv.꾃꽍(),
                    _ => a.gv.꾃꼰()
                };
            }

            return (url, usandoPadrao);
        }

        /// <summary>
        /// Consulta um serviço do servidor e desserializa o XML retornado.
        /// </summary>
        private T ConsultarServico<T>(string endpoint, params string[] parametros)
        {
            // Always asks for server 1, which takes the default switch branch whenever the
            // registry lookup fails.
            var (urlServidor, usandoPadrao) = ObterUrlServidor(ServidorApp01);
            // The URL is server, endpoint, a separator and the joined parameters. With no
            // parameters the separator still ends the URL.
            var url = urlServidor + endpoint + a.gv.꽇꽴() + string.Join(a.gv.꽇꾾(), parametros);
            global::꽀.RespostaRestServico resposta = null;

            try
            {
                var requisicao = new global::꽀.RequisicaoRestServico(url, global::꽀.RequisicaoRestServico.EMethod.GET);
                // The access key depends on whether the default URL is in use, so the registry
                // server and the default server get different keys on the same day.
                requisicao.AdicionarCabecalho(a.gv.꾃꽦(), GerarChaveAcesso(usandoPadrao));
                requisicao.SetUserAgent(global::꽫.꽫꽈.꽀());
                resposta = requisicao.Enviar(a.gv.꽵());
                // Errors are logged and not rethrown: an integration exception is logged with one
                // substring replaced, anything else with a prefix. If Enviar never returned,
                // resposta stays null and default(T) is returned, which 꼲 turns into an exception.
                if (resposta.GetStatusCode() != HttpStatusCode.OK)
                {
                    throw new Exception(string.Format(a.gv.꼾꽀(), (int)resposta.GetStatusCode(), resposta.GetMensagem()));
                }
            }
            catch (global::꽫.GarveLiaIntegrationException erro)
            {
                Log.GravarLog(erro.Message.Replace(a.gv.꾃꽼(), a.gv.꾃꽵()), 1L, 0L, SolutionCodes.None);
            }
            catch (Exception erro)
            {
                Log.GravarLog(a.gv.꼾꽫() + erro.Message, 1L, 0L, SolutionCodes.None);
            }

            if (resposta == null)
            {
                return default(T);
            }

            // The body is read with DTD processing prohibited and no resolver, so a document
            // containing a DTD makes the reader throw instead of being expanded. A body that does
            // not fit T makes Deserialize throw InvalidOperationException.
            var serializador = new XmlSerializer(typeof(T));
            using (var leitor = new StringReader(resposta.GetConteudo()))
            using (var leitorXml = XmlReader.Create(leitor, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                return (T)serializador.Deserialize(leitorXml);
            }
        }

        private string GerarChaveAcesso(bool usandoPadrao)
        {
            // A hash of a hash: the inner MD5 of a fixed value is followed by today's local date
            // in a fixed format and by "true" or "false" from usandoPadrao, and that string is
            // hashed again. The key therefore changes at local midnight and differs between the
            // default and configured servers.
            return CalcularHash(CalcularHash(a.gv.꾃꼺()) + DateTime.Today.ToString(a.gv.꾈꽽()) + usandoPadrao.ToString().ToLower());
        }

        private string CalcularHash(string valor)
        {
            string hash;
            using (var md5 = MD5.Create())
            {
                // MD5 over ASCII bytes, so any non-ASCII character is hashed as '?'.
                // BitConverter.ToString yields uppercase hex pairs with separators, which pass
                // through one Replace and are then lowercased.
                hash = BitConverter.ToString(md5.ComputeHash(Encoding.ASCII.GetBytes(valor))).Replace(a.gv.꼻꼝(), a.gv.꽵()).ToLower();
            }
            return hash;
        }

        /// <summary>
        /// Verifica a situação do cliente e registra o retorno; encerra o monitoramento se o cliente não estiver ativo.
        /// </summary>
        public void 꼲()
        {
            // The session's serial number, with a fixed prefix, is the only parameter sent.
            var endpoint = a.gv.꼾꼻();
            var cliente = ConsultarServico<SituacaoClienteMonitorSindical>(endpoint, a.gv.꼾꼨() + global::꽀.DadosSessaoServico.NumeroSerie);
            var modeloComando = string.Empty;
            var odbcManager = new ODBCManager();

            // A null result means ConsultarServico got no response or logged a failure. It is
            // raised as an error rather than treated as an inactive client.
            if (cliente == null)
            {
                throw new Exception(a.gv.꼾꽒());
            }

            // An inactive client first goes through EncerrarMonitoramento and then gets the
            // distinct ExcecaoMonitorSindicalDesabilitado; the final update below does not run in
            // that case.
            if (!cliente.꽥꼮)
            {
                EncerrarMonitoramento();
                throw new ExcecaoMonitorSindicalDesabilitado(a.gv.꼾꾈());
            }

            // For an active client, three returned values and the current time are written outside
            // any transaction; 꽥꼮 is always true at this point.
            modeloComando = a.gv.꼾꽷();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꾋꼥() };
            odbcManager.AddArgumentsValue(a.gv.꽮(), cliente.꽥꼮);
            odbcManager.AddArgumentsValue(a.gv.꼾꽇(), cliente.꽥꾗);
            odbcManager.AddArgumentsValue(a.gv.꾋꾇(), cliente.꽥꼣);
            odbcManager.AddArgumentsValue(a.gv.꼾꽋(), DateTime.Now);
            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, false);
        }

        /// <summary>
        /// Insere ou atualiza uma convenção e retorna o seu ID.
        /// </summary>
        private string InserirConvencao(ConvencaoColetiva convencao, int idSindicato, string idTransferTables = null, string telefoneSindicato = null)
        {
            // A null convention returns null, which RegistrarConvencao later skips.
            if (convencao == null)
            {
                Log.GravarLog(a.gv.꼾꽰(), 1L, 0L, SolutionCodes.None);
                return null;
            }

            Log.GravarLog(string.Format(a.gv.꼾꾅(), convencao.꽥꽽, convencao.꽥꽘), 1L, 0L, SolutionCodes.None);

            var parametros = new Dictionary<string, object>();
            parametros[a.gv.꽐꽕()] = idSindicato;
            // Two columns are never empty: a missing 꽥꽘 is replaced by a formatted text built from
            // 꽥꽽, and a missing 꽥꼝 by a fixed default.
            parametros[a.gv.꽐꼶()] = convencao.꽥꽘 ?? string.Format(a.gv.꼾꼲(), convencao.꽥꽽);
            parametros[a.gv.꽐꼟()] = convencao.꽥꼝 ?? a.gv.꼾꽿();
            parametros[a.gv.꾋꾇()] = convencao.꽥꽽;
            if (!string.IsNullOrWhiteSpace(convencao.꽥꽠?.꽥꽖))
            {
                parametros[a.gv.꽐꼧()] = convencao.꽥꽠.꽥꽖;
            }
            if (!string.IsNullOrWhiteSpace(convencao.꽥꾕))
            {
                parametros[a.gv.꽐꽝()] = ConverterTipo(convencao.꽥꾕);
            }
            if (!string.IsNullOrEmpty(convencao.꽥꽴))
            {
                parametros[a.gv.꽐꾒()] = ConverterAbrangencia(convencao.꽥꽴);
            }
            // Dates equal to DateTime.MinValue, the default of a non-nullable DateTime, are left
            // out.
            if (convencao.꽥꽲 != DateTime.MinValue)
            {
                parametros[a.gv.꽐꼯()] = convencao.꽥꽲;
            }
            if (convencao.꽥꾇 != DateTime.MinValue)
            {
                parametros[a.gv.꽐꼿()] = convencao.꽥꾇;
            }
            // Same year-and-month rule as InserirInstrumentos: both positive give the first of
            // that month, and a month above 12 throws, which 꽀 catches and rolls back for the
            // whole monitored convention.
            if (convencao.꽥꽊 > 0 && convencao.꽥꽶 > 0)
            {
                parametros[a.gv.꽐꽔()] = new DateTime(convencao.꽥꽊, convencao.꽥꽶, 1);
            }

            var telefone = convencao.꽥꼜?.FirstOrDefault();
            if (telefone != null)
            {
                if (!string.IsNullOrEmpty(telefone.꽸꾉))
                {
                    parametros[a.gv.꽐꼷()] = telefone.꽸꾉;
                }
                if (!string.IsNullOrEmpty(telefone.꽸꽿))
                {
                    parametros[a.gv.꽐꼼()] = telefone.꽸꽿;
                }
            }

            // A secondary phone can match only when telefoneSindicato is supplied. 꽀 passes 꽥꽻
            // there, and with null no entry can match.
            var telefoneSecundario = convencao.꽥꽝?.FirstOrDefault(e => e.꽸꽿 != null && telefoneSindicato != null && RemoverFormatacao(e.꽸꽿).Equals(RemoverFormatacao(telefoneSindicato)));
            if (telefoneSecundario != null)
            {
                if (!string.IsNullOrWhiteSpace(telefoneSecundario.꽸꾉))
                {
                    parametros[a.gv.꽐꽚()] = telefoneSecundario.꽸꾉;
                }
                if (!string.IsNullOrWhiteSpace(telefoneSecundario.꽸꽿))
                {
                    parametros[a.gv.꽐꼪()] = telefoneSecundario.꽸꽿;
                }
            }

            if (!string.IsNullOrEmpty(convencao.꽥꽘))
            {
                parametros[a.gv.꽐꼡()] = convencao.꽥꽘;
            }
            if (!string.IsNullOrEmpty(convencao.꽥꼟))
            {
                parametros[a.gv.꽐꼜()] = convencao.꽥꼟;
            }
            if (!string.IsNullOrEmpty(convencao.꽥꼶))
            {
                parametros[a.gv.꽐꽠()] = convencao.꽥꼶;
            }
            // LimparCodigo turns null into an empty string, so the check below drops missing codes
            // as well as codes that clean to nothing.
            var codigoRegistro = LimparCodigo(convencao.꽥꽕);
            if (!string.IsNullOrEmpty(codigoRegistro))
            {
                parametros[a.gv.꽐꼽()] = codigoRegistro;
            }
            if (convencao.꽥꽬.HasValue)
            {
                parametros[a.gv.꽐꽉()] = convencao.꽥꽬.Value;
            }
            if (!string.IsNullOrEmpty(convencao.꽥꾒))
            {
                parametros[a.gv.꽐꽞()] = convencao.꽥꾒;
            }
            if (!string.IsNullOrEmpty(convencao.꽥꽠?.꽥꾂))
            {
                parametros[a.gv.꽢꽤()] = convencao.꽥꽠.꽥꾂;
            }
            if (!string.IsNullOrWhiteSpace(convencao.꽥꼡))
            {
                parametros[a.gv.꼾꾉()] = convencao.꽥꼡;
            }
            if (convencao.꽥꽞 != null && convencao.꽥꽞.Any())
            {
                parametros[a.gv.꽐꽓()] = string.Join(a.gv.꾈꽦(), convencao.꽥꽞.Select(e => e.꽥꼙));
            }
            if (convencao.꽥꼧 != null && convencao.꽥꼧.Any() && convencao.꽥꽞 != null && convencao.꽥꽞.Any())
            {
                parametros[a.gv.꽐꽨()] = UnificarEmails(convencao.꽥꼧, convencao.꽥꽞);
            }
            // Always refreshed, as in InserirInstrumentos.
            parametros[a.gv.꽵꼢()] = DateTime.Now;

            var modeloComando = string.Empty;
            var odbcManager = new ODBCManager();
            modeloComando = a.gv.꼾꽄();
            odbcManager.CommandModel = modeloComando;
            odbcManager.TableName = a.gv.꽐꽧();
            // Existence is keyed on 꽥꽽 and idSindicato inside the caller's transaction. The insert
            // returns the new GUID string and the update the first matching row's id; either
            // becomes idConvencao for the child writers in 꽀.
            odbcManager.AddArgumentsValue(a.gv.꾋꾇(), convencao.꽥꽽);
            odbcManager.AddArgumentsValue(a.gv.꽐꽕(), idSindicato);
            var dataTable = conexao.GetDataTable(odbcManager, true);

            if (dataTable.Rows.Count <= 0)
            {
                parametros[a.gv.꾋꽸()] = Guid.NewGuid().ToString();
                var campos = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key));
                var valores = string.Join(a.gv.꾈꽦(), parametros.Keys.Select(e => a.gv.꽇꽴()));
                modeloComando = a.gv.꼾꼵() + campos + a.gv.꾋꼬() + valores + a.gv.꽷꾗();
                odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽧() };
                foreach (var parametro in parametros.OrderBy(e => e.Key))
                {
                    odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
                }

                ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

                Log.GravarLog(string.Format(a.gv.꼾꾐(), convencao.꽥꽘, convencao.꽥꽽), 1L, 0L, SolutionCodes.None);
                return parametros[a.gv.꾋꽸()].ToString();
            }

            var id = dataTable.Rows[0][a.gv.꾋꽸()].ToString();
            var atualizacao = string.Join(a.gv.꾈꽦(), parametros.OrderBy(e => e.Key).Select(e => e.Key + a.gv.꾐꽖()));
            modeloComando = a.gv.꼾꽪() + atualizacao + a.gv.꼾꼰();
            odbcManager = new ODBCManager { CommandModel = modeloComando, TableName = a.gv.꽐꽧() };
            foreach (var parametro in parametros.OrderBy(e => e.Key))
            {
                odbcManager.AddArgumentsValue(parametro.Key, parametro.Value);
            }
            odbcManager.AddArgumentsValue(a.gv.꾋꽸(), id);

            ((ConexaoDBODBC)conexao).ExecuteCommand(odbcManager, true);

            Log.GravarLog(string.Format(a.gv.꼾꾃(), convencao.꽥꽘, convencao.꽥꽽), 1L, 0L, SolutionCodes.None);
            return id;
        }

        /// <summary>
        /// Keeps only the text before the first '/', then applies three Replace calls and trims.
        /// Example: "AB123/2023" keeps "AB123" before the replacements, and a code with no '/' is
        /// kept whole.
        /// </summary>
        private string LimparCodigo(string codigo)
        {
            if (string.IsNullOrEmpty(codigo))
            {
                return string.Empty;
            }

            return codigo.Split('/')[0].Replace(a.gv.꼻꽊(), a.gv.꽵())
                                       .Replace(a.gv.꼻꼝(), a.gv.꽵())
                                       .Replace(a.gv.꼻꾕(), a.gv.꽵())
                                       .Trim();
        }

        /// <summary>
        /// Unifica os e-mails complementares com os e-mails principais
        /// </summary>
        /// <param name="outrosEmails">Lista de outros e-mails</param>
        /// <param name="emails">E-mails principais</param>
        /// <returns>Unificação dos e-mails</returns>
        private string UnificarEmails(List<EmailComplementarSindicato> outrosEmails, List<EmailSindicato> emails)
        {
            // Null or empty on either side yields an empty string; both callers already check the
            // lists before calling.
            if (outrosEmails == null || !outrosEmails.Any() || emails == null || !emails.Any())
            {
                return string.Empty;
            }

            // Principal e-mails are indexed by 꽥꼳. ToDictionary throws ArgumentException on a
            // repeated code and ArgumentNullException on a null one, which fails the current
            // convention or instrument.
            var emailsPorCodigo = emails.ToDictionary(e => e.꽥꼳, e => e.꽥꽡);

            // Each complementary entry becomes 꽥꽂, a separator, and the principal address with the
            // same code, or nothing after the separator when no code matches. The entries are
            // joined in their original order.
            var emailsOutros = outrosEmails.Select(e =>
            {
                emailsPorCodigo.TryGetValue(e.꽥꾄, out string email);

                return e.꽥꽂 + a.gv.꼻꽲() + (email ?? string.Empty);
            });

            return string.Join(a.gv.꾈꽦(), emailsOutros);
        }
    }
}
