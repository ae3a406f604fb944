/*
 * Takes JSON event documents, stores them in the database inside one transaction, and later works
 * through the stored pending rows to update per-conversation control, status and contact rows. The
 * entry point 꽀(json, idEvento, conn) picks one of two document types from the event id, skips
 * keys already stored, inserts the raw json with extracted fields, passes the event date to
 * IntegrationPublicationLastDateRepository, and commits or rolls back. The second entry point
 * 꽫(conn) reads the pending rows back. For each one it resolves a company code, sends the document
 * either to ProcessarNovaConversa or to VerificarStatusConversa, and marks the row only when that
 * path reports true. Command text, table names and argument keys all come from gv calls, and every
 * query runs on the conn argument. Write paths log and rethrow, while lookup paths log and return
 * false or Empty.
 */
using System;
using System.Threading;
using System.Data;
using static System.String;
using System.Text;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.ConexoesDBBase;
using 꽀;
using ConexoesDBODBC.Util;
using atendimento;
using Newtonsoft.Json;
using System.Security.Cryptography;
using atendimento.Enums;
using a;
using gv = a.gv; // atendimento.gv (now written) and a.gv are both imported; this file reads a.gv

namespace 꼨
{

    /// <summary>
    /// Every public method works on the conn argument it is given; the state an instance carries is
    /// the ValidaAnexos helper.
    /// </summary>
    public class ProcessadorEventosConversa
    {

        #region VARIÁVEIS E CONSTANTES LOCAIS

        private const string CampoCodiEmp = "CODI_EMP";

        private MultiConexaoSybase Conexao { get; set; }


        #endregion VARIÁVEIS E CONSTANTES LOCAIS   

        #region CLASSES LOCAIS
        /// <summary>
        /// The value ValidaAnexos.꽫 returns is what the methods below store as a status and compare
        /// with 1 to 4; one instance serves every call on this processor.
        /// </summary>
        private LeitorStatusProtocolo ValidaAnexos = new LeitorStatusProtocolo();
        #endregion

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="conn"></param>
        public ProcessadorEventosConversa(MultiConexaoSybase conn = null)
        {
            this.Conexao = conn;
        }


        /// <summary>
        /// Metodo para processar arquivo e gravar dados no banco
        /// </summary>
        /// <param name="json"></param>
        /// <param name="idEvento"></param>
        public void 꽀(string json, string idEvento, MultiConexaoSybase conn)
        {

            // The transaction is opened first so that the duplicate check, the insert and the date
            // update commit together; any exception, including an unknown event id, reaches the
            // catch below, which rolls everything back.
            try
            {

                (conn as ConexaoDBODBC).BeginTransaction();

                // processar decides both the document type to deserialize and, through
                // ValidarNaoProcessado, which table is checked for duplicates: true means
                // DocumentoConsentimento and gv.꽆꽖(), false means DocumentoEventoConversa and
                // gv.꽆꽯().
                bool processar = false;
                string codi_emp = string.Empty;
                string DataEventoUTC = string.Empty;
                // Nulls and unknown JSON members are ignored, so partial payloads still
                // deserialize here; the pending path in ProcessarEventoPendente deserializes with
                // default settings instead.
                var settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    MissingMemberHandling = MissingMemberHandling.Ignore
                };

                // Three event ids select the consent path and a fourth selects the status path;
                // any other id throws with the id appended to the message, so nothing is written
                // for it.
                if (idEvento == gv.꽆꼺() || idEvento == gv.꽆꼥() || idEvento == gv.꽆꼦())
                {
                    processar = true;
                }
                else if (idEvento == gv.꽆꽆())
                {
                    processar = false;
                }
                else
                {
                    throw new Exception(gv.꽆꽏() + idEvento);
                }

                

                if (processar)
                {
                    // codi_emp from 꾍꽅 is the duplicate-check key, and DataEventoUTC is the
                    // envelope date 꽯꾐 formatted with gv.꼺꼟(), the same format GravarEvento uses
                    // for plataforma and DataClient.
                    global::꽇.DocumentoConsentimento Documento = JsonConvert.DeserializeObject<global::꽇.DocumentoConsentimento>(json, settings);
                    codi_emp = Documento.꾍꽅.ToString();
                    DataEventoUTC = Documento.꼳꽟.꽯꾐.ToString(gv.꼺꼟());
                    if (!IsNullOrEmpty(codi_emp))
                    {
                        // When a row with this key already exists the insert is skipped, yet
                        // execution still falls through to AtualizarDataEvento and the commit, so
                        // a repeated delivery only refreshes the stored date.
                        if (this.ValidarNaoProcessado(codi_emp, processar, conn))
                            this.GravarEvento(Documento, json, conn);
                    }
                    else
                    {
                        // An empty key aborts the whole call; the catch rolls back, logs and
                        // rethrows.
                        throw new Exception(gv.꽆꾑());
                    }
                    Documento = null;
                }
                else
                {
                    // Same sequence as the consent branch, but with the status document,
                    // GravarEventoStatus and the gv.꽆꽯() table for the duplicate check.
                    global::꽇.DocumentoEventoConversa Documento = JsonConvert.DeserializeObject<global::꽇.DocumentoEventoConversa>(json, settings);
                    codi_emp = Documento.꾍꽅.ToString();
                    DataEventoUTC = Documento.꼳꽌.꽯꾊.ToString(gv.꼺꼟());
                    if (!IsNullOrEmpty(codi_emp))
                    {
                        if (this.ValidarNaoProcessado(codi_emp, processar, conn))
                            this.GravarEventoStatus(Documento, json, conn);
                    }
                    else
                    {
                        throw new Exception(gv.꽆꾑());
                    }
                    Documento = null;
                }
                // Runs after the insert and before the commit, so an exception from the repository
                // rolls the insert back; a date that does not parse is only logged and the commit
                // still happens.
                this.AtualizarDataEvento(DataEventoUTC, conn, true);
                (conn as ConexaoDBODBC).CommitTransaction();
            }
            catch (Exception ex)
            {
                (conn as ConexaoDBODBC).RollbackTransaction();
                // The log entry is written through the same conn after the rollback; the original
                // exception is rethrown so the caller sees the failure.
                global::꽀.EventLogServico.IncluirLog(gv.꽆꼱() + ex.Message, Thread.CurrentThread.Name,
                gv.꽆꾊(), gv.꼣(), conn);
                throw;
            }

        }


