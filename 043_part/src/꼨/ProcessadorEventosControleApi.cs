/*
 * Records one control-API event, given as JSON, in the ControleAPI Sybase tables inside a single
 * transaction on the supplied connection. The public entry method reads the fields from the
 * dynamic JSON and may shift the message date when the calendar day changes. It packs the fields
 * into DadosEvento and asks VerificarInsercao whether to insert and whether to mark the row as a
 * state update. VerificarInsercao combines ConsultarEventos, GetTransactionIdControleAPI and
 * PodeUpdateState to decide. The row goes to the Viagem/Pedido table or the NF table,
 * AtualizarData runs, and any exception rolls the whole transaction back and is rethrown.
 */
namespace 꼨
{
    using ConexoesDBODBC.Sybase;
    using ConexoesDBODBC.Util;
    using Newtonsoft.Json;
    using System;
    using System.Data;
    using System.Globalization;
    using System.Text;
    using System.Threading;

    public class ProcessadorEventosControleApi
    {
        /// <summary>
        /// Severity passed to EventLogServico.IncluirLog for problems that do not abort the event;
        /// failures that end in a rethrow use "Erro" instead.
        /// </summary>
        private const string TipoAviso = "Aviso";

        /// <summary>
        /// Everything from JSON parsing to the insert and AtualizarData runs between
        /// BeginTransaction and CommitTransaction, so a failure anywhere leaves neither the insert
        /// nor the date update in place.
        /// </summary>
        public void 꽀(string json, string tipoDocumento, MultiConexaoSybase conexao)
        {
            try
            {
                conexao.BeginTransaction();

                dynamic dados = JsonConvert.DeserializeObject<object>(json);
                string transactionId = string.Empty;
                string documentoId = string.Empty;
                string canal = string.Empty;
                string modalidade = string.Empty;
                string destinatario = string.Empty;
                string retornoWs = string.Empty;
                string remetente = string.Empty;
                string nomeArquivo = string.Empty;
                string estado = string.Empty;
                string tipoEvento = string.Empty;
                string dataOriginal = string.Empty;
                string dataEvento = string.Empty;
                string dataHora = string.Empty;
                DadosEvento dadosEvento;
                bool inserir, atualizarEstado;
                try
                {
                    // Each path uses null-conditional access on the dynamic object, so a missing
                    // node yields an empty string instead of an exception; only a conversion
                    // failure reaches the catch below.
                    transactionId = dados.transactionId?.ToString() ?? string.Empty;
                    documentoId = dados.data?.documentoId?.ToString() ?? string.Empty;
                    // Unlike the other fields, a missing channel falls back to "Email" rather than
                    // to an empty string.
                    canal = dados.data?.canal?.ToString() ?? "Email";
                    modalidade = dados.data?.modalidade?.ToString() ?? string.Empty;
                    destinatario = dados.data?.details?.details?.message?.to?.ToString() ?? string.Empty;
                    retornoWs = dados.data?.details?.retornoWs?.ToString() ?? string.Empty;
                    remetente = dados.data?.details?.remetente?.ToString() ?? string.Empty;
                    nomeArquivo = dados.data?.details?.details?.file?.name?.ToString() ?? string.Empty;
                    estado = dados.data?.details?.details?.state?.code?.ToString() ?? string.Empty;
                    tipoEvento = dados.data?.details?.eventType?.ToString() ?? string.Empty;
                    // The formatted timestamp is stored as dataEvento for Viagem and Pedido and is
                    // also the value AtualizarData later parses.
                    dataHora = dados.data?.timestamp?.ToString("yyyy-MM-dd HH:mm:ss") ?? string.Empty;
                    dataOriginal = dados.data?.details?.details?.message?.dateTime?.ToString("o") ?? string.Empty;
                }
                catch (Exception ex)
                {
                    // The rethrow also passes through the outer catch, so a failed extraction is
                    // logged twice and rolls back the transaction opened above.
                    global::꽀.EventLogServico.IncluirLog("Erro ao processar controleAPI: " + ex.Message, Thread.CurrentThread.Name, "LeituraControleAPI", "Erro", conexao);
                    throw;
                }
                // Date correction is attempted only when VerificaEEmail accepts the event type and
                // the message carries an original dateTime; its own failures are only logged and
                // never abort the event.
                if (clsEventoEmail.VerificaEEmail(tipoEvento) && !string.IsNullOrEmpty(dataOriginal))
                {
                    try
                    {
                        // RoundtripKind keeps the UTC, local or unspecified kind written in the
                        // ISO "o" string, so CorrigirData receives the same instant that was
                        // serialized.
                        if (DateTime.TryParse(dataOriginal, null, DateTimeStyles.RoundtripKind, out DateTime dataParse))
                        {
                            DateTime dataCorrigida = clsData.CorrigirData(dataParse, conexao);
                            // Only a change of calendar day triggers rewriting; a correction that
                            // moves the time within the same day leaves the JSON and dataEvento
                            // untouched.
                            if (dataCorrigida.Date != dataParse.Date)
                            {
                                if (dados.data?.details?.details?.message?.dateTime != null)
                                {
                                    dados.data.details.details.message.dateTime = dataCorrigida;
                                    // Re-serializing puts the corrected dateTime into the json
                                    // text that is later stored in the @json column.
                                    json = JsonConvert.SerializeObject(dados);
                                    dataEvento = dataCorrigida.ToString("yyyy-MM-dd HH:mm:ss.fff");
                                    global::꽀.EventLogServico.IncluirLog(string.Format("Dif Data Correcao:  {0}  {1}  {2}  {3}", dataParse, dataCorrigida, tipoEvento, transactionId), Thread.CurrentThread.Name, "CorrecaoDataControleAPI", TipoAviso, conexao);
                                }
                            }
                        }
                        else
                        {
                            global::꽀.EventLogServico.IncluirLog("Aviso: Falha ao parsear dateTime original de controleAPI.json", Thread.CurrentThread.Name, "ParseDataControleAPI", TipoAviso, conexao);
                        }
                    }
                    catch (Exception ex)
                    {
                        global::꽀.EventLogServico.IncluirLog("Erro ao corrigir data de controleAPI: " + ex.Message + ".", Thread.CurrentThread.Name, "CorrecaoDataControleAPI", TipoAviso, conexao);
                    }
                }
                // Without a correction, dataEvento is derived from the raw ISO text: for example
                // "dateTtime.fraction+offset" splits at the first '.' and becomes "date time",
                // while a value with no fraction keeps its offset suffix.
                if (string.IsNullOrEmpty(dataEvento) && !string.IsNullOrEmpty(dataOriginal))
                {
                    dataEvento = dataOriginal.Split('.')[0].Replace('T', ' ');
                }
                dadosEvento = new DadosEvento
                {
                    NomeArquivo = nomeArquivo,
                    DataEvento = dataEvento,
                    Estado = estado,
                    TransactionId = transactionId,
                    DocumentoId = documentoId,
                    Destinatario = destinatario,
                    RetornoWs = retornoWs,
                    TipoEvento = tipoEvento,
                    TipoDocumento = tipoDocumento
                };
                (bool insert, bool updateState) resultado = this.VerificarInsercao(dadosEvento, conexao);
                // inserir false means the event is a duplicate, or is superseded by a successful
                // record, and nothing is written.
                inserir = resultado.insert;
                atualizarEstado = resultado.updateState;
                if (inserir)
                {
                    dados = null;

                    bool ehViagemPedido = tipoDocumento == "Viagem" || tipoDocumento == "Pedido";
                    DateTime? dataStatus = null;
                    // For the NF table this parsed date fills the status column; an empty or
                    // unparseable dataEvento stores NULL there.
                    if (!string.IsNullOrEmpty(dataEvento) && DateTime.TryParse(dataEvento, out DateTime dataConvertida))
                    {
                        dataStatus = dataConvertida;
                    }
                    StringBuilder sql = new StringBuilder();
                    if (ehViagemPedido)
                    {
                        sql.Append(" INSERT INTO ControleAPI.controleAPIViagemPedido ");
                        sql.Append(" (json, transactionId, documentId, canal, modalidade, destinatario, retornoWs, remetente, ");
                        sql.Append(" typeDoc, dataEvento) ");
                        sql.Append(" VALUES (@json, @transactionId, @documentId, @canal, @modalidade, @destinatario, @retornoWs, @remetente, @typeDoc, @dataEvento) ");
                    }
                    else
                    {
                        sql.Append(" INSERT INTO ControleAPI.controleAPINF ");
                        sql.Append(" (json, transactionId, documentId, canal, modalidade, destinatario, retornoWs, remetente, ");
                        sql.Append(" typeDoc, status, fileName, statusControleAPI, mensagemRetornoWS) ");
                        sql.Append(" VALUES (@json, @transactionId, @documentId, @canal, @modalidade, @destinatario, @retornoWs, @remetente, @typeDoc, @status, @fileName, @statusControleAPI, @mensagemRetornoWS) ");
                    }
                    ODBCManager comando = new ODBCManager
                    {
                        CommandModel = sql.ToString(),
                        TableName = ehViagemPedido ? "controleAPIViagemPedido" : "controleAPINF"
                    };
                    comando.AddArgumentsValue("@json", json);
                    comando.AddArgumentsValue("@transactionId", transactionId);
                    comando.AddArgumentsValue("@documentId", documentoId);
                    comando.AddArgumentsValue("@canal", canal);
                    comando.AddArgumentsValue("@modalidade", modalidade);
                    comando.AddArgumentsValue("@destinatario", destinatario);
                    // A state-update row is stored with an empty WS return and, in the NF table,
                    // statusControleAPI -2 instead of 0.
                    comando.AddArgumentsValue("@retornoWs", atualizarEstado ? string.Empty : retornoWs);
                    comando.AddArgumentsValue("@remetente", remetente);

                    if (ehViagemPedido)
                    {
                        // The Viagem/Pedido table gets typeDoc 2 for Viagem and 3 for Pedido;
                        // every other document type goes to the NF table with typeDoc 1.
                        int tipoDoc = tipoDocumento == "Viagem" ? 2 : 3;
                        comando.AddArgumentsValue("@typeDoc", tipoDoc);
                        comando.AddArgumentsValue("@dataEvento", dataHora);
                    }
                    else
                    {
                        comando.AddArgumentsValue("@typeDoc", 1);
                        comando.AddArgumentsValue("@status", dataStatus.HasValue ? (object)dataStatus.Value : DBNull.Value);
                        comando.AddArgumentsValue("@fileName", !string.IsNullOrEmpty(nomeArquivo) ? (object)nomeArquivo : DBNull.Value);
                        comando.AddArgumentsValue("@statusControleAPI", atualizarEstado ? -2 : 0);
                        comando.AddArgumentsValue("@mensagemRetornoWS", clsMensagemEvento.ObterMensagem(tipoEvento));
                    }
                    conexao.ExecuteCommand(comando, true);
                }
                // The date update runs even when the event was skipped, so duplicates still pass
                // their timestamp to clsRede within the same transaction.
                this.AtualizarData(dataHora, conexao, true);

                conexao.CommitTransaction();
            }
            catch (Exception ex)
            {
                // Rolling back before logging undoes any insert made above; the exception is then
                // rethrown to the caller.
                conexao.RollbackTransaction();
                global::꽀.EventLogServico.IncluirLog("Erro DB ao processar controleAPI: " + ex.Message, Thread.CurrentThread.Name, "GravacaoControleAPI", "Erro", conexao);
                throw;
            }
        }

