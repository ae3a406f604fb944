/*
 * Runs one worker thread for one group of synchronization actions. Each run opens a database
 * connection, wires the shared helper objects to it and loads the group's table definitions. It
 * then repeats cycles that log in to the chosen destination and either send the pending rows of
 * BETHADBA.GEATENDIMENTOACOES one by one through ProcessarAcao or run a receiving pass per table.
 * Each row's resulting status is written back into its DataRow and saved at once. Between cycles
 * the thread sleeps in one-second steps while polling iArgumento.ibParar, and the ibAguardarSleep
 * flag lets follow-up work skip that pause.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Data.Odbc;
using System.Data;
using ConexoesDBODBC;
using System.Diagnostics;
using atendimento.Solbenor;

namespace atendimento
{
    /// <summary>
    /// 
    /// Classe responsavel por criar uma thread com a finalidade de tratar as clausulas de um grupo.
    /// 
    /// </summary>
    public class ThreadAcao
    {
        /// <summary>
        /// Handles a single action row or a receiving pass. Its shared dependencies are set in
        /// inicializa, and its action and log are replaced before every row in the sending loops.
        /// </summary>
        protected ProcessarAcao iProcessarAcao { get; set; }
        /// <summary>
        /// Performs the destination login and HTTP requests. RealizaLogin copies the log,
        /// connection, Integra and iOnvio references into it on every call, because iOnvio only
        /// exists after inicializa.
        /// </summary>
        protected ControleRequisicao iControleRequisicao { get; set; }
        /// <summary>
        /// One connection per thread instance, opened in conectarBanco and closed at the end of
        /// processoThread. The same object is handed to every table, log and helper, so they all
        /// run their SQL on this single connection.
        /// </summary>
        public ConexoesDBODBC.MultiConexaoSybase iConexao = new ConexoesDBODBC.MultiConexaoSybase();
        /// <summary>
        /// Holds the group's tables in the order the load query returned them.
        /// getListaCodigosTabela and getDadosTabela read it, so it must be filled by
        /// carregarTabelas before any cycle runs.
        /// </summary>
        protected List<DadosTabela> iListTabelas = new List<DadosTabela>();
        public GravaLog iGravaLogGeral = new GravaLog();
        /// <summary>
        /// Hands out the sending sequential for each row. ilTipoAcao is set to the row's action
        /// before inicializaSequencial is called, and trataRetornoClausula records the number
        /// afterwards.
        /// </summary>
        protected ControleSequenciais iControleSequenciais = new ControleSequenciais();
        /// <summary>
        /// Carries the Integra flag and credentials that carregaDadosIntegra reloads at the start
        /// of every cycle when the destination type is 2.
        /// </summary>
        public Integra iIntegra = new Integra();
        /// <summary>
        /// Assigned from the thread start object in executaThread. The loops poll its ibParar flag
        /// to stop, and ibThreadIniciada is cleared when the work ends.
        /// </summary>
        public ArgumentosThread iArgumento;
        /// <summary>
        /// Lets a cycle skip its pause: the wait loops end at once while it is false.
        /// executarLinhasAcoes(String) resets it to true on each call, and trataRetornoClausula and
        /// the ACAO 2 branch clear it when they leave new or reset rows to be handled right away.
        /// </summary>
        public bool ibAguardarSleep = true;

        /// <summary>
        /// Created in inicializa with this thread's connection, status control and log, so it stays
        /// null until inicializa has run.
        /// </summary>
        private Onvio.Onvio iOnvio;
        /// <summary>
        /// Its connection is assigned just before each version check in verificaVersaoCorreta.
        /// </summary>
        ControleVersao controleVersao = new ControleVersao();

        protected InteracaoBanco iInteracaoBanco = new InteracaoBanco();
        /// <summary>
        /// Every status change of the group goes through this object. inicializa sets its
        /// connection, group code and destination type.
        /// </summary>
        protected ControleStatusGrupos iControleStatusGrupo = new ControleStatusGrupos();

        /// <summary>
        /// Only these two helpers are created here. The others are initialized inline, and nothing
        /// touches the database until processoThread connects.
        /// </summary>
        public ThreadAcao()
        {
            iProcessarAcao = new ProcessarAcao();
            iControleRequisicao = new ControleRequisicao();
        }

        /// <summary>
        /// 
        /// Método para inicializar uma thread.
        /// 
        /// </summary>
        /// <param name="aArgumento"></param>
        public void executaThread(Object aArgumento)
        {
            // The start object must be an ArgumentosThread; any other type makes the cast throw an
            // InvalidCastException before any work starts.
            iArgumento = (ArgumentosThread)aArgumento;
            // In mono-user mode this loop drives the cycles itself, and processoThread runs a
            // single cycle per call. Outside that mode processoThread loops on its own until
            // ibParar is set.
            if (iArgumento.ibMonoUsuario)
            {
                while(true)
                {
                    // A cycle runs only while ibAguardarAcao is false. Each mono cycle sets
                    // ibAguardarAcao from ibAguardarSleep, so after a cycle that left
                    // ibAguardarSleep true the loop only waits until ibAguardarAcao becomes false
                    // again.
                    if (!iArgumento.ibAguardarAcao)
                        processoThread();

                    if (iArgumento.ibParar)
                        break;

                    // While ibAguardarSleep is false, aguardarQuandoMono returns at once and the
                    // next cycle starts immediately.
                    aguardarQuandoMono();
                }
            }
            else
                processoThread();

            iArgumento.ibThreadIniciada = false;
        }

        /// <summary>
        /// 
        /// Método para excutar o processo de uma Thread.
        /// 
        /// </summary>
        /// <returns></returns>
        protected virtual long nucleoProcessoThread()
        {
            // The default of 1 is returned unchanged when login is not allowed, the version check
            // fails, the login fails, or the group is waiting for re-sending. Outside mono mode
            // that leads to a normal pause.
            long llRetorno = 1;
            bool lbMonoUsuario = false;

            try
            {
                // When this returns false, the cycle does no work and only pauses or flags the
                // wait.
                lbMonoUsuario = verificaThreadPodeLogar();

                // Destination type 2 needs the Integra credentials before login, so they are read
                // again on every cycle.
                if (iArgumento.ilTipoDestino == 2)
                    carregaDadosIntegra();

                //REGRA DNI
                if (iArgumento.ilCodigoGrupo == 5 && !isExecutouProcessoSincronia())
                    buscarEmpresasDA();

                if (lbMonoUsuario)
                {
                    // Once a version error has been recorded in ControleErro,
                    // verificaVersaoCorreta skips the check and returns false on every later call.
                    if (verificaVersaoCorreta())
                    {

                        if (RealizaLogin())
                        {
                            // A group already in error is not processed and the cycle reports
                            // GRUPO_COM_ERRO. A group waiting for re-sending is skipped and keeps
                            // the default result of 1.
                            if (!iControleStatusGrupo.isGrupoPossuiErro())
                            {
                                if (!iControleStatusGrupo.isGrupoAguardoReenvio())
                                {
                                    // The group is marked as executing before the work. ilTipo 1
                                    // sends the pending action rows; any other type runs the
                                    // receiving pass for each table.
                                    iControleStatusGrupo.atualizaStatusGrupo(DadosAcao.GRUPO_COM_EXECUCAO);

                                    if (iArgumento.ilTipo == 1)
                                        llRetorno = executarLinhasAcoes();
                                    else
                                        llRetorno = executarAcoesRecebimento();
                                }
                            }
                            else
                            {
                                // Returning GRUPO_COM_ERRO lets processoThread write the error
                                // status once its loop ends, when the group type is 1.
                                iControleStatusGrupo.atualizaStatusGrupo(DadosAcao.GRUPO_COM_ERRO);
                                llRetorno = DadosAcao.GRUPO_COM_ERRO;
                            }

                            // Only the self-looping mode pauses here. In mono mode the decision to
                            // wait is passed back through ibAguardarAcao.
                            if (!iArgumento.ibMonoUsuario)
                            {
                                // These two flags mark an ERRO result from destination type 4, or
                                // from group 28, as one that must block until the errors are
                                // fixed, even for a receiving group.
                                bool lbPermissaoEnvioEmpresa = iArgumento.ilTipoDestino == 4 && llRetorno == DadosAcao.ERRO;
                                bool lbPermissaoEnvioEmpregadoBethadba = iArgumento.ilCodigoGrupo == 28 && llRetorno == DadosAcao.ERRO;

                                // Results 1 or 2, any aborting code, and any receiving result
                                // except the two flagged above lead to the timed pause. Every
                                // other result blocks in aguardarAjusteErro until the error count
                                // reaches zero. Example: ilTipo 2, destination 4, result ERRO,
                                // with ERRO not an aborting code, waits for the errors to be
                                // fixed.
                                if ((llRetorno == 1 || llRetorno == 2 || ( iArgumento.ilTipo == 2 && !lbPermissaoEnvioEmpresa && !lbPermissaoEnvioEmpregadoBethadba) || (retornoDeveAbortarAcoes(llRetorno))))
                                    aguardar();
                                else
                                    aguardarAjusteErro();
                            }
                            else
                            {
                                // In mono mode, nothing sleeps here; executaThread decides whether
                                // to wait by reading ibAguardarAcao.
                                iArgumento.ibAguardarAcao = ibAguardarSleep;
                            }

                        }
                        else
                        {
                            // A failed login still pauses, so the next attempt comes only after
                            // the wait.
                            verificacaoAguardarNucleoProcessoThread();
                        }
                    }
                    else
                    {
                        verificacaoAguardarNucleoProcessoThread();
                    }
                }
                else
                {
                    verificacaoAguardarNucleoProcessoThread();
                }
            }
            catch (OdbcException e)
            {
                // Only native error -306, which this code logs as a deadlock, is absorbed: the
                // cycle reports GRUPO_COM_ERRO and waits. Any other ODBC error propagates to
                // processoThread, whose catch ends the whole loop.
                if (e.Errors[0].NativeError == -306)
                {
                    llRetorno = DadosAcao.GRUPO_COM_ERRO;

                    gravarLog("Ocorreu um erro DEADLOCK ao processar a Thread: " + e.Message + " StackTrace: " + e.StackTrace.ToString());
                    verificacaoAguardarNucleoProcessoThread();
                }
                else
                {
                    throw e;
                }
            }

            return llRetorno;
        }

        /// <summary>
        /// Used by every branch that did no work. It sleeps outside mono mode; in mono mode it
        /// hands the wait decision to executaThread through ibAguardarAcao.
        /// </summary>
        public void verificacaoAguardarNucleoProcessoThread()
        {
            if (!iArgumento.ibMonoUsuario)
                aguardar();
            else
                iArgumento.ibAguardarAcao = ibAguardarSleep;
        }

        /// <summary>
        /// 
        /// Método covering para ser executado no laço da thread.
        /// Este método deve ter um tratamento generico para evitar 
        /// que a thread pare por conta de algum erro inesperado.
        /// 
        /// </summary>
        protected virtual void processoThread()
        {
            // Only the result of the last cycle is kept here, and it decides which group status is
            // written after the loop.
            long llRetorno = 1;

            try
            {
                // If the connection cannot be opened, nothing else runs and nothing is logged. The
                // finally block still clears ibThreadIniciada.
                if (conectarBanco())
                {
                    // inicializa must come first so every helper uses the connection that was just
                    // opened. carregarTabelas then fills iListTabelas, which every cycle reads.
                    inicializa();
                    carregarTabelas();

                    // The tables are loaded once per processoThread call. In mono mode that means
                    // once per cycle, so tables enabled between cycles are picked up.
                    if (iArgumento.ibMonoUsuario)
                        llRetorno = nucleoProcessoThread();
                    else
                    {
                        // Cycles repeat until ibParar is set. Each pause inside
                        // nucleoProcessoThread also ends early when ibParar is set.
                        while (true)
                        {
                            if (iArgumento.ibParar)
                                break;

                            llRetorno = nucleoProcessoThread();
                        }
                    }

                    if (llRetorno == DadosAcao.GRUPO_COM_ERRO && iArgumento.ilTipo == 1)
                        iControleStatusGrupo.atualizaStatusGrupo(DadosAcao.GRUPO_COM_ERRO);
                    else
                        iControleStatusGrupo.atualizaStatusGrupo(DadosAcao.TODOS_GRUPOS); //Indica que deixa todos os grupos em true

                    iConexao.desconectar();
                }
            }
            catch (Exception e)
            {
                // Any unexpected exception marks the group as in error and is logged with its
                // stack trace instead of being rethrown, so the calling thread code is not
                // interrupted.
                iControleStatusGrupo.atualizaStatusGrupo(DadosAcao.GRUPO_COM_ERRO);

                gravarLog(e.Message + " Principal ST:" + e.StackTrace.ToString());
            }
            finally
            {
                // Runs on every exit path, including a failed connection and a caught exception.
                iArgumento.ibThreadIniciada = false;
            }
        }

        private void carregarTabelas()
        {
            String lsComando = "";
            DadosTabela loTabela;

            // The query text comes from Selects for this group. The list is cleared first so a
            // reload replaces the tables instead of adding duplicates.
            lsComando = Selects.getSelectCarregarTabelas(iArgumento.ilCodigoGrupo);
            iListTabelas.Clear();

            using (DataTable loTabelaTemp = iConexao.getDadosSelect(lsComando, "tabelas_grupo"))
            {
                // Each row becomes one DadosTabela. Convert.ToInt32 and Convert.ToBoolean throw on
                // a DBNull value, so a null in any converted column aborts the whole load.
                foreach (DataRow loRow in loTabelaTemp.Rows)
                {
                    loTabela = new DadosTabela();
                    loTabela.iiCodigoGrupo = iArgumento.ilCodigoGrupo;
                    loTabela.iiCodigoTabela = Convert.ToInt32(loRow["CODIGO"]);
                    loTabela.isNomeTabela = loRow["TABELA"].ToString();
                    loTabela.isNomeXml = loRow["NOME_XML"].ToString();
                    loTabela.isNomeCriador = loRow["CRIADOR"].ToString();
                    loTabela.isNomeTagPaiXmlRecebimento = loRow["TAG_PAI_XML_RECEBIMENTO"].ToString();
                    loTabela.ibPossuiTabelaAuxiliar = Convert.ToBoolean(loRow["POSSUI_TABELA_AUXILIAR"]);
                    loTabela.iiCodigoTabelaBaixar = Convert.ToInt32(loRow["CODIGO_TABELA_BAIXAR"]);
                    loTabela.isComandoCargaInicial = loRow["COMANDO_CARGA_INICIAL"].ToString();
                    loTabela.iiTagIdXML = Convert.ToInt32(loRow["TAG_ID_XML"]);
                    loTabela.iiOrdemTabela = Convert.ToInt32(loRow["ORDEM"]);
                    loTabela.iiVersaoXML = Convert.ToInt32(loRow["VERSAO_XML"]);
                    loTabela.isEndPoint = loRow["ENDPOINT"].ToString();
                    loTabela.ibLoginPorUsuario = Convert.ToBoolean(loRow["LOGIN_POR_USUARIO"]);
                    loTabela.ibBuscaRegistroPorGuid = Convert.ToBoolean(loRow["BUSCA_REGISTRO_POR_GUID"]);
                    loTabela.ibUsaMetodoPost = Convert.ToBoolean(loRow["USA_METODO_POST"]);
                    loTabela.ibExcluirRegistrosNaoRecebidos = Convert.ToBoolean(loRow["EXCLUIR_REGISTROS_NAO_RECEBIDOS"]);
                    loTabela.iiTipoRetorno = Convert.ToInt32(loRow["TIPO_RETORNO"]);
                    // isEndPointGarvelia is filled from the same ENDPOINT column as isEndPoint.
                    loTabela.isEndPointGarvelia = loRow["ENDPOINT"].ToString();
                    loTabela.iiTabelaBlocoInformacoes = Convert.ToInt32(loRow["TABELA_BLOCO_INFORMACOES"]);
                    loTabela.ibSincroniaOnvioConcluida = Convert.ToBoolean(loRow["SINCRONIA_ONVIO_CONCLUIDA"]);
                    loTabela.isFiltroConsulta = loRow["FILTRO_CONSULTA"].ToString();
                    loTabela.isFiltroConsultaPosWhere = loRow["FILTRO_CONSULTA_POS_WHERE"].ToString();
                    loTabela.ibEnvioAssincrono = Convert.ToBoolean(loRow["ENVIO_ASSINCRONO"]);
                    loTabela.isNomeTabelaBlocoInformacao = loRow["NOME_TABELA_BLOCO_INFORMACOES"].ToString();
                    loTabela.iiUploadStaticFiles = Convert.ToInt32(loRow["UPLOAD_STATIC_FILES"]);

                    // Each table shares the thread's connection. Its log is tagged with the group
                    // and table codes, so messages written through that table are attributed to
                    // it.
                    loTabela.iConexao = iConexao;
                    loTabela.iGravaLog.iConexao = loTabela.iConexao;
                    loTabela.iGravaLog.iiGrupo = loTabela.iiCodigoGrupo;
                    loTabela.iGravaLog.iiTabela = loTabela.iiCodigoTabela;

                    // Columns and any auxiliary table are loaded only after the connection is set
                    // on the table, since both use it.
                    loTabela.carregarColunas();

                    if (loTabela.ibPossuiTabelaAuxiliar)
                        loTabela.carregarTabelaAuxiliar();

                    iListTabelas.Add(loTabela);
                }
                loTabelaTemp.Dispose();
            }
        }

        /// <summary>
        /// Método utilizado apenas para o processo mono usuario
        /// para limpar a lista de tabelas a ser processadas para que
        /// seja carregado as tabelas à processar novamente
        /// 
        /// Exemplo, durante o processo de mono user a tabela centro de custo estava desabilitada
        /// enquanto estava sendo processado as tabelas empresa e depto. Após o processamento
        /// dessas duas tabelas o processo do MonoUser carrega as tabelas do grupo novamente
        /// e então identifica a tabela centro de custo que foi habilitada.
        /// </summary>
        private void resetListaTabelas()
        {
            // After this call getListaCodigosTabela returns an empty string and getDadosTabela
            // returns null until carregarTabelas runs again.
            this.iListTabelas.Clear();
        }

        /// <summary>
        /// 
        /// Métdo utilizado para realizar o login no DS.
        /// 
        /// </summary>
        /// <returns></returns>
        protected virtual bool RealizaLogin()
        {
            bool lbRetorno = false;

            // The dependencies are copied on every call because iOnvio is replaced each time
            // inicializa runs.
            iControleRequisicao.iGravaLog = iGravaLogGeral;
            iControleRequisicao.iConexao = iConexao;
            iControleRequisicao.iIntegra = iIntegra;
            iControleRequisicao.iOnvio = iOnvio;

            // Destination type 4 needs no login here and always counts as logged in.
            if (iArgumento.ilTipoDestino == 4)
                return true;

            // Login errors are not returned. efetuarLogin reports them through the ControleErro
            // flags, which are checked below for the matching destination.
            iControleRequisicao.efetuarLogin(iArgumento.ilTipoDestino);

            // A failed login on the EndPointAtendimento destination goes only to the event log,
            // while an Integra failure goes to both the group log and the event log.
            if (ControleErro.ibOcorreuErroLogin && iArgumento.ilTipoDestino == EndPointAtendimento.TIPO_DESTINO)
                ControleEventLog.of_incluir_logFisicoErro("Erro realizando login: " + ControleErro.isErroLogin, 3, "");
            
            if (ControleErro.ibOcorreuErroLoginIntegra && iArgumento.ilTipoDestino == EndPointIntegra.TIPO_DESTINO)
            {
                iGravaLogGeral.gravarLog("Erro realizando login: " + ControleErro.isErroLoginIntegra, 1, 0);
                ControleEventLog.of_incluir_logFisicoErro("Erro realizando login: " + ControleErro.isErroLoginIntegra, 3, "");
            }

            // The flags are read again after aguardarLogin, so an error reported while waiting
            // also turns the result to false.
            iControleRequisicao.aguardarLogin();

            // Only an error flag that matches the current destination fails the login. Destination
            // types other than these two return true after the login call.
            if ((ControleErro.ibOcorreuErroLogin && iArgumento.ilTipoDestino == EndPointAtendimento.TIPO_DESTINO) ||
                (ControleErro.ibOcorreuErroLoginIntegra && iArgumento.ilTipoDestino == EndPointIntegra.TIPO_DESTINO))
                lbRetorno = false;
            else
                lbRetorno = true;

            return lbRetorno;
        }

        /// <summary>
        /// 
        /// Método para conectar ao banco de dados.
        /// 
        /// </summary>
        /// <returns></returns>
        protected Boolean conectarBanco()
        {
            bool lbRetorno = false;

            try
            {
                // Each thread's connection is named after its group, for example "Grupo-5" for
                // group 5.
                iConexao.conectar(DadosConexao.isConexao, DadosConexao.isUsuario, DadosConexao.isSenha, "Grupo-" + iArgumento.ilCodigoGrupo.ToString());
                iConexao.ibDataCenter = ControleEventLog.ibDataCenter;
                lbRetorno = true;
            }
            catch (Exception e)
            {
                // Any connection failure is swallowed here. processoThread then skips the run
                // without writing a log entry.
                lbRetorno = false;
            }

            return lbRetorno;
        }

        /// <summary>
        /// 
        /// Método para retornar um tabela 
        /// já carregada a partir do código da ação.
        /// 
        /// </summary>
        /// <param name="alCodigoTabela"></param>
        /// <returns></returns>
        protected DadosTabela getDadosTabela(int alCodigoTabela)
        {
            // Linear search that returns the first loaded table with the given code, or null when
            // none matches.
            DadosTabela loDados = null;

            foreach (DadosTabela itempDados in iListTabelas)
            {
                if (itempDados.iiCodigoTabela == alCodigoTabela)
                {
                    loDados = itempDados;
                    break;
                }
            }

            return loDados;
        }

        /// <summary>
        /// 
        /// Método para retornar a lista de codigos das tabelas associadas
        /// a thread.
        /// 
        /// </summary>
        /// <returns></returns>
        protected String getListaCodigosTabela()
        {
            // Builds the comma-separated list used in the IN clauses. For example, tables 37, 38
            // and 40 give "37,38,40", and an empty list gives an empty string.
            StringBuilder lsListaCodigoTabela = new StringBuilder();
            long llCont = 0;

            foreach (DadosTabela itempDados in iListTabelas)
            {
                if (llCont > 0)
                    lsListaCodigoTabela.Append(",");

                lsListaCodigoTabela.Append(itempDados.iiCodigoTabela.ToString());
                llCont++;
            }

            return lsListaCodigoTabela.ToString();
        }

        /// <summary>
        /// 
        /// Método para executar as linhas de acoes da tabela GEATENDIMENTOACOES.
        /// 
        /// </summary>
        protected virtual long executarLinhasAcoesLimitadas(long alCodigo, String asOrderBy)
        {
            // Reorders the send: it handles every pending row of the group's tables whose CODIGO
            // is not greater than alCodigo, in the asOrderBy order. It is called from
            // executarLinhasAcoes when an ACAO 2 row is met, so that row is included too. Example:
            // an ACAO 2 row with code 1500 sends every pending row with CODIGO up to 1500 in code
            // order.
            long llRetorno = 1;
            String lsComando = "";
            string lsListaCodigos = "";
            DadosAcao loDadosAcao;
            DadosTabela loDadosTabela;
            bool lbParar = false;
            
            //Busca codigos da tabela  Exemplo: 37,38,40;
            lsListaCodigos = getListaCodigosTabela();

            // Pending rows are those with STATUS 0, and at most 50000 are fetched per call. The
            // same text is passed to updateDataSet later to save the changed rows.
            lsComando = @"SELECT TOP 50000 CODIGO, 
							  CODIGO_TABELA, 
							  CLAUSULA, 
							  ACAO, 
							  STATUS, 
							  SEQUENCIAL_GRUPO_ENVIO, 
							  SEQUENCIAL_GRUPO_RECEBIMENTO, 
							  CODI_EMP, 
							  ORDEM,
							  I_FILIAL,
							  ORIGEM_REENVIO_ERRO,
							  NUMERO_TENTATIVAS,
							  INCLUSAO_EMPRESA,
							  EMPRESA_USA_DA
					     FROM BETHADBA.GEATENDIMENTOACOES 
					    WHERE STATUS = 0
					      AND CODIGO_TABELA in( " + lsListaCodigos + @" )
                          AND CODIGO <= " + alCodigo + @" ORDER BY " + asOrderBy;
            // The fetch runs at isolation level 3. The level drops to 0 as soon as the DataSet is
            // filled, so the per-row work and updates run at level 0.
            alteraIsolationLevel(3);
            using (DataSet loDataSet = iConexao.getDataSetSelect(lsComando, "ACOES_limitadas"))
            {
                using (DataTable loTabela = loDataSet.Tables["ACOES_limitadas"])
                {
                    alteraIsolationLevel(0);
                    // Same handling as the main loop, except that there is no
                    // deveProcessarAcoesGrupo check, no ACAO 2 branch, and no queue check at the
                    // end.
                    foreach (DataRow loRow in loTabela.Rows)
                    {//INICIO DO LOOP PRINCIPAL
                        loDadosAcao = new DadosAcao();
                        loDadosTabela = getDadosTabela(Convert.ToInt32(loRow["CODIGO_TABELA"]));

                        loDadosAcao.iDadosTabela = loDadosTabela;
                        loDadosAcao.isClausula = loRow["CLAUSULA"].ToString();
                        loDadosAcao.ilAcao = Convert.ToInt64(loRow["ACAO"]);
                        loDadosAcao.ilCodigoAcao = Convert.ToInt64(loRow["CODIGO"]);
                        loDadosAcao.ilCodigoEmpresa = Convert.ToInt64(loRow["CODI_EMP"]);
                        loDadosAcao.ilIFilial = Convert.ToInt64(loRow["I_FILIAL"]);
                        loDadosAcao.ilOrigemReenvio = Convert.ToInt64(loRow["ORIGEM_REENVIO_ERRO"]);
                        // The attempt count is raised only in memory. It is written to the row
                        // only when the result is ERRO_PROCESSO_PENDENTE.
                        loDadosAcao.ilNumeroTentativas = Convert.ToInt64(loRow["NUMERO_TENTATIVAS"]) + 1;
                        loDadosAcao.ilInclusaoEmpresa = Convert.ToInt64(loRow["INCLUSAO_EMPRESA"]);

                        loDadosAcao.gravaLog("Inicio envio clausula reordenando: " + loRow["CLAUSULA"].ToString() + " até o código " + alCodigo);

                        //Inicializa controle dos sequenciais
                        iControleSequenciais.ilTipoAcao = loDadosAcao.ilAcao;
                        // Each row gets a new sending sequential, stored in the row.
                        // trataRetornoClausula records it through insereSequencial when the result
                        // reaches that method.
                        loDadosAcao.ilSequencialGrupoEnvio = iControleSequenciais.inicializaSequencial();
                        loRow["SEQUENCIAL_GRUPO_ENVIO"] = loDadosAcao.ilSequencialGrupoEnvio;

                        // The shared ProcessarAcao is pointed at this row's table log and action
                        // before processing, since one instance serves every row.
                        iProcessarAcao.iGravaLog = loDadosTabela.iGravaLog;
                        iProcessarAcao.iDadosAcao = loDadosAcao;

                        // A row whose company is not enabled is not sent. It is marked with
                        // EMPRESA_USA_DA = 0 and given result 1, which then goes through
                        // trataRetornoClausula like any other result.
                        if (verificaEmpresaHabilitada(loDadosAcao))
                            llRetorno = iProcessarAcao.processarLinhaAcao(iArgumento.ilTipoDestino);
                        else
                        {
                            loDadosAcao.gravaLog("Cláusula reordenando: " + loRow["CLAUSULA"].ToString() + " não enviada porque a empresa não usava o Domínio Atendimento no momento do processamento da ação.");
                            loRow["EMPRESA_USA_DA"] = 0;
                            llRetorno = 1;
                        }

                        // REGISTRO_JA_ALTERADO leaves the DataRow untouched and skips
                        // trataRetornoClausula. The row keeps the STATUS it was fetched with, so
                        // it matches the pending filter again later.
                        switch (llRetorno)
                        {
                            case DadosAcao.REGISTRO_JA_ALTERADO:
                                break;
                            // A pending-process error stores the new attempt count. From the tenth
                            // attempt on, the row is escalated. Example: a stored count of 9
                            // becomes 10 here and triggers insereAvisoErroNumeroTentativas.
                            case DadosAcao.ERRO_PROCESSO_PENDENTE:
                                {
                                    loRow["NUMERO_TENTATIVAS"] = loDadosAcao.ilNumeroTentativas;

                                    if (loDadosAcao.ilNumeroTentativas >= 10)
                                        llRetorno = insereAvisoErroNumeroTentativas(loRow, loDadosAcao);
                                    break;
                                }
                            default:
                                {
                                    // true marks the row as reordered, which changes only the
                                    // wording of the error log. ibParar is sampled after each
                                    // handled row so a stop request ends the pass.
                                    trataRetornoClausula(llRetorno, loRow, loDadosAcao, loDadosTabela, true);

                                    lbParar = iArgumento.ibParar;
                                }
                                break;
                        }//FIM DO SWITCH

                        //Colocado no try catch para caso o codigo sql a ser executado contenha
                        //comandos não alteráveis, como o DDL ALTER PROCEDURE, o programa caso
                        //ocorresse error na execução do comando, o programa iria continuar
                        //em loop tentando executar o mesmo comando.



                        try
                        {
                            // Each row's changes are saved right after it is handled, so rows done
                            // before a later break are already stored.
                            iConexao.updateDataSet(loDataSet, "ACOES_limitadas", lsComando);
                        }
                        catch (Exception e)
                        {
                            lbParar = true;
                        }

                        // The action code on the table's log is cleared, so later log entries of
                        // that table are not tied to this row.
                        loDadosTabela.iGravaLog.ilCodigoAcao = 0;
                        // The pass ends on a group error, on any code that retornoDeveAbortarAcoes
                        // lists, on a stop request, or after a failed save.
                        if (llRetorno == DadosAcao.GRUPO_COM_ERRO || retornoDeveAbortarAcoes(llRetorno) || lbParar)
                            break;
                    }//FIM DO LOOP PRINCIPAL
                    loTabela.Dispose();
                }
                loDataSet.Dispose();
            }

            // For destination type 4 a group error is turned into 1, so the caller neither marks
            // the group as failed nor waits for errors to be fixed.
            if (llRetorno == DadosAcao.GRUPO_COM_ERRO && iArgumento.ilTipoDestino == 4)
                llRetorno = 1;

            return llRetorno; 
        }

        protected virtual long executarLinhasAcoes()
        {
            // Rows with ACAO 4 or 5 are sent in a first pass. The remaining rows are sent only
            // when that pass returned 1. Example: if the first pass returns -2, the second pass is
            // skipped and -2 is returned.
            long llRetorno = 1;

            //Executa trava de Emp's
            llRetorno = executarLinhasAcoes("AND ACAO IN (4,5)");
            if (llRetorno == 1)
                llRetorno = executarLinhasAcoes("AND ACAO NOT IN (4,5)");

            return llRetorno;
        }

        /// <summary>
        /// 
        /// Método para executar as linhas de acoes da tabela GEATENDIMENTOACOES.
        /// 
        /// </summary>
        protected virtual long executarLinhasAcoes(String asFiltro)
        {
            // Counts the rows whose result went through trataRetornoClausula. A nonzero count
            // triggers avaliarBlocoExecucao after the loop.
            long llRetorno = 1;
            long llCont = 0;

            StringBuilder lsComando = new StringBuilder();
            String lsListaCodigos = "";
            
            DadosAcao loDadosAcao;
            DadosTabela loDadosTabela;
            Boolean lbParar = false;

            //Busca codigos da tabela  Exemplo: 37,38,40;
            lsListaCodigos = getListaCodigosTabela();
            // Reset on every pass, so only something that happens in this pass can shorten the
            // next pause.
            ibAguardarSleep = true;

            // Mono mode fetches at most 1000 rows per pass; the self-looping mode fetches up to
            // 50000.
            if (iArgumento.ibMonoUsuario)
                lsComando.Append(@"SELECT TOP 1000 CODIGO, 
							  CODIGO_TABELA, 
							  CLAUSULA, 
							  ACAO, 
							  STATUS, 
							  SEQUENCIAL_GRUPO_ENVIO, 
							  SEQUENCIAL_GRUPO_RECEBIMENTO, 
							  CODI_EMP, 
							  ORDEM,
							  I_FILIAL,
							  ORIGEM_REENVIO_ERRO,
							  NUMERO_TENTATIVAS,
							  INCLUSAO_EMPRESA,
							  EMPRESA_USA_DA
					     FROM BETHADBA.GEATENDIMENTOACOES ");
            else
                lsComando.Append(@"SELECT TOP 50000 CODIGO, 
							  CODIGO_TABELA, 
							  CLAUSULA, 
							  ACAO, 
							  STATUS, 
							  SEQUENCIAL_GRUPO_ENVIO, 
							  SEQUENCIAL_GRUPO_RECEBIMENTO, 
							  CODI_EMP, 
							  ORDEM,
							  I_FILIAL,
							  ORIGEM_REENVIO_ERRO,
							  NUMERO_TENTATIVAS,
							  INCLUSAO_EMPRESA,
							  EMPRESA_USA_DA
					     FROM BETHADBA.GEATENDIMENTOACOES ");
            // Only pending rows (STATUS 0) of this thread's tables are selected. The same text is
            // later given to updateDataSet.
            lsComando.Append(@"WHERE STATUS = 0 AND CODIGO_TABELA in( " + lsListaCodigos + " ) ");

            // ORDER BY is added only together with a filter. Both shown callers pass a non-empty
            // filter, so rows come in ORDEM, ORIGEM_ACAO, CODIGO order.
            if (asFiltro != "")
                lsComando.Append(" " + asFiltro + " ORDER BY ORDEM, ORIGEM_ACAO, CODIGO");

            
            // Same isolation switch as the limited pass: level 3 while fetching, then level 0 for
            // the per-row work.
            alteraIsolationLevel(3);
            using (DataSet loDataSet = iConexao.getDataSetSelect(lsComando.ToString(), "ACOES"))
            {
                using (DataTable loTabela = loDataSet.Tables["ACOES"])
                {
                    alteraIsolationLevel(0);
                    foreach (DataRow loRow in loTabela.Rows)
                    {//INICIO DO LOOP PRINCIPAL
                        loDadosAcao = new DadosAcao();
                        loDadosTabela = getDadosTabela(Convert.ToInt32(loRow["CODIGO_TABELA"]));

                        // In mono mode a row of a non-company table ends the whole pass, not just
                        // that row, while the priority table still has pending data.
                        if (!deveProcessarAcoesGrupo(loDadosTabela))
                            break;

                        loDadosAcao.iDadosTabela = loDadosTabela;
                        loDadosAcao.isClausula = loRow["CLAUSULA"].ToString();
                        loDadosAcao.ilAcao = Convert.ToInt64(loRow["ACAO"]);
                        loDadosAcao.ilCodigoAcao = Convert.ToInt64(loRow["CODIGO"]);
                        loDadosAcao.ilCodigoEmpresa = Convert.ToInt64(loRow["CODI_EMP"]);
                        loDadosAcao.ilIFilial = Convert.ToInt64(loRow["I_FILIAL"]);
                        loDadosAcao.ilOrigemReenvio = Convert.ToInt64(loRow["ORIGEM_REENVIO_ERRO"]);
                        loDadosAcao.ilNumeroTentativas = Convert.ToInt64(loRow["NUMERO_TENTATIVAS"]) + 1;
                        loDadosAcao.ilInclusaoEmpresa = Convert.ToInt64(loRow["INCLUSAO_EMPRESA"]);

                        //Reordenação não precisa existir para grupo de baixa e verificação, pois a ordenação não existirá para estes grupos.
                        if (loDadosAcao.ilAcao == 2)
                        {
                            //Executa reordenacao a partir da acao de baixa
                            llRetorno = executarLinhasAcoesLimitadas(loDadosAcao.ilCodigoAcao, "CODIGO");

                            // An ACAO 2 row hands the send over to executarLinhasAcoesLimitadas up
                            // to its own code, and this pass always stops afterwards. A failed
                            // reordering returns its result. A successful one clears
                            // ibAguardarSleep so the next cycle fetches again without waiting.
                            if (llRetorno != 1)
                                break;

                            ibAguardarSleep = false;
                            break;

                        }

                        // The start of each send is written to the table's log with the row's
                        // CLAUSULA text.
                        loDadosAcao.gravaLog("Inicio envio clausula : " + loRow["CLAUSULA"].ToString());

                        //Inicializa controle dos sequenciais
                        iControleSequenciais.ilTipoAcao = loDadosAcao.ilAcao;
                        // A new sending sequential is allocated per row and stored in the row
                        // before sending.
                        loDadosAcao.ilSequencialGrupoEnvio = iControleSequenciais.inicializaSequencial();
                        loRow["SEQUENCIAL_GRUPO_ENVIO"] = loDadosAcao.ilSequencialGrupoEnvio;

                        iProcessarAcao.iGravaLog = loDadosTabela.iGravaLog;
                        iProcessarAcao.iDadosAcao = loDadosAcao;

                        // Company check as in the limited pass: disabled companies are marked with
                        // EMPRESA_USA_DA = 0 and continue with result 1.
                        if (verificaEmpresaHabilitada(loDadosAcao))
                            llRetorno = iProcessarAcao.processarLinhaAcao(iArgumento.ilTipoDestino);
                        else
                        {
                            loDadosAcao.gravaLog("Cláusula: " + loRow["CLAUSULA"].ToString() + " não enviada porque a empresa não usava o Domínio Atendimento no momento do processamento da ação.");
                            loRow["EMPRESA_USA_DA"] = 0;
                            llRetorno = 1;
                        }

                        // Same result handling as the limited pass. REGISTRO_JA_ALTERADO and
                        // ERRO_PROCESSO_PENDENTE skip trataRetornoClausula, so those rows get no
                        // receiving sequential and no recorded sending sequential.
                        switch (llRetorno)
                        {
                            case DadosAcao.REGISTRO_JA_ALTERADO:
                                break;
                            case DadosAcao.ERRO_PROCESSO_PENDENTE:
                                {
                                    loRow["NUMERO_TENTATIVAS"] = loDadosAcao.ilNumeroTentativas;

                                    if (loDadosAcao.ilNumeroTentativas >= 10)
                                        llRetorno = insereAvisoErroNumeroTentativas(loRow, loDadosAcao);
                                    break;
                                }
                            default:
                                {
                                    // false marks the row as a normal, non-reordered send, which
                                    // only affects the error log text.
                                    trataRetornoClausula(llRetorno, loRow, loDadosAcao, loDadosTabela, false);

                                    llCont += 1;
                                    lbParar = iArgumento.ibParar;
                                }
                                break;
                        }//FIM DO SWITCH

                        //Colocado no try catch para caso o codigo sql a ser executado contenha
                        //comandos não alteráveis, como o DDL ALTER PROCEDURE, o programa caso
                        //ocorresse error na execução do comando, o programa iria continuar
                        //em loop tentando executar o mesmo comando.
                        try
                        {
                            // Each row is saved as soon as it is handled. A failed save sets
                            // lbParar, so the pass stops after this row.
                            iConexao.updateDataSet(loDataSet, "ACOES", lsComando.ToString());
                        }
                        catch (Exception e)
                        {
                            lbParar = true;
                        }

                        loDadosTabela.iGravaLog.ilCodigoAcao = 0;
                        // Stops on a group error, on an aborting code, on a stop request, or after
                        // a failed save. The row's saved status stays as written.
                        if (llRetorno == DadosAcao.GRUPO_COM_ERRO || retornoDeveAbortarAcoes(llRetorno) || lbParar)
                            break;
                    }//FIM DO LOOP PRINCIPAL

                    // The queue is checked only when at least one row reached trataRetornoClausula
                    // in this pass.
                    if (llCont > 0)
                        avaliarBlocoExecucao(); 

                    loTabela.Dispose();
                }

                loDataSet.Dispose();
            }

            // Destination type 4 never reports a group error to the caller. The result becomes 1,
            // as in the limited pass.
            if (llRetorno == DadosAcao.GRUPO_COM_ERRO && iArgumento.ilTipoDestino == 4)
                llRetorno = 1;

            return llRetorno; 
        }

        /// <summary>
        /// 
        /// método para fazer a thread aguardar para iniciar o loop.
        /// 
        /// </summary>
        protected virtual void aguardar()
        {
            // Waits ilMinutosAguardar minutes in one-second steps. For example, 5 minutes gives
            // 300 iterations of Thread.Sleep(1000).
            long lwSegundos;
            long llContador = 0;
            lwSegundos = iArgumento.ilMinutosAguardar * 60;
            // The group shows GRUPO_AGUARDO while waiting and is set back to GRUPO_COM_EXECUCAO
            // when the wait ends.
            iControleStatusGrupo.atualizaStatusGrupo(DadosAcao.GRUPO_AGUARDO);

            while (true)
            {
                // The wait ends on timeout, on a stop request, or when ibAguardarSleep is false.
                // While ibPararComunicacaoOnvio is set and no stop was requested, the counter
                // restarts instead, so the thread keeps waiting until that flag clears or ibParar
                // is set.
                if (llContador >= lwSegundos || iArgumento.ibParar || !ibAguardarSleep)
                {
                    if (!iArgumento.ibParar && iArgumento.ibPararComunicacaoOnvio)
                        llContador = 0;
                    else
                        break;
                }

                llContador += 1;
                System.Threading.Thread.Sleep(1000); //Aguarda 1 segundo
            }

            iControleStatusGrupo.atualizaStatusGrupo(DadosAcao.GRUPO_COM_EXECUCAO);
        }

        private void aguardarQuandoMono()
        {
            long lwSegundos;
            long llContador = 0;
            // Unlike aguardar, the limit is taken directly in seconds from
            // DadosSessao.ilTempoEsperaMono, and the group status is not changed.
            lwSegundos = DadosSessao.ilTempoEsperaMono;

            while (true)
            {
                if (llContador >= lwSegundos || iArgumento.ibParar || !ibAguardarSleep)
                {
                    if (!iArgumento.ibParar && iArgumento.ibPararComunicacaoOnvio)
                        llContador = 0;
                    else
                        break;
                }

                llContador += 1;
                System.Threading.Thread.Sleep(1000); //Aguarda 1 segundo
            }
        }

        protected void aguardarAjusteErro()
        {
            DataTable loRetorno;
            int liQtdeErros = 0;

            // Blocks while the count of errors for this group and destination is not zero,
            // checking again every 5 seconds. The query must return one row with TOTAL_ERROS. A
            // count of zero on the first check returns at once.
            loRetorno = iConexao.getDadosSelect(Selects.getSelectRegistroErro(iArgumento.ilCodigoGrupo, iArgumento.ilTipoDestino), "pendentes");
            liQtdeErros = Convert.ToInt32(loRetorno.Rows[0]["TOTAL_ERROS"]);

            while (liQtdeErros != 0)
            {
                if (iArgumento.ibParar)
                    break;

                System.Threading.Thread.Sleep(5000);
                loRetorno = iConexao.getDadosSelect(Selects.getSelectRegistroErro(iArgumento.ilCodigoGrupo, iArgumento.ilTipoDestino), "pendentes");
                liQtdeErros = Convert.ToInt32(loRetorno.Rows[0]["TOTAL_ERROS"]);
            }
        }

        protected void gravarLog(String asInformacao, Int32 aiGrupo, Int32 aiTabela)
        {
            // The group and table are set on the shared log object and stay there for later calls
            // that do not set them.
            iGravaLogGeral.iiGrupo = aiGrupo;
            iGravaLogGeral.iiTabela = aiTabela;
            iGravaLogGeral.gravarLog(asInformacao, 1, 0);
        }

        protected void gravarLog(String asInformacao)
        {
            // Only the group is set, so the table code left by an earlier three-argument call is
            // still used.
            iGravaLogGeral.iiGrupo = iArgumento.ilCodigoGrupo;
            iGravaLogGeral.gravarLog(asInformacao, 1, 0);
        }

        /// <summary>
        /// 
        /// Método para executar acões de recebimento.
        /// 
        /// </summary>
        protected virtual long executarAcoesRecebimento()
        {

            // One default action object is reused for every table; only its table and the log
            // change per iteration.
            iProcessarAcao.criarAcaoPadrao();
            iProcessarAcao.iArgumento = iArgumento;

            long llRetorno = 1;
            // Tables are received in list order. The loop stops at -1, at -2 or on a stop request,
            // and the last table's result is returned. An empty list returns 1.
            foreach (DadosTabela loTabela in iListTabelas)
            {
                iProcessarAcao.iDadosAcao.iDadosTabela = loTabela;

                iProcessarAcao.iGravaLog = loTabela.iGravaLog;
                llRetorno = iProcessarAcao.processarRecebimento(iArgumento.ilTipoDestino);

                if (llRetorno == -1 || llRetorno == -2 || iArgumento.ibParar)
                    break;
            }

            return llRetorno;
        }

        /// <summary>
        /// 
        /// Método covering para inicializações necessárias.
        /// 
        /// </summary>
        protected virtual void inicializa()
        {
            // Links Integra back to this thread and to the connection opened in processoThread. It
            // must run before RealizaLogin, which copies iOnvio into ControleRequisicao.
            iIntegra.iConexao = iConexao;
            iIntegra.iThreadAcao = this; //Chamada para não ter que criar um novo objeto para alterar contador de requests

            // A new iOnvio is built on every run so it uses the current connection, status control
            // and log.
            iOnvio = new Onvio.Onvio(iConexao, iControleStatusGrupo, iGravaLogGeral, this);

            //Inicializa Process Ação
            iProcessarAcao.iControleStatusGrupo = iControleStatusGrupo;
            // ProcessarAcao and the status control share the same ControleRequisicao and
            // connection as this thread.
            iProcessarAcao.iControleRequisicao = iControleRequisicao;
            iProcessarAcao.iConexao = iConexao;
            iProcessarAcao.iIntegra = iIntegra;
            iProcessarAcao.iOnvio = iOnvio;
            iProcessarAcao.iArgumento = iArgumento;

            // The status control needs the group code and destination type to know which group's
            // status it updates.
            iControleStatusGrupo.iConexao = iConexao;
            iControleStatusGrupo.ilCodigoGrupo = iArgumento.ilCodigoGrupo;
            iControleStatusGrupo.ilTipoDestino = iArgumento.ilTipoDestino;

            // The sequential control uses the group code when it allocates and records
            // sequentials.
            iControleSequenciais.iConexao = iConexao;
            iControleSequenciais.ilCodigoGrupo = iArgumento.ilCodigoGrupo;

            iGravaLogGeral.iConexao = iConexao;
            iGravaLogGeral.iiGrupo = iArgumento.ilCodigoGrupo; //Para alterar o código do log
            
            iControleRequisicao.iControleStatusGrupo = iControleStatusGrupo;

            // iInteracaoBanco is only used by insereAvisoErroNumeroTentativas, which gives it the
            // action before inserting the warning.
            iInteracaoBanco.iConexao = iConexao;
        }

        /// <summary>
        /// 
        /// Método para Carregar DS_Integra
        /// 
        /// </summary>
        protected void carregaDadosIntegra()
        {
            String lsComando = "";
            DataTable loRetorno;

            // Only the first row is read. GERAR_CADSTRO_EMPRESA_TR must be exactly "S" for
            // GeraIntegra to be true. With no rows the previous values are kept.
            lsComando = Selects.getSelectDadosIntegra();
            loRetorno = iConexao.getDadosSelect(lsComando, "tabela_integra");

            if (loRetorno.Rows.Count > 0)
            {
                iIntegra.GeraIntegra = loRetorno.Rows[0]["GERAR_CADSTRO_EMPRESA_TR"].ToString().Equals("S");
                iIntegra.Usuario = loRetorno.Rows[0]["USUARIO"].ToString();
                iIntegra.Senha = loRetorno.Rows[0]["SENHA"].ToString();
            }

            loRetorno.Dispose();
        }

        /// <summary>
        /// Verifica se a tabela faz parte do grupo que deve ser processado
        /// </summary>
        /// <param name="aTabela">Objeto da Tabela que faz parte das colunas da query que busca as ações</param>
        /// <returns>True se as ações dessa tabela podem ser processadas</returns>
        private bool deveProcessarAcoesGrupo(DadosTabela aTabela)
        {
            // Rows always proceed outside mono mode and for the company table. In mono mode other
            // tables proceed only while the select builder reports no pending data in the priority
            // table.
            bool mbDeveProcessar = true;
            if ((iArgumento.ibMonoUsuario) && (aTabela.iiCodigoTabela != DadosTabela.TABELA_EMPRESAS))
            {
                // The select builder gets ProcessarAcao's connection right before the query, since
                // it runs the check itself.
                this.iProcessarAcao.iControleMontarSelect.iConexao = this.iProcessarAcao.iConexao;
                mbDeveProcessar = !this.iProcessarAcao.iControleMontarSelect.possuiDadosPendenteTabelaPrioritaria();
            }

            return mbDeveProcessar;
        }

        /// <summary>
        /// 
        /// Método para inserir ação de envio de cadastro de empregados
        /// 
        /// </summary>
        /// <param name="aDadosAcao"></param>
        /// <param name="aDadosTabela"></param>
        protected virtual void insereEnvioClausulaAdicional(DadosAcao aDadosAcao, DadosTabela aDadosTabela)
        {
            //Executado apenas para grupo de cadastro
            if (aDadosTabela.iiCodigoGrupo == 2)
            {
               // Reads CODI_EMP, CODI_EMP_ATENDIMENTO and I_EMPREGADOS from the action's CLAUSULA
               // through DSDBA.FG_GET_VALOR_CLAUSULA_ACOES. Each value defaults to 0 when it is
               // missing.
               StringBuilder lsComandog = new StringBuilder();

               long llCodigoEmpresa = 0;
               long llCodigoEmpresaAtendimento = 0;
               long llCodigoEmpregado = 0;

               //Pega dados novos da clausula
               lsComandog.Append("SELECT CAST(COALESCE(DSDBA.FG_GET_VALOR_CLAUSULA_ACOES(ACOES.CLAUSULA, 'CODI_EMP'),0) AS INTEGER) AS CODI_EMP");
               lsComandog.Append("      ,CAST(COALESCE(DSDBA.FG_GET_VALOR_CLAUSULA_ACOES(ACOES.CLAUSULA, 'CODI_EMP_ATENDIMENTO'),0) AS INTEGER) AS CODI_EMP_ATENDIMENTO");
               lsComandog.Append("     ,CAST(COALESCE(DSDBA.FG_GET_VALOR_CLAUSULA_ACOES(ACOES.CLAUSULA, 'I_EMPREGADOS'),0) AS INTEGER) AS I_EMPREGADOS");
               lsComandog.Append("  FROM BETHADBA.GEATENDIMENTOACOES AS ACOES WHERE ACOES.CODIGO = " + aDadosAcao.ilCodigoAcao);

                using (DataTable loTabelaReenvio = iConexao.getDadosSelect(lsComandog.ToString(), "EnviaEmpregadoAntes"))
                    try
                    {
                        // int.Parse errors and a missing row fall through to the catch below,
                        // which only logs the action code.
                        llCodigoEmpresa = int.Parse(loTabelaReenvio.Rows[0]["CODI_EMP"].ToString());
                        llCodigoEmpresaAtendimento = int.Parse(loTabelaReenvio.Rows[0]["CODI_EMP_ATENDIMENTO"].ToString());
                        llCodigoEmpregado = int.Parse(loTabelaReenvio.Rows[0]["I_EMPREGADOS"].ToString());

                        // When CODI_EMP is zero or less, CODI_EMP_ATENDIMENTO is used instead. For
                        // example, 0 and 12 give company 12. When both are missing, only a log is
                        // written and the insert can still run with company 0.
                        if (llCodigoEmpresa <= 0)
                            if (llCodigoEmpresaAtendimento > 0)
                                llCodigoEmpresa = llCodigoEmpresaAtendimento;
                            else
                                aDadosTabela.gravaLog("Campo codi_emp e/ou codi_emp_atendimento não existe ou é nulo para a ação que necessita reenvio : " + aDadosAcao.ilCodigoAcao.ToString());
                        
                        // A re-send is queued only when the clause has an employee code above
                        // zero.
                        if (llCodigoEmpregado > 0)
                        {
                            StringBuilder lsComandos = new StringBuilder();

                            //Insere nova clausula para enviar o cadastro no processamento padrão
                            lsComandos.Append("INSERT INTO BETHADBA.GEATENDIMENTOACOES (CLAUSULA,CODIGO_TABELA,ACAO,STATUS,SEQUENCIAL_GRUPO_ENVIO,SEQUENCIAL_GRUPO_RECEBIMENTO,CODI_EMP,ORDEM,ORIGEM_ACAO,DATA_INSERCAO, ORIGEM_REENVIO_ERRO, ORIGEM_REENVIO_ACAO_ERRO, I_FILIAL) ");
                            // Queues a pending row for table 25 with ACAO 1 and STATUS 0. Its
                            // clause is, for example,
                            // {"clausula":[{"coluna":"codi_emp","valor":12},{"coluna":"i_empregados","valor":345}]}.
                            // ORIGEM_REENVIO_ERRO is 1, ORIGEM_REENVIO_ACAO_ERRO is the source
                            // action code, and I_FILIAL is copied from the source.
                            lsComandos.Append(" VALUES ('{\"clausula\":[{\"coluna\":\"codi_emp\",\"valor\":" + llCodigoEmpresa + "},{\"coluna\":\"i_empregados\",\"valor\":" + llCodigoEmpregado + "}]}',25,1,0,NULL,NULL," + llCodigoEmpresa + ",0,0,CURRENT TIMESTAMP,1, " + aDadosAcao.ilCodigoAcao.ToString() + "," + aDadosAcao.ilIFilial.ToString() + ") ;");
                            //Execução do insert
                            iConexao.executaSQL(lsComandos.ToString());
                        }
                        else
                            aDadosTabela.gravaLog("Campo i_empregados não existe ou é nulo para a ação que necessita reenvio : " + aDadosAcao.ilCodigoAcao.ToString());
                    }
                    catch (Exception ex)
                    {
                        aDadosTabela.gravaLog("Erro ao verificar dados da clausula de código " + aDadosAcao.ilCodigoAcao);
                    }
            }
        }

        /// <summary>
        /// 
        /// Método para checar a versão do xml de acordo com o banco.
        /// 
        /// </summary>
        /// <returns></returns>
        private bool verificaVersaoCorreta()
        {
            int liRetorno;
            bool lbRetorno = false;


            // After one failed check the flag stays set, and every later call returns false
            // without querying the version again.
            if (!ControleErro.ibOcorreuErroVersao)
            {
                controleVersao.iConexao = iConexao;
                string lsOrigem;

                // The result decides the cycle: only ControleVersao.VERSAO_CORRETA lets the group
                // log in and process.
                liRetorno = controleVersao.realizaVerificacoesVersaoAgente(iArgumento.ibMonoUsuario, out lsOrigem);

                if (liRetorno == ControleVersao.VERSAO_CORRETA)
                {
                    lbRetorno = true;
                    ControleErro.ibOcorreuErroVersao = false;
                }
                else
                {
                    lbRetorno = false;
                    // Only the no-connection result writes a message to the group log. Other
                    // version failures just set the flag.
                    if (liRetorno == ControleVersao.SEM_CONEXAO)
                    {
                        String lbRetornoMensagem;
                        lbRetornoMensagem = controleVersao.retornaMensagemVersao(liRetorno);
                        iGravaLogGeral.gravarLog(lbRetornoMensagem, 1, 0);
                    }

                    ControleErro.ibOcorreuErroVersao = true;
                }
            }

            return lbRetorno;
        }

        /// <summary>
        /// 
        /// Método java para verfificar limite de requisições.
        /// 
        /// </summary>
        /// <param name="aDataRow"></param>
        /// <param name="aDadosAcao"></param>
        protected virtual long insereAvisoErroNumeroTentativas(DataRow aDataRow, DadosAcao aDadosAcao)
        {
            // Uses 6 as the publication group code. Rows of that group become warnings; rows of
            // any other group become errors.
            return insereAvisoErroNumeroTentativas(aDataRow, aDadosAcao, 6);
        }

        protected long insereAvisoErroNumeroTentativas(DataRow aDataRow, DadosAcao aDadosAcao, Int32 aiCodigoGrupoPublicacao)
        {
            StringBuilder lsComando = new StringBuilder();
            long llRetorno = 1;

            // A custom message on the action replaces the default text. The default text appends
            // the action's original error.
            if (String.IsNullOrEmpty(aDadosAcao.isMensagemPersolizadaLimiteRequisicoes))
            {
                lsComando.Append("Número máximo de tentativas de envio da ação atingido, favor entrar em contato com suporte.");
                lsComando.Append(" Erro origem: " + aDadosAcao.isErro);
            }
            else
            {
                lsComando.Append(aDadosAcao.isMensagemPersolizadaLimiteRequisicoes);
            }

            // For the publication group, a warning is inserted through iInteracaoBanco and the row
            // gets AVISO_ERRO.
            if (aDadosAcao.iDadosTabela.iiCodigoGrupo == aiCodigoGrupoPublicacao)
            {
                iInteracaoBanco.iDadosAcao = aDadosAcao;
                iInteracaoBanco.insereAviso(iArgumento.ilTipoDestino, 0, true, lsComando.ToString(), true);

                aDataRow["STATUS"] = DadosAcao.AVISO_ERRO;
                llRetorno = (long)DadosAcao.AVISO_ERRO;
            }
            else
            {
                // For other groups the message replaces isErro before inserirErro, so the recorded
                // error carries the limit text. The row and the group both get ERRO.
                aDadosAcao.isErro = lsComando.ToString();
                aDataRow["STATUS"] = DadosAcao.ERRO;
                llRetorno = DadosAcao.ERRO;
                iControleStatusGrupo.atualizaStatusGrupo(DadosAcao.ERRO);
                iProcessarAcao.inserirErro();
                aDataRow["NUMERO_TENTATIVAS"] = 0; //Reinicia a contagem de tentativas para que seja criado avisos de erro para as acoes que vierem por dependencia da ação que alcançou o número máximo de tentativas.
            }

            return llRetorno;
        }

        /// <summary>
        /// 
        /// Método para tratar o retorno de uma cláusula.
        /// 
        /// </summary>
        /// <param name="llRetorno"></param>
        /// <param name="aDataRow"></param>
        /// <param name="aDadosAcao"></param>
        /// <param name="ab_clausula_reordenada"></param>
        protected virtual void trataRetornoClausula(long llRetorno, DataRow aDataRow, DadosAcao aDadosAcao, DadosTabela aTabela, bool ab_clausula_reordenada)         {
            // Maps a send result to the row's new STATUS. Results without a case here keep the
            // row's STATUS as it was, but the receiving sequential and the sending sequential
            // below are still recorded.
            switch (llRetorno)
            {
                case DadosAcao.CODIGO_EMPRESA_JA_UTILIZADO:
                    {
                        // The company gets a new sequential code. STATUS is not changed, so the
                        // row stays pending and is sent again right away because ibAguardarSleep
                        // is cleared.
                        atualizaCodigoEmpresa(int.Parse(aDataRow["CODI_EMP"].ToString()));
                        aTabela.gravaLog("Código sequencial da empresa " + aDataRow["CODI_EMP"].ToString() + " atualizado");
                        ibAguardarSleep = false;
                        break;
                    }
                case DadosAcao.EMPRESA_SEM_CODIGO_SEQUENCIAL:
                    {
                        // The row is flagged for company inclusion and set back to pending, so it
                        // is retried without the pause.
                        alteraAcaoParaInclusaoEmpresa(aDataRow);
                        ibAguardarSleep = false;
                        break;
                    }
                case DadosAcao.GRUPO_INVALIDO:
                    {
                        // For the registration group a company inclusion row is queued. The
                        // current row's STATUS is left as it was.
                        geraInclusaoEmpresa(aDadosAcao);
                        ibAguardarSleep = false;
                        break;
                    }
                case DadosAcao.SUCESSO:
                    {
                        aDataRow["STATUS"] = DadosAcao.SUCESSO;
                        break;
                    }
                case DadosAcao.AVISO_ERRO:
                    {
                        aDataRow["STATUS"] = DadosAcao.AVISO_ERRO;
                        break;
                    }
                case DadosAcao.ERRO:
                    {
                        // For destination type 4 an error does not mark the row as ERRO or log
                        // anything. The row is set to NAO_EXECUTADO instead.
                        if (iArgumento.ilTipoDestino == 4) 
                        {
                            aDataRow["STATUS"] = DadosAcao.NAO_EXECUTADO;
                            break;
                        }
                        aDataRow["STATUS"] = DadosAcao.ERRO;

                        if (ab_clausula_reordenada)
                        {
                            aTabela.gravaLog("Erro ao enviar ação reordenada de código: " + aDadosAcao.ilCodigoAcao) ;
                        }
                        else
                        {
                            aTabela.gravaLog("Erro ao enviar ação de código: " + aDadosAcao.ilCodigoAcao);
                        }

                        break;
                    }
                case DadosAcao.CADASTRO_EMPRESA_DESABILITADO:
                    {
                        // This result is stored as the literal status -3.
                        aDataRow["STATUS"] = -3L;

                        break;
                    }
                case DadosAcao.GRUPO_ABORTAR_OPERACAO:
                    {
                        // The row is set to NAO_EXECUTADO, and for group 2 an employee re-send row
                        // is queued by insereEnvioClausulaAdicional before the pause is skipped.
                        aDataRow["STATUS"] = DadosAcao.NAO_EXECUTADO;

                        aTabela.gravaLog("Grupo abortado devido a clausula: " + aDataRow["CLAUSULA"].ToString());
                        insereEnvioClausulaAdicional(aDadosAcao, aTabela);

                        //Colocado abaixo da linha acima, garantindo assim que as acoes de reenvio sejam cadastradas 
                        ibAguardarSleep = false;
                        
                        break;
                    }
                case DadosAcao.GRUPO_EMPRESA_BETHADBA:
                    {
                        //Dados Normal será a informação retornado pelo DS que confirma que a empresa é um cadastro válido, onde seu envio para cá já foi finalizado com sucesso.
                        if (iArgumento.ilCodigoGrupo != 14)
                            break;

                        // Only group 14 marks the row as successful and skips the pause. Other
                        // groups leave its STATUS unchanged.
                        aDataRow["STATUS"] = DadosAcao.SUCESSO;
                        ibAguardarSleep = false;

                        break;
                    }
                
            }
            // Runs for every result that reaches this method: the receiving sequential set during
            // processing is stored, and the sending sequential allocated for the row is recorded.
            aDataRow["SEQUENCIAL_GRUPO_RECEBIMENTO"] = aDadosAcao.ilSequencialGrupoRecebimento;
            iControleSequenciais.insereSequencial(aDadosAcao.ilSequencialGrupoEnvio);
        }

        public bool retornoDeveAbortarAcoes(long ai_retorno)
        {
            // Lists the codes that end a sending pass and that still lead to the normal pause: -2,
            // 0, -3, -7, -111 and -112, plus -4 only for group 14. Example: -4 in group 5 returns
            // false.
            return (ai_retorno == -2 ||
                    ai_retorno == 0 ||
                    ai_retorno == -3 ||
                    ai_retorno == -7 ||
                    ai_retorno == -111 ||
                    ai_retorno == -112 ||
                    (iArgumento.ilCodigoGrupo == 14 && ai_retorno == -4)
                    )
                ;
        }

        /// <summary>
        /// 
        /// Método para reordenar as clausulas de uma empresa.
        /// 
        /// </summary>
        /// <param name="al_codigo_empresa"></param>
        public bool atualizaCodigoEmpresa(long al_codigo_empresa)
        {
            StringBuilder lsComando = new StringBuilder();
            bool lbRetorno = false;
            long llMaxCodigo = 0;

            // The next code is the highest CODI_SEQ_ATENDIMENTO plus one, or 1 when the table is
            // empty. For example, a maximum of 41 gives 42.
            lsComando.Append(" SELECT (COALESCE(MAX(CODI_SEQ_ATENDIMENTO),0) + 1) AS MAX_CODIGO ");
            lsComando.Append(" FROM BETHADBA.GEATENDIMENTO_CODIGO_EMPRESA ");

            using (DataTable loRetornoEmpresa = iConexao.getDadosSelect(lsComando.ToString(), "MaxCodiSEQAtendimento"))
                try
                {
                    llMaxCodigo = int.Parse(loRetornoEmpresa.Rows[0]["MAX_CODIGO"].ToString());

                    StringBuilder lsComandos = new StringBuilder();

                    // Only rows with STATUS 1 for the given accounting company receive the new
                    // code. The read and the update are separate statements.
                    lsComandos.Append(" UPDATE BETHADBA.GEATENDIMENTO_CODIGO_EMPRESA SET CODI_SEQ_ATENDIMENTO = " + llMaxCodigo);
                    lsComandos.Append(" WHERE STATUS = 1 AND CODI_EMP_CONTABIL = " + al_codigo_empresa);

                    iConexao.executaSQL(lsComandos.ToString());
                }
                catch (Exception e)
                {
                    lbRetorno = false;
                }

            lbRetorno = true;

            return lbRetorno;
        }

        protected virtual bool verificaEmpresaHabilitada(DadosAcao aDadosAcao)
        {
            // The default check covers the registration and publication groups and uses the
            // USA_DOMINIO_WEB column.
            return verificaEmpresaHabilitada(aDadosAcao, DadosTabela.GRUPO_CADASTRO, DadosTabela.GRUPO_PUBLICACAO, "USA_DOMINIO_WEB");
        }

        protected bool verificaEmpresaHabilitada(DadosAcao aDadosAcao, Int64 alCodigoGrupo, Int64 alCodigoGrupoPublicacao, String asColunaUsa)
        {
            StringBuilder lsComando = new StringBuilder();
            bool lbRetorno = true;

            // Actions of any other group count as enabled without a query.
            if (aDadosAcao.iDadosTabela.iiCodigoGrupo == alCodigoGrupo || aDadosAcao.iDadosTabela.iiCodigoGrupo == alCodigoGrupoPublicacao)
            {
                // A company code of 0 skips every query and counts as enabled. The branch check is
                // only reached when a company code is present.
                bool lbEmpresaPorParametro = (aDadosAcao.ilCodigoEmpresa != 0);
                bool lbFilialPorParametro = (aDadosAcao.ilIFilial != 0);

                //Se existe o campo Empresa da tabela da ação, usa a validação sobre as tabelas de empresas.
                if (lbEmpresaPorParametro)
                {
                    lsComando.Length = 0;
                    lsComando.Append("SELECT 1 ");
                    lsComando.Append("  FROM BETHADBA.GEEMPRESAS_MODULOWEB AS GEEMPRESAS_MODULOWEB ");
                    // The column name comes from the asColunaUsa parameter. The company is enabled
                    // when GEEMPRESAS_MODULOWEB has a row with that column equal to 1.
                    lsComando.Append(" WHERE GEEMPRESAS_MODULOWEB." + asColunaUsa + " = 1 ");
                    lsComando.Append("   AND GEEMPRESAS_MODULOWEB.CODI_EMP = " + aDadosAcao.ilCodigoEmpresa);

                    using (DataTable loRetornoEmpresa = iConexao.getDadosSelect(lsComando.ToString(), "empresa_usa_da"))
                    {
                        lbRetorno = (loRetornoEmpresa.Rows.Count > 0);

                        //Validação extra apenas para o envio de cadastros de empregados para 
                        //o backup caso a empresa tenha sido disponibilizada para o uso do Domínio
                        //Atendimento mas o cadastro do empregado tenha sido importado pela SageX
                        if (!lbRetorno)
                        {
                            // For tables 93 and 149 only, a company not enabled there can still
                            // pass when GEEMPRE has USA_PORTAL_EMPREGADO = 1.
                            if ((aDadosAcao.iDadosTabela.iiCodigoTabela == 93) ||
                                (aDadosAcao.iDadosTabela.iiCodigoTabela == 149)
                                )
                            {
                                lsComando.Length = 0;
                                lsComando.Append("SELECT 1 ");
                                lsComando.Append("  FROM BETHADBA.GEEMPRE AS GEEMPRE ");
                                lsComando.Append(" WHERE GEEMPRE.USA_PORTAL_EMPREGADO = 1 ");
                                lsComando.Append("   AND GEEMPRE.CODI_EMP = " + aDadosAcao.ilCodigoEmpresa);

                                using (DataTable loRetornoEmpresaPortalEmpregado = iConexao.getDadosSelect(lsComando.ToString(), "empresa_usa_portal_empregado"))
                                {
                                    lbRetorno = (loRetornoEmpresaPortalEmpregado.Rows.Count > 0);
                                }
                            }
                        }

                        //INICIO DNI - UC2557
                        //Chamada para verificar existência da filial no DA  
                        if (lbFilialPorParametro)
                            if (lbRetorno)
                            {
                                // When a branch code is present and the company passed, the branch
                                // must also exist in FOFILIAIS with a non-null
                                // CODI_EMP_ATENDIMENTO.
                                lsComando.Length = 0;
                                lsComando.Append("SELECT 1 ");
                                lsComando.Append("  FROM BETHADBA.FOFILIAIS AS FOFILIAIS");
                                lsComando.Append(" WHERE FOFILIAIS.CODI_EMP_ATENDIMENTO IS NOT NULL ");
                                lsComando.Append("   AND FOFILIAIS.CODI_EMP = " + aDadosAcao.ilCodigoEmpresa);
                                lsComando.Append("   AND FOFILIAIS.I_FILIAIS = " + aDadosAcao.ilIFilial);

                                using (DataTable loRetornoFilial = iConexao.getDadosSelect(lsComando.ToString(), "filial_usa_da"))
                                {
                                    lbRetorno = loRetornoFilial.Rows.Count > 0;
                                }
                            }
                    }
                }
            }

            return lbRetorno;
        }

        public void alteraAcaoParaInclusaoEmpresa(DataRow aDataRow)
        {
            // Setting STATUS back to 0 makes the row pending again, with INCLUSAO_EMPRESA telling
            // the next send that it includes the company.
            aDataRow["INCLUSAO_EMPRESA"] = 1;
            aDataRow["STATUS"] = 0;
        }

        public void alteraIsolationLevel(int aiIsolation)
        {
            // Builds the statement from the level number, for example 3 gives "set transaction
            // isolation level 3", and runs it on the shared connection.
            string lsComando = "set transaction isolation level " + aiIsolation;
            iConexao.executaSQL(lsComando);
        }

        /// <summary>
        /// 
        /// Método para inserir uma a ação de cadastro de empresa no grupo de cadastro
        /// quando o erro obtido foi o grupo inválido.
        /// 
        /// </summary>
        /// <param name="aDadosAcao"></param>
        /// <returns></returns>
        public virtual bool geraInclusaoEmpresa(DadosAcao aDadosAcao)
        {
            long llCodigoEmpresa;
            bool lbRetorno = false;

            llCodigoEmpresa = aDadosAcao.ilCodigoEmpresa;

            // Only the registration group queues the inclusion. Any other group inserts nothing
            // and returns true.
            if (aDadosAcao.iDadosTabela.iiCodigoGrupo == DadosTabela.GRUPO_CADASTRO)
            {

                try
                {
                    StringBuilder lsComando = new StringBuilder();

                    lsComando.Append("INSERT INTO BETHADBA.GEATENDIMENTOACOES (CLAUSULA,CODIGO_TABELA,ACAO,STATUS,SEQUENCIAL_GRUPO_ENVIO,SEQUENCIAL_GRUPO_RECEBIMENTO,CODI_EMP,ORDEM,ORIGEM_ACAO,DATA_INSERCAO, ORIGEM_REENVIO_ERRO, ORIGEM_REENVIO_ACAO_ERRO, I_FILIAL, NUMERO_TENTATIVAS, EMPRESA_USA_DA, INCLUSAO_EMPRESA) ");
                    // Queues a pending ACAO 1 row for DadosTabela.TABELA_EMPRESAS whose clause is,
                    // for example, {"clausula":[{"coluna":"codigo","valor":12}]}. It has zero
                    // attempts and EMPRESA_USA_DA and INCLUSAO_EMPRESA set to 1.
                    // ORIGEM_REENVIO_ACAO_ERRO points to the action that got GRUPO_INVALIDO.
                    lsComando.Append(" VALUES ('{\"clausula\":[{\"coluna\":\"codigo\",\"valor\":" + llCodigoEmpresa + "}]}'," + DadosTabela.TABELA_EMPRESAS + ",1,0,NULL,NULL," + llCodigoEmpresa + ",0,0,CURRENT TIMESTAMP,1, " + aDadosAcao.ilCodigoAcao.ToString() + ",0,0,1,1);");

                    iConexao.executaSQL(lsComando.ToString());
                }
                catch (Exception e)
                {
                    lbRetorno = false;
                }

                lbRetorno = true;
            }
            else
            {
                lbRetorno = true;
            }

            return lbRetorno;
        }

        /// <summary>
        /// Chama validação do escalonador para enviar os eventos do DAOnvio
        /// </summary>
        private void avaliarBlocoExecucao()
        {
            // Only destination type 4 has a queue to check. Other destination types do nothing
            // here.
            switch (iArgumento.ilTipoDestino)
            {
                case 4://Onvio
                    iOnvio.VerificarFila();

                    break;
            }
        }

        /// <summary>
        /// 
        /// Método para buscar empresas ativas no DA e atualizar DS
        /// 
        /// </summary>
        private void buscarEmpresasDA()
        {
            long llRetorno, llCodigoContabil = 0, llCodigoAtendimento, llPermissao;

            StringBuilder lsComando = new StringBuilder();
            string lsParametro, lsRetorno, lsCNPJ, lsCNPJRaiz, lsWhere;

            StringBuilder lsComandoUpdateUsuarioDA = new StringBuilder();

            // Turns on USA_MODULO_WEB for active users, other than I_CONFUSUARIO 1, that have web
            // credentials and an active row in GEPERMISSOES_USUARIO_ATENDIMENTO. The text is
            // reused by the full sync and by the activation-only path.
            lsComandoUpdateUsuarioDA.Append("		UPDATE BETHADBA.USCONFUSUARIO AS USUARIOS ");
            lsComandoUpdateUsuarioDA.Append("	INNER JOIN BETHADBA.GEPERMISSOES_USUARIO_ATENDIMENTO AS USUARIOS_ATENDIMENTO ");
            lsComandoUpdateUsuarioDA.Append("			ON (USUARIOS.USUARIO_MODULO_WEB = USUARIOS_ATENDIMENTO.USUARIO) ");
            lsComandoUpdateUsuarioDA.Append("	   	   SET USUARIOS.USA_MODULO_WEB = 1 ");
            lsComandoUpdateUsuarioDA.Append("	 	 WHERE	USUARIOS.I_CONFUSUARIO <> 1 ");
            lsComandoUpdateUsuarioDA.Append("		   AND	USUARIOS.TIPO = 1 ");
            lsComandoUpdateUsuarioDA.Append("	   	   AND	USUARIOS.USA_MODULO_WEB = 0 ");
            lsComandoUpdateUsuarioDA.Append("	   	   AND	USUARIOS.TIPO_ACESSO = 'S' ");
            lsComandoUpdateUsuarioDA.Append("	   	   AND	USUARIOS.SITUACAO = 1 ");
            lsComandoUpdateUsuarioDA.Append("	   	   AND	USUARIOS.USUARIO_MODULO_WEB IS NOT NULL ");
            lsComandoUpdateUsuarioDA.Append("	   	   AND	USUARIOS.SENHA_MODULO_WEB IS NOT NULL ");
            lsComandoUpdateUsuarioDA.Append("	   	   AND	USUARIOS_ATENDIMENTO.ATIVO = 1;");

            try
            {
                bool lbSincronizado, lbExisteCadastro, lbUsaDA, lbGerenteUsaDA;

                // The state table is read as a single row. With no row, neither the sync nor the
                // user activation counts as done.
                using (DataTable loRetornoExecutou = iConexao.getDadosSelect("SELECT SINCRONIZADO, ATIVACAO_USUARIOS_CONCLUIDA FROM BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA", "Sincronia empresas"))
                {
                    if (loRetornoExecutou.Rows.Count > 0)
                    {
                        lbSincronizado = Convert.ToBoolean(loRetornoExecutou.Rows[0]["SINCRONIZADO"]);
                        lbUsaDA = Convert.ToBoolean(loRetornoExecutou.Rows[0]["ATIVACAO_USUARIOS_CONCLUIDA"]);
                    }
                    else
                    {
                        lbSincronizado = false;
                        lbUsaDA = false;
                    }
                }

                // If the release does not allow it, the sync is only recorded as done, without any
                // request.
                if (isLiberacaoPermiteDA())
                { 
                    if (RealizaLogin())
                    {
                        // The full sync runs only once. Afterwards only the user activation step
                        // can remain.
                        if (!lbSincronizado)
                        {
                            gravarLog("Iniciando processo de sincronia das empresas e ativação dos usuários...", 0, DadosTabela.TABELA_EMPRESAS);

                            // The request carries the session id and a fixed XML request, with
                            // spaces written as %20 because it is sent as a URL parameter.
                            lsParametro = "ps_sessao=" + DadosSessao.isSessionID +
                                            "&ps_xml=<root><EMPRESASBACKUP%20sequencial=\"0\"%20idgrupo=\"4\"%20idsequencial=\"0\"%20idprotocolo=\"0\"%20idtag=\"80\"%20idoperacao=\"0\"></EMPRESASBACKUP></root>";

                            lsRetorno = iControleRequisicao.getRequisicao(DadosSessao.isUrlAtendimento, lsParametro, true, false);

                            try
                            {
                                XmlNode loRetNode;
                                XmlDocument loRetXml;

                                // The raw response is logged before parsing, so an unreadable
                                // answer can still be inspected.
                                gravarLog("XML retornado pelo DA: " + lsRetorno, 0, DadosTabela.TABELA_EMPRESAS);

                                if (!string.IsNullOrEmpty(lsRetorno))
                                {
                                    loRetXml = new XmlDocument();

                                    loRetXml.LoadXml(lsRetorno);
                                    // A response without a root element makes SelectSingleNode
                                    // return null, and the following call throws. That exception
                                    // is caught below and logged.
                                    loRetNode = loRetXml.SelectSingleNode("root").SelectSingleNode("retorno");

                                    if (loRetNode != null && loRetNode.HasChildNodes)
                                    {
                                        // The numero attribute decides the path: 0 brings the
                                        // company list and -105 means none. Any other value
                                        // records nothing, so the sync is tried again on the next
                                        // cycle.
                                        llRetorno = Convert.ToInt64(loRetNode.Attributes["numero"].Value.ToString());

                                        switch (llRetorno)
                                        {
                                            case 0:
                                                loRetNode = loRetNode.SelectSingleNode("empresasbackup");

                                                foreach (XmlNode loRetNodeAux in loRetNode.ChildNodes)
                                                {
                                                    // Each child of empresasbackup gives an attendance
                                                    // code attribute and an accounting code child
                                                    // element.
                                                    llCodigoAtendimento = Convert.ToInt64(loRetNodeAux.Attributes["codigoatendimento"].Value.ToString());
                                                    llCodigoContabil = Convert.ToInt64(loRetNodeAux.SelectNodes("codigocontabil")[0].InnerText.ToString());

                                                    // A company matches only when its CODI_EMP equals
                                                    // the accounting code and also the code mapped from
                                                    // the attendance code. For example, 10 and 7 give "
                                                    // WHERE CODI_EMP = 10 AND CODI_EMP =
                                                    // DSDBA.FG_GET_CODI_EMP_CONTABIL_DA(7)".
                                                    lsWhere = " WHERE CODI_EMP = " + llCodigoContabil +
                                                                " AND CODI_EMP = DSDBA.FG_GET_CODI_EMP_CONTABIL_DA(" + llCodigoAtendimento + ")";

                                                    lbUsaDA = false;
                                                    lbExisteCadastro = false;
                                                    using(DataTable loRetornoDA = iConexao.getDadosSelect("SELECT USA_DOMINIO_WEB FROM BETHADBA.GEEMPRE " + lsWhere, "empresa"))
                                                    {
                                                        lbExisteCadastro = loRetornoDA.Rows.Count > 0;
                                                        if(lbExisteCadastro)
                                                        {
                                                            // USA_DOMINIO_WEB counts as in use only when its
                                                            // text is exactly "1".
                                                            lbUsaDA = loRetornoDA.Rows[0]["USA_DOMINIO_WEB"].ToString() == "1";
                                                        }
                                                    }
                                                    

                                                    gravarLog("Empresa recebida de código atendimento " + llCodigoAtendimento + 
                                                        " e código contábil " + llCodigoContabil + ": Existe -> " + lbExisteCadastro + " Usa DA -> " + lbUsaDA, 0, DadosTabela.TABELA_EMPRESAS);

                                                    // Only companies that exist locally and are not yet
                                                    // flagged get the batch below. Already flagged
                                                    // companies are only logged.
                                                    if (lbExisteCadastro && !lbUsaDA)
                                                    {
                                                        lsComando.Length = 0;
                                                        lsComando.Append("UPDATE BETHADBA.GEEMPRE SET USA_DOMINIO_WEB = 1" + lsWhere + "; ");
                                                        lsComando.Append("UPDATE BETHADBA.GEEMPRESAS_MODULOWEB SET USA_DOMINIO_WEB = 1" + lsWhere + "; ");

                                                        llPermissao = Convert.ToInt64(loRetNodeAux.SelectNodes("permitircadastrarempregados")[0].InnerText.ToString());

                                                        lsCNPJ = loRetNodeAux.SelectNodes("cnpj")[0].InnerText.ToString();

                                                        if (!String.IsNullOrEmpty(lsCNPJ))
                                                        {
                                                            // The first eight characters of the CNPJ form the
                                                            // root. Any exception in this loop leaves the
                                                            // remaining companies and the completion marker
                                                            // undone, so the sync repeats on the next cycle.
                                                            lsCNPJRaiz = lsCNPJ.Substring(0, 8);

                                                            // The branch update runs only when exactly one
                                                            // GEEMPRE row shares that root.
                                                            lsComando.Append("IF (SELECT COUNT(1) FROM BETHADBA.GEEMPRE WHERE LEFT( CGCE_EMP, 8 ) = '" + lsCNPJRaiz.Replace("'", "''") + @"') = 1 THEN");
                                                            lsComando.Append("  UPDATE BETHADBA.FOFILIAIS ");
                                                            lsComando.Append("     SET CODI_EMP_ATENDIMENTO = CODI_EMP, ");
                                                            lsComando.Append("         PERMITE_CADASTRAR_EMPREGADOS_DORLEVEX = " + llPermissao);
                                                            lsComando.Append("   WHERE CODI_EMP = " + llCodigoContabil + "; ");
                                                            lsComando.Append(@"END IF;");
                                                        }
                                                        else
                                                        {
                                                            gravarLog("CNPJ da empresa " + llCodigoContabil + " retornado inválido.");
                                                        }

                                                        // Insere clausulas arrumadas da empresa 
                                                        lsComando.Append("IF (SELECT COUNT(1) FROM BETHADBA.FOATENDIMENTO_EVENTOS" + lsWhere + ") = 0 THEN ");

                                                        // The backup rows are copied only when the company
                                                        // has no events yet. ON EXISTING SKIP keeps rows
                                                        // whose keys already exist.
                                                        lsComando.Append("  INSERT INTO BETHADBA.FOATENDIMENTO_EVENTOS ON EXISTING SKIP (SELECT * FROM BETHADBA.FOATENDIMENTO_EVENTOS_BACKUP" + lsWhere + "); ");
                                                        lsComando.Append("  INSERT INTO BETHADBA.FOATENDIMENTO_EVENTOS_ITENS ON EXISTING SKIP (SELECT * FROM BETHADBA.FOATENDIMENTO_EVENTOS_ITENS_BACKUP" + lsWhere + "); ");
                                                        lsComando.Append("  INSERT INTO BETHADBA.FOATENDIMENTO_EVENTOS_ITENS_FILIAIS ON EXISTING SKIP (SELECT * FROM BETHADBA.FOATENDIMENTO_EVENTOS_ITENS_FILIAIS_BACKUP" + lsWhere + "); ");
                                                        
                                                        lsComando.Append(@"END IF;");

                                                        // Each company's updates and copies run as one batch
                                                        // before the next company is read.
                                                        iConexao.executaSQL(lsComando.ToString());
                                                        gravarLog("Comando executado para a empresa " + llCodigoContabil + " - " + lsComando, 0, DadosTabela.TABELA_EMPRESAS);
                                                    }
                                                }

                                                //Executa update para gravar que foi feita a sincronia
                                                lsComando.Length = 0;
                                                // Completion: the user with I_CONFUSUARIO 1 is
                                                // flagged, the shared user update runs, and the (1,
                                                // 1) row marks both steps done, so
                                                // isExecutouProcessoSincronia returns true
                                                // afterwards.
                                                lsComando.Append(@"UPDATE BETHADBA.USCONFUSUARIO SET USA_MODULO_WEB = 1 WHERE TIPO = 1 AND I_CONFUSUARIO = 1; ");
                                                lsComando.Append(lsComandoUpdateUsuarioDA.ToString());
                                                lsComando.Append(@"INSERT INTO BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA VALUES (1, 1);");

                                                iConexao.executaSQL(lsComando.ToString());
                                                gravarLog("Comando executado para concluir o processo de sincronia e marcação os usuários ativos no Domínio atendimento.", 0, DadosTabela.TABELA_EMPRESAS);

                                                break;
                                            case -105:
                                                //Insere informações de sincronia do DA concluído
                                                lsComando.Length = 0;
                                                // With no companies returned, only the completion
                                                // row is written and no users are updated.
                                                lsComando.Append(@"INSERT INTO BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA VALUES (1, 1);");

                                                iConexao.executaSQL(lsComando.ToString());
                                                gravarLog("Comando executado para concluir o processo de sincronia e marcação os usuários ativos no Domínio atendimento. Nenhuma empresa retornada do DA.", 0, DadosTabela.TABELA_EMPRESAS);

                                                break;
                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                gravarLog("Ocorreu um erro na execução do processo de sincronia das empresas ao processar a empresa " + llCodigoContabil + ": " + e.Message + " - " + e.StackTrace, 0, DadosTabela.TABELA_EMPRESAS);
                            }
                        }
                        else if (!lbUsaDA)
                        {
                            // The sync is done but user activation is not. The user update runs
                            // only when user 1 already has USA_MODULO_WEB, and activation is then
                            // marked done either way.
                            gravarLog("Iniciando processo de ativação dos usuários...", 0, DadosTabela.TABELA_EMPRESAS);
                            //Verifica se usa DA para marcar na USCONFUSUARIO para a validação de bloqueio da tela somente para gerente
                            using (DataTable loRetornoDAGerente = iConexao.getDadosSelect("SELECT 1 FROM BETHADBA.USCONFUSUARIO WHERE TIPO = 1 AND I_CONFUSUARIO = 1 AND USA_MODULO_WEB = 1", "Gerente utiliza DA"))
                            {
                                lbGerenteUsaDA = loRetornoDAGerente.Rows.Count > 0;
                            }

                            lsComando.Length = 0;

                            if (lbGerenteUsaDA)
                            {
                                lsComando.Append(lsComandoUpdateUsuarioDA.ToString());
                            }

                            lsComando.Append(@"UPDATE BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA SET ATIVACAO_USUARIOS_CONCLUIDA = 1;");

                            iConexao.executaSQL(lsComando.ToString());
                            gravarLog("Comando executado para concluir o processo de marcação os usuários ativos no Domínio atendimento. Gerente marcado para o Atendimento: " + lbGerenteUsaDA, 0, DadosTabela.TABELA_EMPRESAS);
                        }

                        
                    }
                    else
                    {
                         //Sem login, a sincronia nao e gravada e fica pendente para o proximo ciclo
                        if (!lbSincronizado)
                        {
                            // Without a login, a group that never synced writes nothing, while an
                            // already synced group still has its activation marked done.
                            lsComando.Length = 0;
                        }
                        else
                        {
                            lsComando.Length = 0;
                            lsComando.Append(@"UPDATE BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA SET ATIVACAO_USUARIOS_CONCLUIDA = 1;");
                        }

                        if (lsComando.Length > 0)
                            iConexao.executaSQL(lsComando.ToString());
                        gravarLog("Não foi possível realizar o login para efetuar o processo de sincronia das empresas e ativação dos usuários...", 0, DadosTabela.TABELA_EMPRESAS);
                    }
                }
                else
                {
                    //Insere informações de sincronia do DA concluído
                    if (!lbSincronizado)
                    {
                        // The release does not allow it: the state row is inserted on the first
                        // run or updated later, so the process is not attempted again.
                        lsComando.Length = 0;
                        lsComando.Append(@"INSERT INTO BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA VALUES (1, 1);");
                    }
                    else
                    {
                        lsComando.Length = 0;
                        lsComando.Append(@"UPDATE BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA SET ATIVACAO_USUARIOS_CONCLUIDA = 1;");
                    }

                    iConexao.executaSQL(lsComando.ToString());
                    gravarLog("Comando executado para concluir o processo de sincronia e marcação os usuários ativos no Domínio atendimento. Tipo da liberação não permite DA.", 0, DadosTabela.TABELA_EMPRESAS);
                }
            }
            catch (Exception e)
            {
                // Any other failure is only logged. llCodigoContabil still holds the last company
                // read, or 0 if none was read.
                gravarLog("Ocorreu um erro na execução do processo de sincronia das empresas ao processar a empresa " + llCodigoContabil + ": " + e.Message + " - " + e.StackTrace, 0, DadosTabela.TABELA_EMPRESAS);
            }
        }
        /// <summary>
        /// 
        /// Método para verificar se o Processo de Sincronia já foi executado ao menos uma vez nas empresas
        /// 
        /// </summary>
        /// <returns></returns>
        private bool isExecutouProcessoSincronia()
        {
            //Verificar se existe empresas com usuários da web ativos
            bool lbSincronizado, lbUsaDA;

            // Returns true only when the state row exists and both SINCRONIZADO and
            // ATIVACAO_USUARIOS_CONCLUIDA are true. In that case nucleoProcessoThread stops
            // calling buscarEmpresasDA.
            using (DataTable loRetorno = iConexao.getDadosSelect("SELECT SINCRONIZADO, ATIVACAO_USUARIOS_CONCLUIDA FROM BETHADBA.GEATENDIMENTO_SINCRONIZAR_EMPRESAS_DA", "Sincronia empresas"))
            {
                if (loRetorno.Rows.Count > 0)
                {
                    lbSincronizado = Convert.ToBoolean(loRetorno.Rows[0]["SINCRONIZADO"]);
                    lbUsaDA = Convert.ToBoolean(loRetorno.Rows[0]["ATIVACAO_USUARIOS_CONCLUIDA"]);
                }
                else
                {
                    lbSincronizado = false;
                    lbUsaDA = false;
                }
            }

            if (lbSincronizado)
                return lbUsaDA;

            return false; 
        }

        private Boolean isLiberacaoPermiteDA()
        {
            string lsCodigoAtivacao;
            bool lbRetorno;
            // A 12-character value is checked at characters four to six against "511"; any other
            // length is checked at characters four to seven against "1023". When neither matches,
            // a prefix of "104" still allows it. Substring throws on values too short for these
            // positions.
            if (DadosSessao.isNumeroSerie.Length == 12)
            {
                lsCodigoAtivacao = DadosSessao.isNumeroSerie.Substring(3, 3);
                lbRetorno = lsCodigoAtivacao.Equals("511");
            }
            else
            {
                lsCodigoAtivacao = DadosSessao.isNumeroSerie.Substring(3, 4);
                lbRetorno = lsCodigoAtivacao.Equals("1023");
            }

            if (!lbRetorno) lbRetorno = DadosSessao.isNumeroSerie.Substring(0, 3).Equals("104");
            
            return lbRetorno;
        }

        /// <summary>
        /// 
        /// Método para permitir alguns ajustes também 
        /// nos métodos que na antediate foram resgatados 
        /// a partir dos ControleIsolados
        /// 
        /// </summary>
        /// <returns></returns>
        protected virtual bool verificaThreadPodeLogar()
        {
            // Delegates to ControleLogin with the destination type and this thread's connection.
            // It is virtual so a derived thread can change the rule.
            return ControleLogin.verificaThreadPodeLogar(iArgumento.ilTipoDestino, iConexao);
        }
    }
}