        /// <summary>
        /// Método utilizado para salvar os dados dos arquivos
        /// </summary>
        /// <param name="Documento"></param>
        /// <param name="json"></param>
        /// <param name="conn"></param>
        /// <exception cref="Exception"></exception>
        private void GravarEvento(global::꽇.DocumentoConsentimento Documento, string json, MultiConexaoSybase conn)
        {

            // Any failure in this method is logged here and rethrown to 꽀, which rolls the
            // transaction back.
            try
            {

                string id_emp = Documento.꾍꽅.ToString();
                string codi_arqxml = Documento.꼳꽟.꽯꾉.ToString();
                string id_evento = Documento.꼳꽟.꽯꽿.ToString();
                string plataforma = Documento.꼳꽟.꽯꾐.ToString(gv.꼺꼟());
                // DataAux falls back to local now when the nested chain is missing; DataClient
                // falls back to the envelope date 꽯꾐, so in that case the gv.꽆꼻() and gv.꽆꾋()
                // arguments carry identical text.
                DateTime DataAux = Documento?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽮?.꽯꼥 ?? DateTime.Now;
                DateTime DataClient = Documento?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽮?.꽯꼦 ?? Documento.꼳꽟.꽯꾐;
                string dataAux = DataAux.ToString(gv.꼺꼟());
                string contato_id = string.Empty;
                string protocolo = string.Empty;
                string etiquetas = string.Empty;
                string idconversa = string.Empty;
                // Starts at 1 and is replaced by the status code ValidaAnexos.꽫 returns for
                // protocolo; when protocolo is missing the call still runs with Empty.
                int id_status = 1;
                string numero = string.Empty;

                // Extraction failures are logged here with their own message and rethrown; the
                // outer catch logs again and 꽀 logs a third time, so one bad document yields three
                // log entries.
                try
                {
                    contato_id = Documento?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽗?.꽯꽣.ToString() ?? Empty;
                    protocolo = Documento?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽗?.꽯꽃 ?? Empty;
                    etiquetas = Documento?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽮?.꽯꼺.ToString() ?? Empty;
                    idconversa = Documento?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽮?.꽯꼹 ?? Empty;
                    numero = Documento?.꼳꽟?.꽯꼰?.꽯꾃 ?? Empty;
                    id_status = (int)ValidaAnexos.꽫(protocolo);
                }
                catch (Exception ex)
                {
                    global::꽀.EventLogServico.IncluirLog(gv.꽆꽟() + ex.Message, System.Threading.Thread.CurrentThread.Name,
                        gv.꽆꽌(), gv.꼢(), conn);
                    throw;
                }


                // The command is three gv fragments joined in fixed order and targets gv.꽆꽖(), the
                // table ValidarNaoProcessado checks and 꽫 later reads pending rows from.
                StringBuilder sbQuery = new StringBuilder();
                sbQuery.Append(gv.꽆꼫());
                sbQuery.Append(gv.꽆꽤());
                sbQuery.Append(gv.꽆꾂());

                ODBCManager odbc = new ODBCManager() { CommandModel = sbQuery.ToString(), TableName = gv.꽆꽖() };
                // The raw json goes under the gv.꼺꽽() key, which is the column 꽫 reads back and
                // hands to ProcessarEventoPendente.
                odbc.AddArgumentsValue(gv.꼺꽽(), json);
                odbc.AddArgumentsValue(gv.꽫꾏(), codi_arqxml);
                odbc.AddArgumentsValue(gv.꼦꼢(), id_evento);
                // id_emp under gv.꼦꼠() is the value ValidarNaoProcessado matches on, which is what
                // lets a second delivery be recognised.
                odbc.AddArgumentsValue(gv.꼦꼠(), id_emp);
                odbc.AddArgumentsValue(gv.꽆꾈(), contato_id);
                odbc.AddArgumentsValue(gv.꽆꼻(), plataforma);
                odbc.AddArgumentsValue(gv.꽆꾔(), etiquetas);
                odbc.AddArgumentsValue(gv.꽆꽀(), idconversa);
                odbc.AddArgumentsValue(gv.꽫꽍(), id_status);
                odbc.AddArgumentsValue(gv.꽆꽢(), dataAux);
                // An empty or null numero is sent as DBNull.Value; the other fields read in the
                // inner try are sent as Empty when absent.
                odbc.AddArgumentsValue(gv.꽆꽷(), !IsNullOrEmpty(numero) ? (object)numero : System.DBNull.Value);
                odbc.AddArgumentsValue(gv.꽆꾋(), DataClient.ToString(gv.꼺꼟()));
                (conn as ConexaoDBODBC).ExecuteCommand(odbc, true);
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(gv.꽆꽐() + ex.Message, System.Threading.Thread.CurrentThread.Name,
                    gv.꽆꼾(), gv.꼣(), conn);
                throw;
            }

        }