        /// <summary>
        /// Returns (insert, updateState); the second flag is meaningful only when the first is
        /// true. A skipped event yields (false, false).
        /// </summary>
        private (bool insert, bool updateState) VerificarInsercao(DadosEvento dadosEvento, MultiConexaoSybase conexao)
        {
            (bool results, bool semStatus) eventos = this.ConsultarEventos(dadosEvento.TransactionId, dadosEvento.DocumentoId, dadosEvento.Destinatario, dadosEvento.TipoDocumento, dadosEvento.RetornoWs, conexao);
            // Skip when an Error or Sent event already exists, or, for NF documents, when a Status
            // event already exists.
            if (!eventos.results || !eventos.semStatus) return (false, false);

            // For a non-success return, the controleAPINF transaction linked to the document is
            // looked up; if GetStatus reports "Sucesso" for it, the event is logged and not
            // inserted, so a success already recorded is not followed by this row.
            if (dadosEvento.RetornoWs != "Sucesso")
            {
                long? transactionIdFromControle = GetTransactionIdControleAPI(dadosEvento.DocumentoId, conexao);
                if (transactionIdFromControle.HasValue &&
                    new clsControleAPI(conexao).GetStatus(transactionIdFromControle.Value, dadosEvento.TipoEvento, conexao) == "Sucesso")
                {
                    global::꽀.EventLogServico.IncluirLog(string.Format("TransactionId: {0}, ModalDocumentTypeCode: {1}, EventType: {2}, ProtocolIdentifier: {3}, Recipient: {4}",
                        transactionIdFromControle.Value, dadosEvento.Estado, dadosEvento.TipoEvento, dadosEvento.TransactionId,
                        string.IsNullOrEmpty(dadosEvento.RetornoWs) ? string.Empty : dadosEvento.RetornoWs),
                        Thread.CurrentThread.Name, "StatusControleAPI", TipoAviso, conexao);
                    return (false, false);
                }
            }

            // Reached only for a new event; the state-update flag depends on whether this event is
            // no newer than the latest one recorded for the same file and state.
            bool updateState = PodeUpdateState(
                dadosEvento.NomeArquivo,
                dadosEvento.DataEvento,
                dadosEvento.Estado,
                dadosEvento.DocumentoId,
                conexao
            );

            return (true, updateState);
        }

