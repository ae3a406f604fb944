/*
 * Polls an HTTP endpoint for chatbot action requests in a background loop and records each new
 * request in the GECHATBOT_ACOES table, optionally also sending it to a data-center database
 * through EFIntegrationWrapper. processoThread drives each cycle: it opens the Sybase connection
 * held in iConexao, calls buscarInformacoesMock (which fetches and deserializes the JSON list and
 * hands it to gravarAcoes), then closes the connection and waits. For each request, gravarAcoes
 * checks the installed accounting version and the report's state, skips a request whose
 * GUID_EXTERNO is already stored once, and inserts a row marked Pendente or Erro; Erro rows also
 * get a reason through inserirErro. Every query goes through the shared iConexao, so all helpers
 * rely on conectarBanco having run earlier in the same cycle.
 */
using atendimento.Chatbot;
using atendimento.Chatbot.Banco;
using atendimento.Comum;
using atendimento.Solbenor;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;

namespace atendimento.Chatbot
{
    /// <summary>
    /// processoThread takes an object argument, matching a ParameterizedThreadStart delegate.
    /// Another thread ends the loop by setting ibParar, and ibThreadIniciada reports whether the
    /// loop is still running.
    /// </summary>
    class ThreadTarefas
    {
        /// <summary>
        /// Fallback wait, in minutes, that getMinutosAguardar returns when the registry value is
        /// absent or not an integer.
        /// </summary>
        public const int MINUTOS_AGUARDAR = 1;
        /// <summary>
        /// Passed as the last argument to SetConnection and to GetError, so both calls name the
        /// same data-center connection.
        /// </summary>
        public const string CHATBOT = "CHATBOT";

        /// <summary>
        /// Values written to DEPENDE_ESCRITORIO: NAO for requests accepted as Pendente, SIM for
        /// requests rejected with an Erro reason.
        /// </summary>
        public const int NAO = 0;
        public const int SIM = 1;

        /// <summary>
        /// Null between cycles. conectarBanco sets it, desconectarBanco clears it, and every query
        /// in this class reads it.
        /// </summary>
        private ConexoesDBODBC.MultiConexaoSybase iConexao;
        /// <summary>
        /// One requester instance is reused for every poll made by executarRequisicao.
        /// </summary>
        private SolbenorHttpRequester onvioHttpRequester = new SolbenorHttpRequester();

        /// <summary>
        /// Checked at the top of each loop cycle and once per second inside aguardar. A stop
        /// therefore takes effect within about a second while waiting, or after the current cycle
        /// finishes.
        /// </summary>
        public bool ibParar { get; set; }
        /// <summary>
        /// Set true on entry to processoThread and reset in its finally block, so it also goes
        /// false when the loop exits through an exception.
        /// </summary>
        public bool ibThreadIniciada { get; set; }

        /// <summary>
        /// Opens the main Sybase connection. In data-center mode it also reads the DW settings from
        /// configuration and registers the EF connection. Exceptions are only logged. Because
        /// desconectarBanco clears iConexao after every cycle, the next cycle calls this method
        /// again whether or not this attempt succeeded.
        /// </summary>
        private void conectarBanco()
        {
            try
            {
                iConexao = new ConexoesDBODBC.MultiConexaoSybase();
                // The data-center flag is copied before conectar is called, so the connection
                // object already holds it when connecting.
                iConexao.ibDataCenter = ControleEventLog.ibDataCenter;
                iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Thread de busca de acões do chatbot");

                if (ControleEventLog.ibDataCenter){
                    DadosConexao.nomeBancoDW = Utils.GetConfiguracao("nomeBancoDW");
                    DadosConexao.hostDW = Utils.GetConfiguracao("hostDW");
                    // int.Parse throws if portaDW is missing or not numeric. The catch below then
                    // logs it, and SetConnection is not attempted this cycle.
                    DadosConexao.portaDW = int.Parse(Utils.GetConfiguracao("portaDW"));
                    DadosConexao.usuarioDW = Utils.GetConfiguracao("usuarioDW");
                    DadosConexao.senhaDW = Utils.GetConfiguracao("senhaDW");
                    // A false result is only logged. The cycle goes on, and the InsertAction calls
                    // in gravarAcoes use this connection.
                    if (!EFIntegrationWrapper.SetConnection(DadosConexao.nomeBancoDW, DadosConexao.hostDW, DadosConexao.portaDW, DadosConexao.usuarioDW, DadosConexao.senhaDW, CHATBOT)){
                        ControleEventLog.of_incluir_log("Erro criando a conexão ao banco do datacenter.", "Erro");
                    }
                }
            }
            catch (Exception e)
            {
                ControleEventLog.of_incluir_log("Erro.\n\nMensagem: " + e.Message + "\n\nDetalhes:\n\n" + e.StackTrace, "Erro");
            }
        }