        /// <summary>
        /// Método utilizado para salvar os dados dos arquivos
        /// </summary>
        /// <param name="Documento"></param>
        /// <param name="json"></param>
        /// <param name="conn"></param>
        /// <exception cref="Exception"></exception>
        private void GravarEventoStatus(global::꽇.DocumentoEventoConversa Documento, string json, MultiConexaoSybase conn)
        {

            // Same structure as GravarEvento: extraction errors are logged and rethrown, the outer
            // catch logs again and rethrows so 꽀 rolls back.
            try
            {
                string id_emp = Documento.꾍꽅.ToString();
                string dataEvento = string.Empty;
                string idConversaExterno = string.Empty;
                string motivo_status = string.Empty;
                try
                {
                    // These reads have no null-conditional operators, so a missing 꽯꽌, 꽯꾔 or 꽯꾋
                    // object throws and is logged by the catch below.
                    idConversaExterno = Documento.꼳꽌.꽯꽌.꽯꽤 ?? string.Empty;
                    dataEvento = Documento.꼳꽌.꽯꽌.꽯꾔.꽯꾋.꽯꽾.ToString();
                    motivo_status = Documento.꼳꽌.꽯꽌.꽯꾔.꽯꾋.꽯꾍 ?? string.Empty;
                }
                catch (Exception ex)
                {
                    global::꽀.EventLogServico.IncluirLog(gv.꽆꼩() + ex.Message, System.Threading.Thread.CurrentThread.Name,
                        gv.꽆꼘(), gv.꼢(), conn);
                    throw;
                }

                StringBuilder sbQuery = new StringBuilder();
                sbQuery.Append(gv.꽆꼣());
                sbQuery.Append(gv.꽆꼮());
                sbQuery.Append(gv.꽆꾗());

                // Inserts into gv.꽆꽯(), the table ValidarNaoProcessado checks when processar is
                // false; the json and id_emp keys match those used by GravarEvento.
                ODBCManager odbc = new ODBCManager() { CommandModel = sbQuery.ToString(), TableName = gv.꽆꽯() };
                odbc.AddArgumentsValue(gv.꼺꽽(), json);
                odbc.AddArgumentsValue(gv.꼦꼠(), id_emp);
                odbc.AddArgumentsValue(gv.꽆꾈(), dataEvento);
                odbc.AddArgumentsValue(gv.꼦꽈(), idConversaExterno);
                odbc.AddArgumentsValue(gv.꽆꽀(), motivo_status);
                (conn as ConexaoDBODBC).ExecuteCommand(odbc, true);
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(gv.꽆꽻() + ex.Message, System.Threading.Thread.CurrentThread.Name,
                    gv.꽆꽥(), gv.꼣(), conn);
                throw;
            }

        }

        /// <summary>
        /// Método utilizado para validar se o registro já foi processado
        /// </summary>
        /// <param name="id_emp"></param>
        /// <param name="tipoConsulta"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        private bool ValidarNaoProcessado(string id_emp, bool tipoConsulta, MultiConexaoSybase conn)
        {

            // An empty key is reported as already processed, so no insert follows; 꽀 throws before
            // calling with an empty key.
            if (IsNullOrEmpty(id_emp))
                return false;

            string tabela;

            if (tipoConsulta)
            {
                tabela = gv.꽆꽖();
            }
            else
            {
                tabela = gv.꽆꽯();
            }

            // The table name is placed between gv.꽆꽸() and gv.꽆꼚() in the command text, while
            // id_emp is passed as an argument.
            ODBCManager odbc = new ODBCManager() { CommandModel = gv.꽆꽸() + tabela + gv.꽆꼚(), TableName = tabela };
            odbc.AddArgumentsValue(gv.꼦꼠(), id_emp);

            using (DataTable dt = conn.GetDataTable(odbc, true))
            {
                // True only when zero rows match; for example, one existing row with this key
                // gives false and the insert is skipped.
                return dt.Rows.Count == 0;
            }

        }

        private void AtualizarDataEvento(string sData, MultiConexaoSybase conn, bool gravarLog = false)
        {
            // Empty text does nothing; text DateTime.TryParse rejects is logged but not thrown, so
            // the caller's transaction still commits.
            if (!IsNullOrEmpty(sData))
            {
                // sData was produced with ToString(gv.꼺꼟()) and is read back with the current
                // culture, so the two must agree for the date to reach the repository.
                if (DateTime.TryParse(sData, out DateTime dData))
                {
                    new IntegrationPublicationLastDateRepository().꽀(dData, conn, gravarLog);
                }
                else
                {
                    global::꽀.EventLogServico.IncluirLog(gv.꽆꽹() + sData, Thread.CurrentThread.Name,
                        gv.꽆꽜(), gv.꼣(), conn);
                }
            }
        }