        /// <summary>
        /// Scans the events recorded for the transaction, document and recipient, and, for Viagem
        /// and Pedido, also the WS return, and reports whether the incoming event is new.
        /// </summary>
        private (bool results, bool semStatus) ConsultarEventos(
            string transactionId, string documentoId, string destinatario, string tipoDocumento, string retornoWs, MultiConexaoSybase conexao)
        {
            bool ehViagemPedido = tipoDocumento == "Viagem" || tipoDocumento == "Pedido";
            StringBuilder sql = new StringBuilder();
            sql.Append(" SELECT event, eventDateTime, status from ControleAPI.controleAPINFEvento WHERE transactionId = @transactionId AND documentId = @documentId AND destinatario = @destinatario ");
            if (ehViagemPedido)
                sql.Append(" AND retornoWS = @retornoWS ");
            ODBCManager consulta = new ODBCManager
            {
                CommandModel = sql.ToString(),
                TableName = "controleAPINF"
            };
            consulta.AddArgumentsValue("@transactionId", transactionId);
            consulta.AddArgumentsValue("@documentId", documentoId);
            consulta.AddArgumentsValue("@destinatario", destinatario);
            if (ehViagemPedido)
                consulta.AddArgumentsValue("@retornoWS", retornoWs);
            using (DataTable eventos = conexao.GetDataTable(consulta, true))
            {
                bool temErro = false;
                bool temEnvio = false;
                bool temStatus = false;

                // Event names other than Error, Sent and Status are ignored, so an empty result
                // yields (true, true).
                foreach (DataRow row in eventos.Rows)
                {
                    string evt = row["event"].ToString();
                    if (evt == "Error")
                        temErro = true;
                    else if (evt == "Sent")
                        temEnvio = true;
                    else if (evt == "Status")
                        temStatus = true;
                }
                // Any Error or Sent event already recorded for this transaction, document and
                // recipient (and, for Viagem and Pedido, WS return) marks the incoming event as a
                // duplicate.
                bool results = !temErro && !temEnvio;
                // For Viagem and Pedido semStatus is always true, so a Status row blocks only NF
                // documents; for example, an NF document with one Status row gets (true, false)
                // and is skipped.
                bool semStatus = !temStatus | ehViagemPedido;
                return (results, semStatus);
            }
        }

