/*
 * Starts and stops the service around one shared control-database connection. InicializarRecursos
 * takes the product path from the registry, or from LogDetailsModel on a data center, and checks
 * the license. It then loads the configuration file, connects to the control database, prepares
 * the orchestration manager, loads execution parameters and checks the database version. Only then
 * does it launch the background tasks and the initial-load executor, and every helper, collector
 * and monitor receives the same bancoControle. isParametrosGlobaisContexto records that startup
 * got far enough to need cleanup. EncerrarRecursos acts only while it is set: it raises the
 * stopping flag handed to the monitor, stops and awaits the executor, runs the DELETE_TEMP_USER
 * command and disconnects.
 */
using System;
using System.Data;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using atendimento.Configs;
using atendimento.Enums;
using atendimento.Model;
using atendimento.Services;
using atendimento.Util;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento
{
    public class LauncherThread
    {
        #region Variáveis de instância

        public bool isConsoleExecution;
        /// <summary>
        /// When false, ValidarProduto and DeterminateIfCanBegin return true without reading the
        /// registry license or the database version.
        /// </summary>
        public bool isValidacaoAtiva;
        /// <summary>
        /// Set once startup passes the version check, and cleared on a startup exception or after
        /// shutdown; EncerrarRecursos does nothing while it is false.
        /// </summary>
        public bool isParametrosGlobaisContexto;

        public ExecutadorCargaInicial executadorCargaInicialObj;

        /// <summary>
        /// Volatile because the monitor task reads it through a lambda on another thread while
        /// EncerrarRecursos writes it.
        /// </summary>
        volatile bool stopping = false;
        /// <summary>
        /// Starts true and is replaced by the result of VerificarTipoRetornoBaseDados inside
        /// CarregarParametrosExecucao; false makes startup return Error.
        /// </summary>
        bool initSuccess = true;

        /// <summary>
        /// One connection shared by the executor, the orchestration manager, the collectors, the
        /// monitor and every verifier created here.
        /// </summary>
        public MultiConexaoSybase bancoControle = new MultiConexaoSybase();

        VerificaExecut verificaExecut = new VerificaExecut();

        DMPServiceManager orch_manager = new DMPServiceManager();

        #endregion Variáveis de instância

        #region Construtores

        public LauncherThread()
        {
            // The executor receives this launcher itself, not only its connection.
            executadorCargaInicialObj = new ExecutadorCargaInicial(this);
        }

        #endregion Construtores

        #region Métodos Públicos

        /// <summary>
        /// Inicializa os recursos que são necessários para execução do serviço
        /// </summary>
        /// <returns></returns>
        public InitializationReturn InicializarRecursos()
        {
            InitializationReturn retorno;
            bool produtoValido = true;
            string caminhoBase = str.vazio;

            retorno = InitializationReturn.Success;

            if (!global::꽀.EventLogServico.DataCenter)
            {
                // Any missing subkey or value makes this chain throw, and the lookup sits outside
                // a try, so the exception reaches the caller of InicializarRecursos.
                caminhoBase = Registry.LocalMachine.OpenSubKey(str.SOFTWARE).OpenSubKey(str.DOMINIO).OpenSubKey(str.ATENDIMENTO).GetValue(str.pCAMINHO_PRODUTO).ToString();

                // The license check runs before the control database is connected, so its error
                // log is given an unconnected bancoControle.
                produtoValido = ValidarProduto(caminhoBase);
            }
            else
            {
                caminhoBase = LogDetailsModel.CaminhoBase;
            }

            if (produtoValido)
            {
                try
                {
                    // A configuration failure ends startup here, before any connection is made,
                    // and is logged with a null connection.
                    ArquivoConfiguracao.Inicializar(caminhoBase);
                }
                catch
                {
                    string mensagemLog = str.ERRO_CAMINHO_PRODUTO + AppDomain.CurrentDomain.BaseDirectory;
                    global::꽀.EventLogServico.IncluirLog(mensagemLog, Thread.CurrentThread.Name, str.ERRO_INIT_SERVICO, str.ERRO_CR, null);
                    return InitializationReturn.Error;
                }

                try
                {
                    try
                    {
                        // The first attempt uses the current password. If it throws, the fallback
                        // connects with the older one, forces the stored configuration to be
                        // re-encrypted and reconnects with the current password. A failure inside
                        // the fallback goes to the outer catch and ends startup with Error.
                        bancoControle.Conectar(ArquivoConfiguracao.BancoControle, PersistenceHelper.Username,
                            PersistenceHelper.PWD, str.BANCO_CONTROLE);
                    }
                    catch //Tenta conectar pela senha decriptograda.
                    {
                        bancoControle.Conectar(ArquivoConfiguracao.BancoControle, PersistenceHelper.Username,
                            PersistenceHelper.OldPWD, str.BANCO_CONTROLE);
                        UtilDecriptografaSenha.ForceEncryptConfiguration(bancoControle);
                        bancoControle.Desconectar();
                        bancoControle.Conectar(ArquivoConfiguracao.BancoControle, PersistenceHelper.Username,
                            PersistenceHelper.PWD, str.BANCO_CONTROLE);
                    }
                    bancoControle.IsDataCenter = global::꽀.EventLogServico.DataCenter;

                    // The manager must be initialised and given its Autenticador before
                    // CarregarParametrosExecucao, whose first step asks that Autenticador for the
                    // access key.
                    orch_manager.Initialize(bancoControle);
                    orch_manager.Autenticador = new AutenticadorServico(bancoControle);

                    global::꽀.EventLogServico.IncluirLog(str.APLICATIVO_INICIALIZADO, Thread.CurrentThread.Name, str.INFO, str.INFO_CR, bancoControle);

                    // The return values of the loading steps are discarded, except the database
                    // return-type check, which lands in initSuccess.
                    CarregarParametrosExecucao();
                    if (DeterminateIfCanBegin())
                    {
                        if (initSuccess)
                        {
                            // Set before any task starts, so a later failure in the initial load
                            // still leaves EncerrarRecursos with work to do.
                            isParametrosGlobaisContexto = true;

                            orch_manager.Execute();

                            // Unknown-event setup and event processing run only outside a data
                            // center. IniciarTarefasSegundoPlano applies the same test to its
                            // collectors but starts the monitor either way.
                            if (!global::꽀.EventLogServico.DataCenter)
                            {
                                UnknownEventInit();
                                IniciarProcessamentoEventos();
                            }

                            IniciarTarefasSegundoPlano();

                            // A failed pre-load validation or start is logged and returned as the
                            // result, but background tasks already launched keep running and the
                            // flag stays set.
                            retorno = executadorCargaInicialObj.ValidarPreCarga();
                            if (retorno == InitializationReturn.Success)
                            {
                                retorno = executadorCargaInicialObj.Iniciar(bancoControle);
                                if (retorno == InitializationReturn.Success)
                                {
                                    global::꽀.EventLogServico.IncluirLog(str.EXECUTADOR_CARGA_INICIAL_INICIADO, Thread.CurrentThread.Name, str.CARGA_INICIAL, str.INFO_CR, bancoControle);
                                }
                                else
                                {
                                    global::꽀.EventLogServico.IncluirLog(str.ERRO_EXECUTAR_PRE_CARGA, Thread.CurrentThread.Name, str.ERRO_CARGA_INICIAL, str.ERRO_EXECUCAO_CR, bancoControle);
                                }
                            }
                            else
                            {
                                global::꽀.EventLogServico.IncluirLog(str.ERRO_EXECUTAR_PRE_CARGA, Thread.CurrentThread.Name, str.ERRO_PRE_CARGA, str.ERRO_EXECUCAO_CR, bancoControle);
                            }
                        }
                        else
                        {
                            retorno = InitializationReturn.Error;
                        }
                    }
                    else
                    {
                        retorno = InitializationReturn.Error;
                    }
                }
                catch (Exception e)
                {
                    // Any exception after the configuration file loads lands here. It is written
                    // to both the event log and the physical error log, and the flag is cleared so
                    // EncerrarRecursos skips cleanup.
                    string mensagemErro = str.ERRO_INICIALIZAR_RECURSOS + e.GetType().FullName + str.PONTEIRO + e.Message;
                    global::꽀.EventLogServico.IncluirLog(mensagemErro, Thread.CurrentThread.Name, str.ERRO_EXECUCAO_SERVICO, str.ERRO_EXECUCAO_CR, bancoControle);
                    global::꽀.EventLogServico.IncluirLogFisicoErro(mensagemErro, Thread.CurrentThread.Name, str.INFO, 3, str.vazio);
                    retorno = InitializationReturn.Error;
                    isParametrosGlobaisContexto = false;
                }
            }
            else
            {
                // Reached when the license check fails or cannot read its registry key.
                global::꽀.EventLogServico.IncluirLog(str.ERRO_RECURSOS_INICIALIZACAO_INDISPONIVEIS, Thread.CurrentThread.Name, str.VALIDACAO_PRODUTO, str.ERRO_CR, bancoControle);
                retorno = InitializationReturn.Error;
            }

            return retorno;
        }

        /// <summary>
        /// Lê do registro os dados de controle do serviço
        /// </summary>
        public void InicializarDadosArquivoVersao()
        {
            try
            {
                // A missing control key throws here and the outer catch logs it. The reads below
                // stop at the first one that throws, leaving later fields unchanged.
                RegistryKey controleServico = Registry.LocalMachine.OpenSubKey(str.SOFTWARE).OpenSubKey(str.DOMINIO).OpenSubKey(str.pCONTROLE_SERVICO);

                DadosArquivoVersao.PathArquivoVersão = controleServico.GetValue(str.CAMINHO_ARQUIVO_VERSAO).ToString();

                try
                {
                    // Convert.ToInt32 fails on an out-of-range or missing value, and the interval
                    // then falls back to 0.
                    DadosArquivoVersao.ConfigIntervalExecMs = Convert.ToInt32(controleServico.GetValue(str.INTERVALO_EXECUÇÃO).ToString());
                }
                catch
                {
                    DadosArquivoVersao.ConfigIntervalExecMs = 0;
                }

                // These two strings have no fallback: a missing value throws to the outer catch,
                // which also skips the millisecond-guard read that follows.
                DadosArquivoVersao.ConfigDMP02PathAux = controleServico.GetValue(str.CAMINHO_ARQ_DMP_AUX).ToString();
                DadosArquivoVersao.ConfigConfigHoraIntegracao = controleServico.GetValue(str.CONFIG_HORA_INTEGRACAO).ToString();

                try
                {
                    // Stored as a number: "0" gives false, and any other Int16 such as "1" gives
                    // true; a missing or non-numeric value falls back to false.
                    DadosArquivoVersao.UtilizarGuardaMilisegundos = Convert.ToBoolean(Convert.ToInt16(controleServico.GetValue(str.USAR_GUARDA_MILISSEGUNDOS).ToString()));
                }
                catch
                {
                    DadosArquivoVersao.UtilizarGuardaMilisegundos = false;
                }
            }
            catch (Exception e)
            {
                global::꽀.EventLogServico.IncluirLog(str.ERRO_LER_CONTROLE_SERVICO + e.GetType().FullName + str.PONTEIRO + e.Message, Thread.CurrentThread.Name, str.ERRO_REGISTRO, str.ERRO_CR, bancoControle);
            }
        }

        /// <summary>
        /// Encerra os recursos utilizados pela execução do serviço
        /// </summary>
        public void EncerrarRecursos()
        {
            if (isParametrosGlobaisContexto)
            {
                try
                {
                    // Raised first so the monitor sees the shutdown before the executor is
                    // stopped.
                    stopping = true;

                    // Stop, wait and finalize run in this order so the executor has finished
                    // before the temp-user command and the disconnect.
                    executadorCargaInicialObj.Parar();
                    executadorCargaInicialObj.AguardarTermino();
                    executadorCargaInicialObj.Finalizar();

                    string sqlCommand = str.DELETE_TEMP_USER;

                    VerificadorBaseDados verificador = new VerificadorBaseDados(bancoControle);
                    // Runs the DELETE_TEMP_USER command through VerificadorBaseDados on the
                    // still-open connection.
                    verificador.Executar(sqlCommand);

                    isParametrosGlobaisContexto = false;
                }
                catch (Exception e)
                {
                    // On failure the flag stays set, but the connection is still closed below.
                    global::꽀.EventLogServico.IncluirLog(str.ERRO_ENCERRAR_SERVICO + e.GetType().FullName + str.PONTEIRO + e.Message, Thread.CurrentThread.Name, str.ENCERRAMENTO_SERVICO, str.ERRO_EXECUCAO_CR, bancoControle);
                }

                bancoControle.Desconectar();
            }
        }

        /// <summary>
        /// Verifica se o serviço pode ser inicializado
        /// </summary>
        /// <returns></returns>
        public bool DeterminateIfCanBegin()
        {
            bool retorno = false;

            if (isValidacaoAtiva)
            {
                verificaExecut.bancoControle = bancoControle;

                int resultado;
                string versaoBanco;

                // Higher database versions are passed as allowed, so with the codes
                // CompararVersoes can return, only VERSAO_BANCO_INFERIOR is rejected.
                resultado = verificaExecut.CompararVersoes(true, out versaoBanco);

                if (resultado == VerificaExecut.VERSAO_COMPATIVEL || resultado == VerificaExecut.VERSAO_BANCO_SUPERIOR_PERMITIDA)
                {
                    retorno = true;

                    // Only an exact match writes the application version as the remote version; an
                    // allowed newer database is left untouched.
                    if (resultado == VerificaExecut.VERSAO_COMPATIVEL)
                    {
                        verificaExecut.AtualizarVersaoRemota();
                    }
                }
                else
                {
                    // ObterMensagemVersao builds the message with a second read of the version
                    // row.
                    global::꽀.EventLogServico.IncluirLog(verificaExecut.ObterMensagemVersao(resultado), Thread.CurrentThread.Name, str.VALIDACAO_VERSAO, str.ERRO_CR, bancoControle);
                    retorno = false;
                }
            }
            else
            {
                retorno = true;
            }

            return retorno;
        }

        #endregion Métodos Públicos

        #region Métodos Privados

        private bool ValidarProduto(string pCaminho)
        {
            bool retorno = false;
            string caminho = pCaminho;

            try
            {
                if (isValidacaoAtiva)
                {
                    // Opens the license subkey named by the product path. A missing key yields
                    // null, and the next line throws into the catch, which logs and returns false.
                    RegistryKey chaveProduto = Registry.LocalMachine.OpenSubKey(str.SOFTWARE).OpenSubKey(str.REGISTRO_PRODUTOS).OpenSubKey(str.REGISTRO_LICENCAS).OpenSubKey(caminho);

                    foreach (string nomeValor in chaveProduto.GetValueNames())
                    {
                        // Valid only when a value with the license name holds exactly the
                        // valid-license string; other values are ignored.
                        if (nomeValor == str.NOME_VALOR_LICENCA && chaveProduto.GetValue(nomeValor).ToString() == str.VALOR_LICENCA_VALIDA)
                        {
                            retorno = true;
                        }
                    }
                }
                else
                {
                    retorno = true;
                }
            }
            catch
            {
                global::꽀.EventLogServico.IncluirLog(str.ERRO_VALIDAR_PRODUTO, Thread.CurrentThread.Name, str.AUTENTICACAO_PRODUTO, str.ERRO_CR, bancoControle);
            }

            return retorno;
        }

        private void IniciarTarefasSegundoPlano()
        {
            // Collectors are skipped in a data center or when the registry disables them. Each
            // runs as an unawaited task, so the empty catch covers only construction and
            // scheduling, not failures inside the tasks.
            if (!global::꽀.EventLogServico.DataCenter && !IsTarefasDesabilitadas())
            {
                try
                {
                    ColetorPendencias coletorPendencias = new ColetorPendencias(bancoControle);
                    Task.Run(() => coletorPendencias.ExecutarAsync());

                    ColetorEventos coletorEventos = new ColetorEventos(bancoControle);
                    Task.Run(() => coletorEventos.ExecutarAsync());

                    ColetorNotificacoes coletorNotificacoes = new ColetorNotificacoes(bancoControle);
                    Task.Run(() => coletorNotificacoes.ExecutarAsync());
                }
                catch
                {
                }
            }

            // Reset before the monitor starts, so a flag left true by an earlier shutdown does not
            // end it at once; the monitor starts whether or not this is a data center.
            stopping = false;

            MonitorExecucao monitor = new MonitorExecucao(bancoControle, () => stopping);
            Task.Run(() => monitor.Executar());
        }

        private bool IsTarefasDesabilitadas()
        {
            try
            {
                // Registry.GetValue returns null for a missing key, and the null-conditional turns
                // that into false. Tasks are disabled only when the value reads exactly
                // VALOR_HABILITADO, and any registry error keeps them enabled.
                return Registry.GetValue(str.CHAVE_REGISTRO_TAREFAS, str.DESABILITAR_TAREFAS, str.VALOR_PADRAO_REGISTRO)?.ToString() == str.VALOR_HABILITADO;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private GeneralReturns InicializarParametrosExecucao()
        {
            string sqlVersion = str.vazio;
            string sqlDate = str.vazio;
            string sqlHour = str.vazio;
            string medidaPendente = str.vazio;
            string medidaAguardando = str.vazio;
            string dtSql = str.vazio;

            GeneralReturns retorno = GeneralReturns.None;

            sqlVersion += str.SELECT_PARAMETROS_GERAIS;

            ODBCManager comandoObtDadosSQL = new ODBCManager
            {
                CommandModel = sqlVersion,
                TableName = str.TABELA_PARAMETROS_GERAIS
            };

            using (DataTable dtSQLInsPath = bancoControle.GetDataTable(comandoObtDadosSQL, false))
            {
                // With no row the method returns None and LastVersionReserve keeps its previous
                // value.
                if (dtSQLInsPath.Rows.Count > 0)
                {
                    sqlDate = dtSQLInsPath.Rows[0][str.VERS_ATUAL_BASE].ToString();
                    sqlHour = dtSQLInsPath.Rows[0][str.VERSAO_BASE_ANTERIOR].ToString();

                    try
                    {
                        // Both counts are formatted with FORMAT_D8; if either column is not an
                        // integer, both fall back to the format string itself.
                        medidaPendente = Convert.ToInt32(dtSQLInsPath.Rows[0][str.C_MEDIDA_ARQ_PEND].ToString()).ToString(str.FORMAT_D8);
                        medidaAguardando = Convert.ToInt32(dtSQLInsPath.Rows[0][str.C_MEDIDA_ARQ_AGUARD].ToString()).ToString(str.FORMAT_D8);
                    }
                    catch (Exception)
                    {
                        medidaPendente = str.FORMAT_D8;
                        medidaAguardando = str.FORMAT_D8;
                    }

                    // The greater of the two version strings, by culture-sensitive comparison,
                    // picks the prefix and the count. The previous-version column pairs with the
                    // waiting count, and the current-version column with the pending count.
                    if (sqlHour.CompareTo(sqlDate) > 0)
                    {
                        dtSql = str.PREFIXO_VERSAO_ANTERIOR + sqlHour + medidaAguardando;
                    }
                    else
                    {
                        dtSql = str.PREFIXO_VERSAO_ATUAL + sqlDate + medidaPendente;
                    }

                    // Both dot characters are stripped from the combined string before it is
                    // stored.
                    ParametrosGerais.LastVersionReserve = dtSql.Replace(str.CHAR_DOT, str.vazio).Replace(str.CHAR_DOT_2, str.vazio);

                    retorno = GeneralReturns.Success;
                }
            }

            return retorno;
        }

        private bool VerificarTipoRetornoBaseDados()
        {
            bool retorno = false;

            try
            {
                VerificadorBaseDados verificador = new VerificadorBaseDados(bancoControle);

                // Any exception from the verifier counts as false, which through initSuccess makes
                // startup return Error.
                retorno = verificador.Verificar();

                if (retorno)
                {
                    // A positive check is recorded in the physical log with level 1.
                    global::꽀.EventLogServico.IncluirLogFisicoErro(str.vazio, Thread.CurrentThread.Name, str.TIPO_RETORNO_BASE, 1, str.vazio);
                }
            }
            catch
            {
                retorno = false;
            }

            return retorno;
        }

        private GeneralReturns CarregarDadosAcesso()
        {
            StringBuilder sqlDadosAcesso = new StringBuilder();
            string dadosConvertidos;
            GeneralReturns retorno = GeneralReturns.None;

            // The access key comes from the Autenticador first, so orch_manager must already be
            // initialised.
            ParametrosGerais.ChaveAcesso = orch_manager.Autenticador.ObterChaveAcesso();

            sqlDadosAcesso.Append(str.SELECT_DADOS_ACESSO);
            sqlDadosAcesso.Append(str.FROM_DADOS_ACESSO);

            ODBCManager comandoDadosAcesso = new ODBCManager
            {
                CommandModel = sqlDadosAcesso.ToString(),
                TableName = str.TABELA_DADOS_ACESSO
            };

            using (DataTable dtDadosAcesso = bancoControle.GetDataTable(comandoDadosAcesso, false))
            {
                if (dtDadosAcesso.Rows.Count > 0)
                {
                    string dadosArmazenados = dtDadosAcesso.Rows[0][str.COLUNA_DADOS_ACESSO].ToString();

                    // The static codec is switched between two keys. The stored text is decoded
                    // with the read key and re-encoded with the write key, and the write key stays
                    // set after the method returns.
                    global::꽀.CodificadorSenha.ChaveComplemento = PersistenceHelper.ChaveLeitura;
                    string dadosAbertos = global::꽀.CodificadorSenha.Decodificar(dadosArmazenados);

                    global::꽀.CodificadorSenha.ChaveComplemento = PersistenceHelper.ChaveGravacao;
                    dadosConvertidos = global::꽀.CodificadorSenha.Codificar(dadosAbertos);

                    // Both the plain and the re-encoded text are kept in ParametrosGerais; with no
                    // row neither changes and the method returns None.
                    ParametrosGerais.DadosAcesso = dadosAbertos;
                    ParametrosGerais.DadosAcessoCriptografados = dadosConvertidos;

                    retorno = GeneralReturns.Success;
                }
            }

            return retorno;
        }

        private GeneralReturns VerificarSenhaConfiguracao()
        {
            return UtilDecriptografaSenha.VerificarConfiguracao(bancoControle);
        }

        private void CarregarParametrosExecucao()
        {
            // The order matters: access data needs the authenticator, and only the last step
            // decides initSuccess.
            CarregarDadosAcesso();
            InicializarDadosArquivoVersao();
            VerificarSenhaConfiguracao();
            InicializarParametrosExecucao();
            initSuccess = VerificarTipoRetornoBaseDados();
        }

        private void UnknownEventInit()
        {
            try
            {
                // A failure here is logged but does not stop startup.
                UnknownDMPEventInitialization initialization_event = new UnknownDMPEventInitialization(bancoControle);
                initialization_event.Execute();
            }
            catch
            {
                global::꽀.EventLogServico.IncluirLog(str.ERRO_INICIALIZAR_UNKNOWN_EVENT, Thread.CurrentThread.Name, str.EVENTOS_DESCONHECIDOS,
                    str.ERRO_EXECUCAO_CR, bancoControle);
            }
        }

        private void IniciarProcessamentoEventos()
        {
            try
            {
                ProcessadorEventosDMP processador = new ProcessadorEventosDMP(bancoControle);
                // Fire-and-forget: the task is not awaited, so the empty catch sees only
                // construction errors.
                Task.Run(() => processador.ExecutarAsync());
            }
            catch
            {
            }
        }

        #endregion Métodos Privados
    }
}