        /// <summary>
        /// Nulls the field, so the next cycle of processoThread calls conectarBanco again.
        /// </summary>
        private void desconectarBanco()
        {            
            if (iConexao != null)
            {
                iConexao.desconectar();
                iConexao = null;
            }
        }

        /// <summary>
        /// Reads the wait interval from the LocalMachine registry value mim_aguardar_acoes_chatbot.
        /// Any of these cases falls back to MINUTOS_AGUARDAR: a missing intermediate subkey
        /// (OpenSubKey returns null and the next call throws), a missing final subkey (the null
        /// check), or a missing or non-numeric value (the parse throws). Example: a value of "5"
        /// returns 5, while "abc" returns 1.
        /// </summary>
        public int getMinutosAguardar()
        {
            int miAguardar = MINUTOS_AGUARDAR;

            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE")
                                                                                       .OpenSubKey("Exemplo Software")
                                                                                       .OpenSubKey("DorleVex");
                if (key != null)
                {
                    try
                    {
                        miAguardar = int.Parse(key.GetValue("mim_aguardar_acoes_chatbot").ToString());
                    }
                    catch (Exception)
                    {
                        miAguardar = MINUTOS_AGUARDAR;
                    }
                }
            }
            catch (Exception)
            {
                miAguardar = MINUTOS_AGUARDAR;
            }

            return miAguardar;
        }