        /// <summary>
        /// Pending rows come from gv.꽆꽖(), the table GravarEvento writes; each row's stored json is
        /// processed in turn, and only rows whose processing reports true are changed.
        /// </summary>
        public GeneralReturns 꽫(MultiConexaoSybase conn)
        {
            //Consulta os eventos que ainda sao pendentes
            ODBCManager odbc1 = new ODBCManager() { TableName = gv.꽆꽖(), CommandModel = gv.꽆꽾() };
            using (DataTable dt = conn.GetDataTable(odbc1, false))
            {
                // An exception from ProcessarEventoPendente, for example one rethrown by
                // ProcessarNovaConversa, leaves this loop and the method; rows handled before it
                // have already gone through UpdateDataTable, since there is no transaction here.
                foreach (DataRow item in dt.Rows)
                {
                    var validaTermino = this.ProcessarEventoPendente(item[gv.꼺꽽()].ToString(), conn);
                    // A false result leaves the row as it is, so it is selected again on the next
                    // call; true sets gv.꼺꽘() to 1 and stamps gv.꾅꽔() with local time.
                    if (validaTermino.Item1)
                    {
                        // UpdateDataTable receives the whole table after each successful row
                        // rather than once after the loop.
                        item[gv.꼺꽘()] = 1;
                        item[gv.꾅꽔()] = DateTime.Now;
                        (conn as ConexaoDBODBC).UpdateDataTable(dt, odbc1, false);
                    }
                }
            }
            // Success is returned whenever the loop finishes, whatever the per-row outcomes were.
            return GeneralReturns.Success;
        }

        /// <summary>
        /// Item2 carries the document only on true; the false branch returns null, and 꽫 reads only
        /// Item1.
        /// </summary>
        private (bool, global::꽇.DocumentoConsentimento) ProcessarEventoPendente(string sJson, MultiConexaoSybase conn)
        {
            long iCodiEmp = 0;
            string plataforma;

            // 꼳꽟.꽯꼰.꽯꼴.꽯꽗 must all be present, because the id is read from them below without null
            // checks.
            global::꽇.DocumentoConsentimento Documento = JsonConvert.DeserializeObject<global::꽇.DocumentoConsentimento>(sJson);
            // A result of 0 means no matching contact row and is passed unchanged to the queries
            // that follow.
            iCodiEmp = this.꽀(Documento.꼳꽟, conn); //Consultar o codigo da empresa pelo codigo WhatsApp
            plataforma = Documento.꼳꽟.꽯꼰.꽯꼴.꽯꽗.꽯꽣.ToString();

            // When a row already exists for this id and company code, the event goes through
            // ProcessarNovaConversa, whose outcome does not change the result unless it throws;
            // otherwise VerificarStatusConversa decides, and its false keeps the row pending.
            if (this.ExisteRegistroConversa(plataforma, iCodiEmp, conn))
            {
                this.ProcessarNovaConversa(Documento, iCodiEmp, conn);
            }
            else if (!this.VerificarStatusConversa(Documento, iCodiEmp, conn))
            {
                return (false, null);
            }

            return (true, Documento);
        }

        /// <summary>
        /// Método para consultar o código da empresa pelo id.
        /// </summary>
        /// <param name="contato"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        public long 꽀(global::꼨.ConsentEventEnvelope contato, MultiConexaoSybase conn)
        {
            // Looks up the gv.꾈() table by contato.꽯꾉 under the gv.꼨꽣() key and reads the gv.꽷()
            // column; ConsultarIdContato does the reverse lookup on the same table.
            string sTabela = gv.꾈();
            long idContato = 0;

            ODBCManager odbc = new ODBCManager() { CommandModel = gv.꽆꾍() + sTabela + gv.꽆꼳(), TableName = sTabela };
            odbc.AddArgumentsValue(gv.꼨꽣(), contato.꽯꾉.ToString());

            using (DataTable dt = conn.GetDataTable(odbc, false))
            {
                // No row gives 0; when several rows match only the first is read.
                if (dt.Rows.Count > 0)
                {
                    // int.Parse throws on text that is not an integer; the exception is not caught
                    // here and leaves through ProcessarEventoPendente.
                    idContato = int.Parse(dt.Rows[0][gv.꽷()].ToString());
                }
            }
            return idContato;
        }

        /// <summary>
        /// Método utilizado para validar se já existe registro da conversa
        /// </summary>
        /// <param name="plataforma"></param>
        /// <param name="codiEmp"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        private bool ExisteRegistroConversa(string plataforma, long codiEmp, MultiConexaoSybase conn)
        {

            // An empty id counts as no record, which sends the event to VerificarStatusConversa.
            if (IsNullOrEmpty(plataforma))
                return false;

            string tabela = gv.꽆꼙();

            // Matches on both the id (gv.꽆꾈() key) and the company code (gv.꽷() key); a row stored
            // under another company code does not count.
            ODBCManager odbc = new ODBCManager() { CommandModel = gv.꽆꽡() + tabela + gv.꽆꽽(), TableName = tabela };
            odbc.AddArgumentsValue(gv.꽆꾈(), plataforma);
            odbc.AddArgumentsValue(gv.꽷(), codiEmp);

            using (DataTable dt = conn.GetDataTable(odbc, false))
            {
                return dt.Rows.Count > 0;
            }
        }