        /// <summary>
        /// True only when the file name is present, dataEvento parses, a linked transactionId
        /// exists, and the latest eventDateTime stored for that transaction, state and file is at
        /// or after the event's date.
        /// </summary>
        private bool PodeUpdateState(string nomeArquivo, string dataEvento, string estado, string documentoId, MultiConexaoSybase conexao)
        {
            if (string.IsNullOrEmpty(nomeArquivo))
                return false;

            try
            {
                // Parsing dataEvento here sees either the corrected "yyyy-MM-dd HH:mm:ss.fff" text
                // or the raw text trimmed at the first '.'; an empty value fails and gives false.
                if (!DateTime.TryParse(dataEvento, out DateTime dataHistorico))
                    return false;
                long? transactionId = GetTransactionIdControleAPI(documentoId, conexao);
                if (!transactionId.HasValue)
                    return false;

                ODBCManager consulta = new ODBCManager
                {
                    CommandModel = @" SELECT MAX(eventDateTime) AS MaxEventDateTime FROM ControleAPI.controleAPINFEvento WHERE transactionId = @transactionId AND state = @state AND fileName = @fileName ",
                    TableName = "controleAPINFEvento"
                };
                consulta.AddArgumentsValue("transactionId", transactionId.Value);
                consulta.AddArgumentsValue("@state", estado);
                consulta.AddArgumentsValue("@fileName", nomeArquivo);
                using (DataTable resultado = conexao.GetDataTable(consulta, true))
                {
                    // MAX over no rows can still return a single row holding NULL, which the
                    // DBNull check below handles.
                    if (resultado.Rows.Count == 0)
                        return false;

                    var val = resultado.Rows[0]["MaxEventDateTime"];
                    if (val == DBNull.Value || string.IsNullOrEmpty(val.ToString()))
                        return false;

                    DateTime dataBanco = DateTime.Parse(val.ToString());
                    // An event dated on or before the newest stored event is treated as late
                    // history, which makes the caller store it as a state update.
                    if (dataHistorico <= dataBanco)
                    {
                        global::꽀.EventLogServico.IncluirLog(string.Format("Data do histórico ({0:yyyy-MM-dd HH:mm:ss.fff}) é <= data do banco ({1:yyyy-MM-dd HH:mm:ss.fff})", dataHistorico, dataBanco), Thread.CurrentThread.Name, "PodeUpdateState", TipoAviso, conexao);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any query or parse failure, including DateTime.Parse on the stored value, is
                // only logged and counts as "no state update".
                global::꽀.EventLogServico.IncluirLog("Erro PodeUpdateState: " + ex.Message, Thread.CurrentThread.Name, "PodeUpdateState", TipoAviso, conexao);
                return false;
            }
        }

        /// <summary>
        /// Returns the transactionId of one controleAPINF row with the given documentId, or null
        /// when there is none or when the query or long parse fails.
        /// </summary>
        private long? GetTransactionIdControleAPI(string documentoId, MultiConexaoSybase conexao)
        {
            try
            {
                ODBCManager consulta = new ODBCManager
                {
                    CommandModel = @" SELECT transactionId FROM ControleAPI.controleAPINF WHERE documentId = @documentId LIMIT 1 ",
                    TableName = "controleAPINF"
                };
                consulta.AddArgumentsValue("@documentId", documentoId);
                using (DataTable resultado = conexao.GetDataTable(consulta, true))
                {
                    if (resultado.Rows.Count == 0)
                        return null;
                    return long.Parse(resultado.Rows[0]["transactionId"].ToString());
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog("Erro GetTransactionIdControleAPI: " + ex.Message, Thread.CurrentThread.Name, "GetTransactionIdControleAPI", TipoAviso, conexao);
                return null;
            }
        }

        /// <summary>
        /// Does nothing for an empty dataHora; a value that does not parse is logged as "Erro" and
        /// skipped without throwing, so the transaction still commits.
        /// </summary>
        private void AtualizarData(string dataHora, MultiConexaoSybase conexao, bool atualizar = false)
        {
            if (!string.IsNullOrEmpty(dataHora))
            {
                if (DateTime.TryParse(dataHora, out DateTime data))
                {
                    new clsRede().AtualizarDataEvento(data, conexao, atualizar);
                    return;
                }
                global::꽀.EventLogServico.IncluirLog("Erro ao converter a data " + dataHora, Thread.CurrentThread.Name, "AtualizarData", "Erro", conexao);
            }
        }

        /// <summary>
        /// Carries the extracted event fields from the entry method into VerificarInsercao and its
        /// helpers as one value.
        /// </summary>
        private struct DadosEvento
        {
            public string NomeArquivo;
            public string DataEvento;
            public string Estado;
            public string TransactionId;
            public string DocumentoId;
            public string Destinatario;
            public string RetornoWs;
            public string TipoEvento;
            public string TipoDocumento;
        }
    }
}