        /// <summary>
        /// Returns the registry value url. If the subkey or the value is missing, the resulting
        /// NullReferenceException is caught and an empty string is returned.
        /// </summary>
        private string getUrlMock()
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Exemplo Software\\Chatbot");
                return key.GetValue("url").ToString();                
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// Reads the endpoint value the same way getUrlMock reads url, with the same empty-string
        /// fallback.
        /// </summary>
        private string getEndpointMock()
        {
            try
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Exemplo Software\\Chatbot");
                return key.GetValue("endpoint").ToString();                
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal; null becomes an
        /// empty string. Example: a'b becomes a''b, which gives WHERE GUID_EXTERNO = 'a''b'.
        /// </summary>
        private static string escaparSql(string valor)
        {
            return valor == null ? "" : valor.Replace("'", "''");
        }

        /// <summary>
        /// Loops until ibParar is true. Each cycle connects if needed, polls and stores requests,
        /// disconnects, then waits. The connection is opened fresh every cycle and is never held
        /// during the wait. The helpers catch most exceptions themselves; one that escapes ends the
        /// loop, and the finally block still clears ibThreadIniciada.
        /// </summary>
        public void processoThread(object aArgumento)
        {             
            try
            {
                ibThreadIniciada = true;

                while (!ibParar)
                {                    
                    if (iConexao == null)
                    {
                        conectarBanco();
                    }

                    buscarInformacoesMock();

                    // Closing here leaves iConexao null, so the next cycle's null check
                    // reconnects.
                    desconectarBanco();

                    // The interval is read again on every cycle, so a registry change takes effect
                    // without restarting the thread.
                    aguardar(getMinutosAguardar());
                }

            }
            finally
            {
                ibThreadIniciada = false;
            }
        }

        /// <summary>
        /// executarRequisicao catches its own errors and returns sucesso false. In that case
        /// nothing is stored this cycle. Deserialization and storage errors are logged here.
        /// </summary>
        private void buscarInformacoesMock()
        {            
            Retorno retorno = executarRequisicao();

            try
            {

                if (retorno.sucesso)
                {
                    // objetoAdicional holds the RequisicaoRESTFulResposta set by
                    // executarRequisicao, and its body must be a JSON array of DadosAcaoChatbot.
                    // If the body deserializes to null, gravarAcoes throws on Count and logs it.
                    List<DadosAcaoChatbot> listaDadosAcaoChatbot = JsonConvert.DeserializeObject<List<DadosAcaoChatbot>>(((RequisicaoRESTFulResposta)retorno.objetoAdicional).Conteudo);
                    gravarAcoes(listaDadosAcaoChatbot);
                }
            }
            catch (Exception e) { 
                ControleEventLog.of_incluir_log("Erro.\n\nMensagem: " + e.Message + "\n\nDetalhes:\n\n" + e.StackTrace, "Erro");
            }
        }

        /// <summary>
        /// Looks up the report by GUID. If there is no row, Codigo is null and the report is
        /// Inexistente. If the installed version is older than the report's VERSAO_CONTABIL, it is
        /// Desatualizado. On a query error, the default object is returned.
        /// </summary>
        private DadosRelatorioChatbot buscaDadosRelatorio(string guidRelatorio)
        {
            DadosRelatorioChatbot drc = new DadosRelatorioChatbot();

            try
            {
                StringBuilder sCmd = new StringBuilder();
                // When one GUID has several rows, ORDER BY makes the row with the lowest CODIGO
                // the one that is read.
                sCmd.Append("   SELECT CODIGO, TEMPO_LIMITE_EXECUCAO, VERSAO_CONTABIL ");
                sCmd.Append("     FROM BETHADBA.GECHATBOT_RELATORIOS ");
                sCmd.Append("    WHERE GUID_RELATORIO = '" + escaparSql(guidRelatorio) + "' ");
                sCmd.Append(" ORDER BY CODIGO ASC");

                using (DataTable dt = iConexao.getDadosSelect(sCmd.ToString(), "DadosRelatorioChatbot"))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // The direct int casts throw if a column is NULL or holds another numeric
                        // type. The catch then returns drc partly filled, for example with Codigo
                        // set but the later fields left at their defaults.
                        drc.Codigo = ((int)dt.Rows[0]["CODIGO"]);
                        drc.TempoLimiteExecucao = ((int)dt.Rows[0]["TEMPO_LIMITE_EXECUCAO"]);
                        string versaoContabil = dt.Rows[0]["VERSAO_CONTABIL"].ToString();
                        drc.VersaoContabil = versaoContabil;
                        // A failure inside verificaVersaoContabil returns false, so the report is
                        // then marked Desatualizado.
                        if (verificaVersaoContabil(versaoContabil))
                        {
                            drc.Situacao = SituacaoRelatorio.OK;
                        }
                        else
                        {
                            drc.Situacao = SituacaoRelatorio.Desatualizado;
                        }
                    }
                    else
                    {
                        drc.Codigo = null;
                        drc.Situacao = SituacaoRelatorio.Inexistente;
                    }
                }

            }
            catch (Exception e)
            {
                ControleEventLog.of_incluir_log("Erro.\n\nMensagem: " + e.Message + "\n\nDetalhes:\n\n" + e.StackTrace, "Erro");
            }