        /// <summary>
        /// True only when numero maps to an id through ConsultarIdContato and a row in gv.꼦꾀()
        /// matches that id together with idConversaExterno; every failure, including database
        /// errors, is logged and returned as false rather than thrown.
        /// </summary>
        public bool 꽀(long numero, string idConversaExterno, MultiConexaoSybase conn)
        {
            try
            {
                string plataforma = this.ConsultarIdContato(numero, conn);
                if (IsNullOrEmpty(plataforma))
                {
                    return false;
                }

                ODBCManager odbc = new ODBCManager() { CommandModel = gv.꽆꽘(), TableName = gv.꼦꾀() };
                odbc.AddArgumentsValue(gv.꽫꾏(), plataforma);
                odbc.AddArgumentsValue(gv.꽆꾈(), idConversaExterno);
                using (DataTable dt = conn.GetDataTable(odbc, false))
                {
                    // A match is also logged, with idConversaExterno and numero filled into the
                    // gv.꽆꼝() format.
                    bool success = dt.Rows.Count > 0;
                    if (success)
                        global::꽀.EventLogServico.IncluirLog(Format(gv.꽆꼝(), idConversaExterno, numero), Thread.CurrentThread.Name,
                          gv.꽆꽶(), gv.꽆꽊(), conn);
                    return success;
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(gv.꽆꽲() + ex.Message, Thread.CurrentThread.Name,
                    gv.꽆꾇(), gv.꼣(), conn);
                return false;
            }

        }

        /// <summary>
        /// Reads gv.꼨꽣() from the first gv.꾈() row whose gv.꽷() equals codigoContato; no row, an
        /// empty cell or any exception all yield Empty, which 꽀(numero, ...) treats as not found.
        /// </summary>
        private string ConsultarIdContato(long codigoContato, MultiConexaoSybase conn)
        {
            try
            {
                ODBCManager odbc = new ODBCManager() { CommandModel = gv.꽒꽄(), TableName = gv.꾈() };
                odbc.AddArgumentsValue(gv.꽷(), codigoContato);
                using (DataTable dt = conn.GetDataTable(odbc, false))
                {
                    if (dt.Rows.Count > 0)
                    {
                        return dt.Rows[0][gv.꼨꽣()]?.ToString() ?? Empty;
                    }
                }
                return Empty;
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(gv.꽆꽴() + ex.Message, Thread.CurrentThread.Name,
                    gv.꽆꾕(), gv.꼣(), conn);
                return Empty;
            }
        }

        /// <summary>
        /// Método para processar o evento de nova conversa
        /// </summary>
        /// <param name="conversa"></param>
        /// <param name="iCodiEmp"></param>
        /// <param name="conn"></param>
        private void ProcessarNovaConversa(global::꽇.DocumentoConsentimento conversa, long iCodiEmp, MultiConexaoSybase conn)
        {
            try
            {
                // The id 꽯꽣 keys the control row, the date check and the command lookup; the
                // status code comes from passing 꽯꽃 to ValidaAnexos.꽫.
                string sIdDaConversa = conversa.꼳꽟.꽯꼰.꽯꼴.꽯꽗.꽯꽣.ToString();
                string NumeroCelular = conversa.꼳꽟.꽯꼰.꽯꼴.꽯꽗.꽯꽃 ?? Empty;
                int EventoProtocolo = ValidaAnexos.꽫(NumeroCelular);

                string data = conversa.꼳꽟.꽯꼰.꽯꼴.꽯꽮.꽯꼦.ToString();
                // Empty date text falls back to local now; otherwise DateTime.Parse is used, and
                // text it cannot read throws into the catch below.
                DateTime DataEventoUTC = IsNullOrEmpty(data) ? DateTime.Now : DateTime.Parse(data);

                // When no earlier event is stored this is DateTime.MinValue, so the first event
                // of a conversation is always processed.
                DateTime iUltimaDataEventoReal = this.ConsultarUltimaDataEvento(sIdDaConversa, conn);

                //assegura que esta sendo processado o ultimo evento da conversa
                if (DataEventoUTC < iUltimaDataEventoReal)
                {
                    // Example: stored 10:05, incoming 10:03, so nothing is written, yet
                    // ProcessarEventoPendente still returns true and the row is marked; an equal
                    // date passes and is written again.
                    return;
                }

                // The control row is written before the command check, so the latest date is
                // stored even when no command exists.
                this.AtualizarControleEvento(sIdDaConversa, iCodiEmp, EventoProtocolo, DataEventoUTC, conn);

                // The status update runs only when a row exists in gv.꽆꽍() for the same id and
                // company code.
                if (this.ExisteComando(sIdDaConversa, iCodiEmp, conn))
                {
                    this.AtualizarStatusEvento(sIdDaConversa, iCodiEmp, EventoProtocolo, conn);
                }
            }
            catch (Exception ex)
            {
                // Logged and rethrown, so the exception also ends the loop in 꽫.
                global::꽀.EventLogServico.IncluirLog(gv.꽆꽬() + ex.Message, Thread.CurrentThread.Name,
                    gv.꽆꽕(), gv.꼣(), conn);
                throw;
            }
        }

        /// <summary>
        /// Consultar em sua tabela historica IA 
        /// A real data do ultimo evento SendMessage para controlar
        /// Quando o cliente de envio muito rapido e varios eventos executam de maneiras simultanea
        /// Pois pode-se manipular esta tabela de maneira segura
        /// </summary>
        /// <param name="codi_contato_whatsapp"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        private DateTime ConsultarUltimaDataEvento(string codi_contato_whatsapp, MultiConexaoSybase conn)
        {
            // Reads gv.꽆꾒(), the table AtualizarControleEvento writes, and its gv.꽆꾋() column,
            // which holds the dtEventoReal written there.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append(gv.꽆꼶());
            sbQuery.Append(gv.꽆꼟());
            ODBCManager odbc1 = new ODBCManager() { CommandModel = sbQuery.ToString(), TableName = gv.꽆꾒() };
            odbc1.AddArgumentsValue(gv.꽆꾈(), codi_contato_whatsapp);
            using (DataTable dt = conn.GetDataTable(odbc1, false))
            {
                if (dt.Rows.Count == 0)
                {
                    return DateTime.MinValue;
                }
                // Only the first row is used; an empty or non-date value makes DateTime.Parse
                // throw, which ProcessarNovaConversa logs and rethrows.
                return DateTime.Parse(dt.Rows[0][gv.꽆꾋()]?.ToString());
            }
        }

        /// <summary>
        /// Atualizar o evento SendMessage
        /// Inserir ou atualizar as informações de controle
        /// </summary>
        /// <param name="sIdDaConversa"></param>
        /// <param name="iCodiEmp"></param>
        /// <param name="status"></param>
        /// <param name="dtEventoReal"></param>
        /// <param name="conn"></param>
        private void AtualizarControleEvento(string sIdDaConversa, long iCodiEmp, int status, DateTime dtEventoReal, MultiConexaoSybase conn)
        {
            // Three gv fragments; the last, gv.꽆꽝(), also ends the command in
            // AtualizarStatusEvento. The number of affected rows is not checked.
            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append(gv.꽆꽞());
            sbQuery.Append(gv.꽆꼧());
            sbQuery.Append(gv.꽆꽝());
            ODBCManager odbc1 = new ODBCManager() { CommandModel = sbQuery.ToString(), TableName = gv.꽆꾒() };
            odbc1.AddArgumentsValue(gv.꽫꽍(), status);
            // The DateTime is passed as a value; ConsultarUltimaDataEvento later reads it back
            // through DateTime.Parse.
            odbc1.AddArgumentsValue(gv.꽆꾋(), dtEventoReal);
            odbc1.AddArgumentsValue(gv.꽆꾈(), sIdDaConversa);
            odbc1.AddArgumentsValue(gv.꽷(), iCodiEmp);

            (conn as ConexaoDBODBC).ExecuteCommand(odbc1, false);
        }

        /// <summary>
        /// Consultar se existe algum comando para executar
        /// </summary>
        /// <param name="sIdDaConversa"></param>
        /// <param name="iCodiEmp"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        private bool ExisteComando(string sIdDaConversa, long iCodiEmp, MultiConexaoSybase conn)
        {
            // An empty id returns false, so no status update follows.
            if (IsNullOrEmpty(sIdDaConversa))
                return false;

            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append(gv.꽆꼜());
            // Queries gv.꽆꽍(), the same table 꼻 reads.
            ODBCManager odbc1 = new ODBCManager() { CommandModel = sbQuery.ToString(), TableName = gv.꽆꽍() };
            odbc1.AddArgumentsValue(gv.꽆꾈(), sIdDaConversa);
            odbc1.AddArgumentsValue(gv.꽷(), iCodiEmp);
            using (DataTable dt1 = conn.GetDataTable(odbc1, false))
            {
                return dt1.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Atualizar o evento SendMessage
        /// </summary>
        /// <param name="sIdDaConversa"></param>
        /// <param name="iCodiEmp"></param>
        /// <param name="iUpdateStatus"></param>
        /// <param name="conn"></param>
        private void AtualizarStatusEvento(string sIdDaConversa, long iCodiEmp, int iUpdateStatus, MultiConexaoSybase conn)
        {
            // Status 1 gives processado 1; any other code (2, 3, 4 and so on) gives 0.
            bool processado = false;
            if (iUpdateStatus == 1)
            {
                processado = true;
            }

            StringBuilder sbQuery = new StringBuilder();
            sbQuery.Append(gv.꽆꽠());
            sbQuery.Append(gv.꽆꼽());
            sbQuery.Append(gv.꽆꼡());
            sbQuery.Append(gv.꽆꽝());
            // Four gv fragments; after the command runs, the id, company code and status are
            // logged through the gv.꽆꽔() format.
            ODBCManager odbc1 = new ODBCManager() { CommandModel = sbQuery.ToString(), TableName = gv.꽆꼯() };
            odbc1.AddArgumentsValue(gv.꽫꽍(), iUpdateStatus);
            odbc1.AddArgumentsValue(gv.꽆꼿(), processado ? 1 : 0);
            odbc1.AddArgumentsValue(gv.꽆꾈(), sIdDaConversa);
            odbc1.AddArgumentsValue(gv.꽷(), iCodiEmp);

            (conn as ConexaoDBODBC).ExecuteCommand(odbc1, false);
            global::꽀.EventLogServico.IncluirLog(Format(gv.꽆꽔(), sIdDaConversa, iCodiEmp, iUpdateStatus), Thread.CurrentThread.Name, gv.꾗(), gv.꼢(), conn);
        }

        /// <summary>
        /// Método para processar o evento verifica o status da conversa
        /// </summary>
        /// <param name="conversa"></param>
        /// <param name="iCodiEmp"></param>
        /// <param name="conn"></param>
        private bool VerificarStatusConversa(global::꽇.DocumentoConsentimento conversa, long iCodiEmp, MultiConexaoSybase conn)
        {
            try
            {
                // 꽯꾃 serves both as the date text and as the key passed to ConsultarUltimoEvento
                // and AtualizarStatusContato; RepetirDisparo reads the same field as idconversa.
                string DataEventoUTC = conversa.꼳꽟.꽯꼰.꽯꾃;
                string sIdDaConversa = conversa.꼳꽟.꽯꼰.꽯꼴.꽯꽗.꽯꽣.ToString();
                string NumeroCelular = conversa.꼳꽟.꽯꼰.꽯꼴.꽯꽗.꽯꽃 ?? Empty;
                int EventoProtocolo = ValidaAnexos.꽫(NumeroCelular);

                // Status codes 3 and 4 are logged and reported as done without any write, so 꽫
                // marks the row.
                if (EventoProtocolo == 3 || EventoProtocolo == 4)
                {
                    global::꽀.EventLogServico.IncluirLog(gv.꽆꽉(), Thread.CurrentThread.Name, gv.꽆꼷(), gv.꼢(), conn);
                    return true;
                }

                //Verifica ultimo status e a ultima data
                DateTime DataClient = conversa?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽮?.꽯꼥 ?? DateTime.Now;
                DateTime DataEvento = conversa?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽮?.꽯꼦 ?? DateTime.Now;

                // An empty 꽯꾃 returns false, which keeps the row pending for the next run.
                if (IsNullOrEmpty(DataEventoUTC))
                {
                    global::꽀.EventLogServico.IncluirLog(gv.꽆꼼() + sIdDaConversa + gv.꽆꽚(), System.Threading.Thread.CurrentThread.Name,
                            gv.꽆꼷(), gv.꼢(), conn);
                    return false;
                }

                //Verifica ultimo registro na tabela de historico
                var consExiste = this.ConsultarUltimoEvento(DataEventoUTC, conn);
                // With no earlier row this logs and reports done without writing; otherwise Item1
                // is the gv.꽆꽅() column of that row, written back below under the same key.
                if (IsNullOrEmpty(consExiste.Item1))
                {
                    global::꽀.EventLogServico.IncluirLog(Format(gv.꽆꼪(), DataEventoUTC, iCodiEmp), Thread.CurrentThread.Name, gv.꽆꽓(), gv.꼢(),
                    conn);
                    return true;
                }
                string data = consExiste.Item1;
                // A repeat reported by RepetirDisparo also ends here as done, with no write.
                if (this.RepetirDisparo(conversa, iCodiEmp, conn))
                {
                    return true;
                }

                // Only status 1 updates contact rows, and it does so before the control row is
                // written.
                if (EventoProtocolo == 1)
                {
                    this.AtualizarStatusContato(iCodiEmp, DataEventoUTC, conn);
                }

                // The final write goes to gv.꽆꾒() with seven arguments; true is returned
                // afterwards, whatever the row count.
                string sQuery = string.Empty;
                sQuery += gv.꽆꽨();

                StringBuilder sbQuery = new StringBuilder();
                sbQuery.Append(sQuery);
                ODBCManager odbc1 = new ODBCManager() { CommandModel = sbQuery.ToString(), TableName = gv.꽆꾒() };
                odbc1.AddArgumentsValue(gv.꽷(), iCodiEmp);
                odbc1.AddArgumentsValue(gv.꽆꽅(), data);
                odbc1.AddArgumentsValue(gv.꽆꽧(), DataEventoUTC);
                odbc1.AddArgumentsValue(gv.꽆꾈(), sIdDaConversa);
                odbc1.AddArgumentsValue(gv.꽫꽍(), EventoProtocolo);
                odbc1.AddArgumentsValue(gv.꽆꾁(), DataClient);
                odbc1.AddArgumentsValue(gv.꽆꾋(), DataEvento);

                (conn as ConexaoDBODBC).ExecuteCommand(odbc1, false);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one rethrown by AtualizarStatusContato, becomes false, so
                // the pending row is retried on the next run of 꽫.
                global::꽀.EventLogServico.IncluirLog(gv.꽆꼭() + ex.Message, Thread.CurrentThread.Name,
                    gv.꽆꼛(), gv.꼣(), conn);
                return false;
            }
        }




        /// <summary>
        /// Realiza update atualizando o status do contato
        /// </summary>
        /// <param name="iCodiEmp"></param>
        /// <param name="sIdDaConversa"></param>
        /// <param name="conn"></param>
        private void AtualizarStatusContato(long iCodiEmp, string sIdDaConversa, MultiConexaoSybase conn)
        {
            try
            {
                // An empty key returns without writing.
                if (IsNullOrEmpty(sIdDaConversa))
                {
                    return;
                }
                StringBuilder sbQuery = new StringBuilder();
                sbQuery.Append(gv.꽆꼸());
                // Updates gv.꽆꼙(), the table ExisteRegistroConversa reads, with the fixed status
                // 2; the affected-row count is logged only when above zero.
                ODBCManager odbc1 = new ODBCManager() { CommandModel = sbQuery.ToString(), TableName = gv.꽆꼙() };
                odbc1.AddArgumentsValue(gv.꽷(), iCodiEmp);
                odbc1.AddArgumentsValue(gv.꽆꽧(), sIdDaConversa);
                odbc1.AddArgumentsValue(gv.꽫꽍(), 2);
                int quantidade = (conn as ConexaoDBODBC).ExecuteCommand(odbc1, false);
                if (quantidade > 0)
                {
                    global::꽀.EventLogServico.IncluirLog(Format(gv.꽆꾆(), quantidade, iCodiEmp, sIdDaConversa),
                        Thread.CurrentThread.Name, gv.꽆꽁(), gv.꼢(), conn);
                }
            }
            catch (Exception ex)
            {
                // Rethrown to VerificarStatusConversa, which turns it into false.
                global::꽀.EventLogServico.IncluirLog(gv.꽆꽳() + ex.Message, Thread.CurrentThread.Name,
                    gv.꽆꽛(), gv.꼣(), conn);
                throw;
            }
        }

        /// <summary>
        /// Método que pesquisa no banco de dados o ultimo evento realizado na conversa
        /// </summary>
        /// <param name="codicontato"></param>
        /// <param name="idconversa"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        internal string 꼻(long codicontato, string idconversa, MultiConexaoSybase conn)
        {
            // Reads the first gv.꽆꽍() row for the company code and id: no row gives Empty, a row
            // with an empty gv.꼦꽈() gives gv.꽆꾄(), otherwise that column's text; errors are logged
            // and Empty is returned.
            try
            {
                string sQuery = gv.꽆꽑();
                StringBuilder sbQuery = new StringBuilder();
                sbQuery.Append(sQuery);
                ODBCManager odbc1 = new ODBCManager() { CommandModel = sbQuery.ToString(), TableName = gv.꽆꽍() };
                odbc1.AddArgumentsValue(gv.꽷(), codicontato);
                odbc1.AddArgumentsValue(gv.꽆꽂(), idconversa);
                using (DataTable dt = conn.GetDataTable(odbc1, true))
                {
                    if (dt.Rows.Count == 0)
                    {
                        return Empty;
                    }
                    if (dt.Rows.Count > 0)
                    {
                        string codeventochatbot = dt.Rows[0][gv.꼦꽈()]?.ToString();
                        return IsNullOrEmpty(codeventochatbot) ? gv.꽆꾄() : codeventochatbot;
                    }
                }
            }
            catch (Exception ex)
            {
                global::꽀.EventLogServico.IncluirLog(gv.꽆꼬() + idconversa + gv.꽷꼲() + ex.Message, Thread.CurrentThread.Name,
                    gv.꽆꽭(), gv.꼣(), conn);
            }
            return Empty;
        }

        /// <summary>
        /// Repete a logica do disparo
        /// </summary>
        /// <param name="conversa"></param>
        /// <param name="iCodiEmp"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        private bool RepetirDisparo(global::꽇.DocumentoConsentimento conversa, long iCodiEmp, MultiConexaoSybase conn)
        {
            try
            {
                // Only documents whose 꽯꽩 equals gv.꽆꽰() can count as a repeat, and status codes 1
                // and 2 never do.
                string vGravar = conversa?.꼳꽟?.꽯꼰?.꽯꽩 ?? Empty;
                if (vGravar != gv.꽆꽰())
                {
                    return false;
                }
                string protocolo = conversa?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽗?.꽯꽃 ?? Empty;
                int iUpdateStatus = ValidaAnexos.꽫(protocolo);
                if (iUpdateStatus == 1 || iUpdateStatus == 2)
                {
                    return false;
                }

                string idconversa = conversa?.꼳꽟?.꽯꼰?.꽯꾃 ?? Empty;
                // The 꼻 result must be neither Empty nor gv.꽆꽰(); an empty gv.꼦꽈() cell maps to
                // gv.꽆꾄(), which counts as a repeat whenever it differs from gv.꽆꽰().
                string data = this.꼻(iCodiEmp, idconversa, conn);
                if (data == gv.꽆꽰() || data == Empty)
                {
                    return false;
                }

                string sSendMessage = conversa?.꼳꽟?.꽯꼰?.꽯꼴?.꽯꽗?.꽯꽣.ToString() ?? Empty;

                // The five values go to Format as one string array; returning true then makes
                // VerificarStatusConversa skip its write.
                global::꽀.EventLogServico.IncluirLog(Format(gv.꽆꽱(),
                    new string[]
                        {iCodiEmp.ToString(), idconversa, sSendMessage, protocolo, IsNullOrEmpty(data) ? gv.꽆꾖(): data}),
                     System.Threading.Thread.CurrentThread.Name, gv.꽆꾎(), gv.꼢(), conn);
                return true;
            }
            catch (Exception ex)
            {
                // Errors become false, so the event continues to the normal write in
                // VerificarStatusConversa.
                global::꽀.EventLogServico.IncluirLog(gv.꽆꾌() + ex.Message, Thread.CurrentThread.Name,
                    gv.꽆꼤(), gv.꼣(), conn);
                return false;
            }
        }

        /// <summary>
        /// Método chama a procedure para consultar ultimo evento da conversa
        /// </summary>
        /// <param name="sIdDaConversa"></param>
        /// <param name="conn"></param>
        /// <returns></returns>
        private (string, string) ConsultarUltimoEvento(string sIdDaConversa, MultiConexaoSybase conn)
        {
            // The table name is placed between two gv fragments and rows are filtered by the
            // gv.꽆꽂() key.
            string tabela = gv.꽆꽙();
            string sQuery = gv.꽆꾀() + tabela + gv.꽆꽺();
            ODBCManager odbc1 = new ODBCManager() { CommandModel = sQuery, TableName = tabela };
            odbc1.AddArgumentsValue(gv.꽆꽂(), sIdDaConversa);
            using (DataTable dt1 = conn.GetDataTable(odbc1, false))
            {
                if (dt1.Rows.Count > 0)
                {
                    string sRetorno = dt1.Rows[0][gv.꽆꽅()].ToString();
                    string sEventoProtocolo = dt1.Rows[0][gv.꽆꼞()].ToString();
                    return (sRetorno, sEventoProtocolo);
                }
                // With no row, Item1 is null and Item2 echoes the input; VerificarStatusConversa
                // tests only Item1.
                return (null, sIdDaConversa);
            }
        }
    }
}