            return drc;
        }

        /// <summary>
        /// Returns true when the installed accounting version, read from the first GEPROP row, is
        /// at least versao. Returns false when GEPROP has no rows or the query throws.
        /// </summary>
        private bool verificaVersaoContabil(string versao)
        {
            bool retorno = false;

            try
            {
                StringBuilder sCmd = new StringBuilder();
                sCmd.Append("   SELECT VSIS_CONTABIL, ASIS_CONTABIL ");
                sCmd.Append("     FROM BETHADBA.GEPROP ");

                using (DataTable dt = iConexao.getDadosSelect(sCmd.ToString(), "DadosRelatorioChatbot")) {
                    // The installed string is VSIS_CONTABIL with dots and dashes removed, followed
                    // by ASIS_CONTABIL padded to two digits; for example, 1.2-3 and 7 give 12307.
                    // It is compared with versao as a string: against 12400 it is smaller, giving
                    // false, and against 12300 it gives true. A null versao always compares as
                    // smaller, so it passes.
                    if (dt.Rows.Count > 0) { 
                        //Versão do sistema contábil em formato de data
                        string versaoAtual = dt.Rows[0]["VSIS_CONTABIL"].ToString().Replace(".", "").Replace("-", "") + string.Format("{0:00}", (int)dt.Rows[0]["ASIS_CONTABIL"]);
                        //Verifica se a versão é maior ou igual a da requisição
                        retorno = (versaoAtual.CompareTo(versao) >= 0);                    
                    }
                }

            }
            catch (Exception e)
            {
                ControleEventLog.of_incluir_log("Erro.\n\nMensagem: " + e.Message + "\n\nDetalhes:\n\n" + e.StackTrace, "Erro");
            }

            return retorno;
        }

        /// <summary>
        /// One failing request is logged and skipped, and the rest of the batch continues.
        /// The failed request is retried on the next poll.
        /// </summary>
        private void gravarAcoes(List<DadosAcaoChatbot> listaDadosAcaoChatbot){
            try{
                // A null list throws here and is caught by the outer catch, so nothing in the
                // batch is stored.
                Console.WriteLine("Pedidos: " + listaDadosAcaoChatbot.Count);
                
                foreach (DadosAcaoChatbot dacb in listaDadosAcaoChatbot)
                {                    
                    try
                    {
                    // Reads the version token from the request's Parametros JSON. A null
                    // Parametros, or text that is not a JSON object, throws, and the inner catch
                    // then skips this item. A missing token yields null, which passes the version
                    // check.
                    bool retornoVersao = verificaVersaoContabil((string)JObject.Parse(dacb.Parametros.ToString()).SelectToken("version"));
                    DadosRelatorioChatbot dados = buscaDadosRelatorio(dacb.GuidRelatorio);

                    DadosAcaoErroChatBot erro = null;
                    // These values are set on dacb itself because the data-center branch
                    // serializes the whole object.
                    dacb.CodigoRelatorio = dados.Codigo;
                    dacb.Situacao = SituacaoProcessamento.Pendente;
                    dacb.DependeEscritorio = NAO;
                    dacb.Conexao = DadosConexao.isConexao;

                    // Reasons are chosen in priority order: first the request's own version, then
                    // a missing report, then any other non-OK report state.
                    if (!retornoVersao || (dados.Situacao != SituacaoRelatorio.OK)) 
                    {
                        dacb.Situacao = SituacaoProcessamento.Erro;
                        dacb.DependeEscritorio = SIM;

                        erro = new DadosAcaoErroChatBot();
                        erro.GuidExterno = dacb.GuidExterno;
                        erro.DataHora = DateTime.Now;
                        if (!retornoVersao)
                        {
                            erro.MensagemMotivo = "Esta versão do sistema contábil não suporta o pedido realizado, favor atualizar o sistema.";
                        }
                        else if (dados.Situacao == SituacaoRelatorio.Inexistente)
                        {
                            erro.MensagemMotivo = "Relatório inexistente, favor atualizar o sistema.";
                        }
                        else
                        {
                            erro.MensagemMotivo = "Relatório desatualizado, favor atualizar o sistema.";
                        }
                    }

                    StringBuilder sCmd = new StringBuilder();
                    sCmd.Append("   SELECT CODIGO, GUID_ONVIO, GUID_EXTERNO, GUID_ONVIO_ESCRITORIO, GUID_ONVIO_EMPRESA, GUID_CONTATO, DADOS_CONTATO, GUID_RELATORIO, CODIGO_RELATORIO, TEMPO_LIMITE_EXECUCAO, SITUACAO, DEPENDE_ESCRITORIO, PARAMETROS, DATA_HORA_SOLICITACAO_EXTERNA, DATA_HORA_SOLICITACAO_ONVIO, DATA_HORA_SOLICITACAO_CONTABIL, DATA_HORA_INICIO_PROCESSAMENTO, DATA_HORA_FIM_PROCESSAMENTO, CONEXAO ");
                    sCmd.Append("     FROM BETHADBA.GECHATBOT_ACOES ");
                    // This query both detects an already stored request and supplies a DataTable
                    // with the table's columns for NewRow.
                    sCmd.Append("    WHERE GUID_EXTERNO = '" + escaparSql(dacb.GuidExterno) + "' ");
                    sCmd.Append(" ORDER BY CODIGO ASC");                    

                    using (DataTable dt = iConexao.getDadosSelect(sCmd.ToString(), "DadosAcoesChatbot"))
                    {
                        // Exactly one existing row means the request is already stored, so it is
                        // skipped; continue also disposes dt. With zero rows, or with more than
                        // one, a new row is inserted.
                        if (dt.Rows.Count == 1)
                        {
                            continue;
                        }

                        DataRow dr = dt.NewRow();
                        dr["GUID_ONVIO"] = dacb.GuidOnvio;
                        dr["GUID_EXTERNO"] = dacb.GuidExterno;
                        dr["GUID_ONVIO_ESCRITORIO"] = dacb.GuidOnvioEscritorio;
                        dr["GUID_ONVIO_EMPRESA"] = dacb.GuidOnvioEmpresa;
                        dr["GUID_CONTATO"] = dacb.GuidContato;
                        // Throws if DadosContato or Parametros is null, which skips this
                        // item.
                        dr["DADOS_CONTATO"] = dacb.DadosContato.ToString();
                        dr["GUID_RELATORIO"] = dacb.GuidRelatorio;
                        if (dados.Codigo.HasValue)
                        {
                            // The report code is nullable, so a missing report is written as
                            // DBNull instead of a number.
                            dr["CODIGO_RELATORIO"] = dados.Codigo;
                        }
                        else
                        {
                            dr["CODIGO_RELATORIO"] = DBNull.Value;
                        }
                        dr["TEMPO_LIMITE_EXECUCAO"] = dados.TempoLimiteExecucao;
                        dr["SITUACAO"] = dacb.Situacao;
                        dr["DEPENDE_ESCRITORIO"] = dacb.DependeEscritorio;
                        dr["PARAMETROS"] = dacb.Parametros.ToString();
                        dr["DATA_HORA_SOLICITACAO_EXTERNA"] = dacb.DataHoraSolicitacaoExterna;
                        dr["DATA_HORA_SOLICITACAO_ONVIO"] = dacb.DataHoraSolicitacaoOnvio;
                        dr["CONEXAO"] = DadosConexao.isConexao;

                        // In data-center mode the request goes through InsertAction before the
                        // local row is saved. On failure the text from GetError is logged and
                        // break leaves the foreach. Neither this row nor any later request in the
                        // batch is stored in this cycle.
                        if (ControleEventLog.ibDataCenter)
                        {
                            string json = JsonConvert.SerializeObject(dacb);
                            bool retorno = EFIntegrationWrapper.InsertAction(json);
                            if (!retorno)
                            {
                                string erroEF = EFIntegrationWrapper.GetError(CHATBOT);
                                ControleEventLog.of_incluir_log("Erro.\n\nMensagem: " + erroEF, "Erro");
                                break;
                            }
                        }
                            
                        // The new row is added to the selected table and written back with
                        // updateDataTable, which gets the same SELECT text.
                        dt.Rows.Add(dr);                           
                        iConexao.updateDataTable(dt, sCmd.ToString());                       
                        
                        // inserirErro must run after the insert, because it finds the new action's
                        // CODIGO by querying GUID_EXTERNO.
                        if(erro != null)
                        {
                            inserirErro(erro);
                        }
                    }
                    }
                    catch (Exception e)
                    {
                        ControleEventLog.of_incluir_log("Erro.\n\nMensagem: " + e.Message + "\n\nDetalhes:\n\n" + e.StackTrace, "Erro");
                    }
                }
            }
            catch (Exception e)
            {
                ControleEventLog.of_incluir_log("Erro.\n\nMensagem: " + e.Message + "\n\nDetalhes:\n\n" + e.StackTrace, "Erro");
            }
        }

        /// <summary>
        /// Looks up the action's CODIGO by GUID_EXTERNO. Only when exactly one row matches does it
        /// go on to the GECHATBOT_ACOES_ERRO table; with zero or several matches nothing is
        /// written.
        /// </summary>
        private void inserirErro(DadosAcaoErroChatBot dadosErro)
        {
            try
            {
                StringBuilder sCmd = new StringBuilder();
                sCmd.Append("   SELECT CODIGO ");
                sCmd.Append("     FROM BETHADBA.GECHATBOT_ACOES ");
                sCmd.Append("    WHERE GUID_EXTERNO = '" + escaparSql(dadosErro.GuidExterno) + "' ");
                sCmd.Append(" ORDER BY CODIGO ASC");

                using (DataTable dt = iConexao.getDadosSelect(sCmd.ToString(), "DadosAcoesChatbot"))
                {
                    if (dt.Rows.Count == 1)
                    {
                        dadosErro.Codigo = (int)dt.Rows[0]["CODIGO"];

                        StringBuilder sCmdErro = new StringBuilder();
                        sCmdErro.Append("   SELECT CODIGO, DATA_HORA, MENSAGEM_MOTIVO ");
                        sCmdErro.Append("     FROM BETHADBA.GECHATBOT_ACOES_ERRO ");
                        // The numeric code is embedded here as a quoted literal, for example WHERE
                        // CODIGO = '42'.
                        sCmdErro.Append("    WHERE CODIGO = '" + dadosErro.Codigo + "' ");
                        sCmdErro.Append(" ORDER BY CODIGO ASC");
                        using (DataTable dtErro = iConexao.getDadosSelect(sCmdErro.ToString(), "DadosErroChatbot"))
                        {
                            // When an error row already exists for this code, its message is
                            // replaced in the DataTable instead of a second row being added.
                            if (dtErro.Rows.Count == 1)
                            {
                                dtErro.Rows[0]["MENSAGEM_MOTIVO"] = dadosErro.MensagemMotivo;
                            }
                            else
                            {
                                DataRow drErro = dtErro.NewRow();
                                // The error row takes the action's CODIGO as its own CODIGO value.
                                drErro["CODIGO"] = dadosErro.Codigo;
                                drErro["DATA_HORA"] = dadosErro.DataHora;
                                drErro["MENSAGEM_MOTIVO"] = dadosErro.MensagemMotivo;
                                dtErro.Rows.Add(drErro);
                                iConexao.updateDataTable(dtErro, sCmdErro.ToString());
                            }
                                
                        }

                    }
                }
            }
            catch (Exception e)
            {
                ControleEventLog.of_incluir_log("Erro.\n\nMensagem: " + e.Message + "\n\nDetalhes:\n\n" + e.StackTrace, "Erro");
            }
        }

        /// <summary>
        /// Reads the started actions as JSON from EFIntegrationWrapper. For each one, it looks up
        /// local rows whose GUID_PROCESSO equals the item's GuidExterno and whose SITUACAO is
        /// neither 0 nor 1, then copies the first row's SITUACAO and processing timestamps onto the
        /// item. There is no try block, so any exception goes to the caller.
        /// </summary>
        private void atualizarAcoes()
        {
            string json = EFIntegrationWrapper.GetStartedActions();
            
            EFIntegrationWrapper.GetError(CHATBOT);
            List<DadosAcaoChatbot> listaDadosAcaoChatbot = JsonConvert.DeserializeObject<List<DadosAcaoChatbot>>(json);

            foreach (var item in listaDadosAcaoChatbot)
            {
                string guidProcesso = item.GuidExterno;

                StringBuilder sCmd = new StringBuilder();
                sCmd.Append("   SELECT CODIGO, GUID_ONVIO_EMPRESA, GUID_PROCESSO, SITUACAO, DATA_HORA_INSERCAO, DATA_HORA_INICIO_PROCESSAMENTO, DATA_HORA_FIM_PROCESSAMENTO, PARAMETROS, DEPENDE_ESCRITORIO, CODIGO_USUARIO, NOME_USUARIO, DATA_HORA_SOLICITACAO, CODIGO_RELATORIO, CONEXAO ");
                sCmd.Append("     FROM BETHADBA.GECHATBOT_ACOES ");
                sCmd.Append("   WHERE GUID_PROCESSO = '" + escaparSql(guidProcesso) + "' AND ");
                sCmd.Append("          SITUACAO NOT IN (0, 1) ");
                sCmd.Append(" ORDER BY CODIGO ASC");

                using (DataTable dt = iConexao.getDadosSelect(sCmd.ToString(), "DadosAcoesChatbot"))
                {
                    if (dt.Rows.Count > 0)
                    {
                        // Enum.Parse accepts the numeric text of SITUACAO; for example, "2" maps
                        // to the member whose value is 2.
                        item.Situacao = (SituacaoProcessamento)Enum.Parse(typeof(SituacaoProcessamento), dt.Rows[0]["SITUACAO"].ToString());
                        // DateTime.Parse throws when the column is NULL, because the string form
                        // of DBNull is empty.
                        item.DataHoraInicioProcessamento = DateTime.Parse(dt.Rows[0]["DATA_HORA_INICIO_PROCESSAMENTO"].ToString());
                        item.DataHoraFimProcessamento = DateTime.Parse(dt.Rows[0]["DATA_HORA_FIM_PROCESSAMENTO"].ToString());
                        
                    }
                }
            }            
        }

        /// <summary>
        /// Waits in one-second steps, counting ai_minutos * 10 steps and checking ibParar before
        /// each step. Example: ai_minutos 1 gives 10 steps, about 10 seconds; 0 or a negative value
        /// returns at once. When ibParar is set, the method returns within about a second.
        /// </summary>
        private void aguardar(int ai_minutos)
        {
            long ll_quantia_final;
            long ll_quantia_atual = 0;

            ll_quantia_final = ai_minutos * 10;

            while (true)
            {
                if (ll_quantia_atual >= ll_quantia_final)
                {
                    break;
                }

                if (ibParar)
                {
                    return;
                }

                ll_quantia_atual++;

                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Sends a GET to the url and endpoint read from the registry and wraps the response in a
        /// Retorno with sucesso true. Any exception becomes sucesso false with its message, so
        /// sucesso only shows that no exception was thrown, not what the response contains.
        /// </summary>
        public Retorno executarRequisicao()
        {
            string url, endpoint;                     

            try
            {
                url = getUrlMock();
                endpoint = getEndpointMock();

                RequisicaoRESTFul requisicao = onvioHttpRequester.NewRestRequest(url, endpoint, RequisicaoRESTFul.EMethod.GET, null);

                requisicao.EncodingPost = Encoding.UTF8.BodyName;
                requisicao.ContentType = "application/json";

                // The request is executed with an empty body string.
                RequisicaoRESTFulResposta response = requisicao.ExecutaRequisicao("");
                Retorno retorno = new Retorno(true);
                retorno.objetoAdicional = response;

                return retorno;
            }
            catch (Exception e)
            {
                return new Retorno(false, "Erro realizando requisição : " + e.Message);
            }
        }

    }
}
