/*
 * Starts and stops the service's worker threads. inicializaThreadsComunicacao reads the active
 * execution groups from GEATENDIMENTOGRUPOEXECUCAO and, for each row, builds a ThreadAcaoBase
 * subclass chosen by destination type and group. It starts that subclass on its own thread,
 * passing an ArgumentosThread that is also kept in iListaArgumentosThreads. The stop, block and
 * wait methods later use that list as shared state: they set ibParar or ibPararComunicacaoOnvio on
 * each entry and poll ibThreadIniciada every two seconds until the threads report they have
 * finished. inicializaThreadsControlesAdicionais starts the auxiliary threads separately, and
 * finalizaThreadsControlesAdicionais and finalizaThreadsAntesComunicacao stop them.
 */
using atendimento.AtendimentoOnvio;
using atendimento.AtendimentoOnvio.Custos;
using atendimento.AtendimentoOnvio.Migracao;
using atendimento.AtendimentoOnvio.OnvioDALegado;
using atendimento.Enums;
using atendimento.Threads.Acao;
using atendimento.Threads.Acao.CentralSolucoes;
using atendimento.Threads.Acao.Legado;
using atendimento.Threads.Acao.Onvio.Operation.Envio;
using atendimento.Threads.Acao.Onvio.Operation.Recebimento;
using atendimento.Threads.Acao.PerguntasRespostas;
using atendimento.Transmissao.AtendimentoOnvio.API;
using ConexoesDBODBC;
using Microsoft.Win32;
using System;
using System.Data;
using System.Text;
using System.Threading;
using atendimento.AtendimentoSolbenor.Migracao;
using atendimento.AtendimentoSolbenor.SolbenorDALegado;

namespace atendimento
{

    public class ControleThread
    {
        /// <summary>
        /// Shared service state: its connection is the default for inicializaThreadsComunicacao,
        /// and its ibMonoUsuario flag decides whether group threads run one action at a time.
        /// </summary>
        public ControleServico iControleServico;
        private ThreadControleExecucao iThreadControleExecucao;
        private ThreadPararServico iThreadPararServico;
        private ThreadBloqueioCompany iThreadBloqueioCompany;
        /// <summary>
        /// Stays null when ControleEventLog.ibDataCenter is true, because the download thread is
        /// then never created; the stop and wait methods check for null.
        /// </summary>
        public ThreadDownload iThreadDownload;
        private ThreadReenviaErros iThreadReenviaErros;
        private ThreadControleDadosEscritorio iThreadControleDadosEscritorio;

        /// <summary>
        /// Holds one entry per group started by the last inicializaThreadsComunicacao call. The
        /// same list instance is handed to the mono-user sequencing thread, so flag changes made
        /// here are visible to it.
        /// </summary>
        private System.Collections.Generic.List<ArgumentosThread> iListaArgumentosThreads = new System.Collections.Generic.List<ArgumentosThread>();

        public ControleThread(ControleServico aControleServico)
        {
            this.iControleServico = aControleServico;
        }

        public InitializationReturn inicializaThreadsComunicacao()
        {
            // Uses the connection held by the service; the overload below lets a caller supply a
            // different one.
            return inicializaThreadsComunicacao( iControleServico.iConexao );
        }

        public InitializationReturn inicializaThreadsComunicacao( MultiConexaoSybase aConexao )
        {
            StringBuilder lscmd = new StringBuilder();
            // Each login-error flag is set to true before any thread starts, so the new threads
            // begin from that state whatever the previous run left.
            ControleErro.ibOcorreuErroLogin = true;
            ControleErro.ibOcorreuErroLoginIntegra = true;
            ControleErro.ibOcorreuErroLoginSwift = true;
            ControleErroDALegado.ibOcorreuErroLogin = true;

            // Stays Error unless the try block completes; the catch blocks below overwrite it with
            // AppAbort or Error.
            InitializationReturn lbRetorno = Enums.InitializationReturn.Error;
            try
            {
                // Cleared so that the stop, block and wait methods act only on groups started by
                // this call.
                iListaArgumentosThreads.Clear();
                // Groups start when support mode is not blocking communication, or when the
                // registry test flag is set. For example, blocked with no test flag skips straight
                // to the "bloqueada" log and still returns Success.
                if ( !isComunicacaoBloqueadaSuporte( aConexao ) || isESocialTeste() )
                {

                    ControleEventLog.of_incluir_log( "Iniciar comunicação." );
                    lscmd.Length = 0;
                    lscmd.Append( " SELECT GEATENDIMENTOGRUPOEXECUCAO.CODIGO," );
                    lscmd.Append( "        GEATENDIMENTOGRUPOEXECUCAO.TIPO," );
                    lscmd.Append( "        GEATENDIMENTOGRUPOEXECUCAO.MINUTOS," );
                    lscmd.Append( "        GEATENDIMENTOGRUPOEXECUCAO.TIPO_DESTINO," );
                    lscmd.Append( "        GEATENDIMENTOGRUPOEXECUCAO.DESCRICAO_GRUPO" );
                    lscmd.Append( "   FROM BETHADBA.GEATENDIMENTOGRUPOEXECUCAO AS GEATENDIMENTOGRUPOEXECUCAO" );
                    lscmd.Append( "  WHERE GEATENDIMENTOGRUPOEXECUCAO.ATIVO = 1" );
                    // Blocked plus test flag narrows the query to the single group with code 18.
                    // Not blocked means every active group is read, whatever the test flag says.
                    if ( isComunicacaoBloqueadaSuporte( aConexao ) && isESocialTeste())
                    {
                        // Usado pelo facilitador para testes em bancos de clientes! (Já ativa somente o esocial)
                        lscmd.Append( " AND GEATENDIMENTOGRUPOEXECUCAO.CODIGO = " + 18 );
                    }

                    // The DataTable is disposed when the loop ends; the ArgumentosThread objects
                    // built from it keep copies of the needed values.
                    using ( DataTable ldtDadosGrupoExecucao =
                        aConexao.getDadosSelect( lscmd.ToString(), "GEATENDIMENTOGRUPOEXECUCAO" ) )
                    {

                        ArgumentosThread lArg;
                        ThreadAcaoBase lThreadAcaoBase;
                        Thread lThread;
                        foreach ( DataRow ldr in ldtDadosGrupoExecucao.Rows )
                        {
                            lArg = new ArgumentosThread();
                            // Columns are read by position, so the casts depend on the SELECT
                            // column order. Convert.ToInt32 throws on a DBNull value, which ends
                            // the loop through the outer catch.
                            lArg.ilCodigoGrupo = (ExecutionGroup)Convert.ToInt32( ldr.ItemArray[ 0 ] );
                            lArg.ilTipo = (ExecutionGroupType)Convert.ToInt32( ldr.ItemArray[ 1 ] );
                            lArg.ilMinutosAguardar = Convert.ToInt32( ldr.ItemArray[ 2 ] );
                            lArg.ilTipoDestino = (DestinationType)Convert.ToInt32( ldr.ItemArray[ 3 ] );
                            lArg.ibParar = false;
                            // Set before the thread exists, so aguardarThreadsComunicacao counts
                            // the group as running from this point until the flag is cleared.
                            lArg.ibThreadIniciada = true;
                            // Caso seja Rodando como DataCenter, 
                            // iniciará as threads como Mono Instancia, ou seja, 
                            // as threads irão aguardar a ação anterior ser concluída
                            lArg.ibAguardarAcao = this.iControleServico.ibMonoUsuario;
                            // The same flag also drives the ThreadControleAguardarAcao sequencer
                            // started after the loop.
                            lArg.ibMonoUsuario = this.iControleServico.ibMonoUsuario;

                            // Added before the thread is built, so a failed start still leaves an
                            // entry whose ibThreadIniciada is reset by the catch below.
                            this.iListaArgumentosThreads.Add( lArg );

                            try
                            {
                            lThreadAcaoBase = null;
                            // The destination type picks the factory, and each factory then picks
                            // the class by execution group. criaThreadsAcoesDestinoAuditorAsis
                            // returns null for groups other than AuditorSend and AuditorQuery, and
                            // the next line then throws.
                            switch ( lArg.ilTipoDestino )
                            {
                                case DestinationType.AtendimentoOnvio:
                                    lThreadAcaoBase = criaThreadsAcoesDestinoAtendimentoOnvio( lArg.ilCodigoGrupo,
                                                                                               aConexao );
                                    break;
                                case DestinationType.AuditorAsis:
                                    lThreadAcaoBase = criaThreadsAcoesDestinoAuditorAsis( lArg.ilCodigoGrupo );
                                    break;
                                case DestinationType.OnvioViaOperations:
                                    lThreadAcaoBase = criaThreadsAcoesDestinoOnvioViaOperations( lArg.ilCodigoGrupo );
                                    break;
                                default:
                                    lThreadAcaoBase = criaThreadsAcoesDestinoGeral( lArg.ilCodigoGrupo );
                                    break;
                            }

                            // executaThread must accept an object, because Start(lArg) below
                            // passes the group's ArgumentosThread as the thread's parameter.
                            lThread = new Thread( lThreadAcaoBase.executaThread );
                            // ManagedThreadId is already assigned before Start, so the id is
                            // stored together with the arguments.
                            lArg.iiManagedThreadId = lThread.ManagedThreadId;
                            // Column 4 is DESCRICAO_GRUPO, giving each thread the group's
                            // description as its name.
                            lThread.Name = ldr.ItemArray[ 4 ].ToString();
                            lThread.Start( lArg );
                            }
                            catch
                            {
                                // Clearing the flag stops aguardarThreadsComunicacao from waiting
                                // forever on a thread that never ran. The rethrow then aborts the
                                // loop, and threads already started for earlier rows keep running.
                                lArg.ibThreadIniciada = false;
                                throw;
                            }
                        }
                    }

                    // Verifica se as ações serão executadas de forma síncrona (ibMonoUsuario)
                    if ( this.iControleServico.ibMonoUsuario )
                    {

                        // Receives the same list reference rather than a copy, so it sees every
                        // group started above.
                        ThreadControleAguardarAcao laTCAA = new ThreadControleAguardarAcao();
                        laTCAA.iListaArgumentosThreads = this.iListaArgumentosThreads;

                        new Thread( new ThreadStart( laTCAA.processoThread ) )
                            { Name = "Thread de sequência de ações mono-usuário" }.Start();
                    }
                }
                else
                {
                    ControleEventLog.of_incluir_log( "Comunicação bloqueada: Modo suporte ativo em um banco de cliente." );
                }
                // Reached both when threads were started and when support mode blocked
                // communication, so Success does not mean any group is running.
                lbRetorno = Enums.InitializationReturn.Success;
            }
            catch ( System.Threading.ThreadStartException liEx )
            {
                // A ThreadStartException yields AppAbort. Any other failure, including a null
                // ThreadAcaoBase or a bad column value, falls to the next catch and yields Error.
                lbRetorno = Enums.InitializationReturn.AppAbort;
                ControleEventLog.of_incluir_log( "Erro ao iniciar as Threads: [" + liEx.GetType().FullName + "] - " +
                                                 liEx.Message + " " + liEx.StackTrace, "Erro" );
            }
            catch ( System.Exception loEx )
            {
                ControleEventLog.of_incluir_log( "Erro na manipulação de Threads: [" + loEx.GetType().FullName + "] - " +
                                                 loEx.Message + " " + loEx.StackTrace, "Erro" );
                lbRetorno = Enums.InitializationReturn.Error;
            }
            return lbRetorno;
        }


        /// <summary>
        /// Except for OnvioMigrationSync, every branch calls isAtendimentoOnvio, which runs a fresh
        /// database check each time. That result chooses between the current class and its DALegado
        /// counterpart.
        /// </summary>
        private ThreadAcaoBase criaThreadsAcoesDestinoAtendimentoOnvio( ExecutionGroup aExecutionGroup,
                                                                        MultiConexaoSybase aConexao )
        {
            ThreadAcaoBase laRetorno = null;
            switch ( aExecutionGroup )
            {
                case ExecutionGroup.OnvioMigrationSync:
                    // Created without any isAtendimentoOnvio check, so migration sync uses the
                    // same class in both cases.
                    laRetorno = new ThreadAcaoSincronizacaoSolbenor();
                    break;
                case ExecutionGroup.Costs:
                    if ( isAtendimentoOnvio( aConexao ) )
                    {
                        laRetorno = new ThreadCustos();
                    }
                    else
                    {
                        laRetorno = new AtendimentoOnvio.OnvioDALegado.ThreadCustosDALegado();
                    }
                    break;
                case ExecutionGroup.OnvioPayroll:
                // Payroll and Publication share one thread class, so both groups behave the same
                // apart from the group code in their arguments.
                case ExecutionGroup.OnvioPublication:
                    if ( isAtendimentoOnvio( aConexao ) )
                    {
                        laRetorno = new ThreadAcaoOnvioGlobal();
                    }
                    else
                    {
                        laRetorno = new AtendimentoOnvio.OnvioDALegado.ThreadAcaoOnvioGlobalDALegado();
                    }

                    break;
                case ExecutionGroup.API:
                    if ( isAtendimentoOnvio( aConexao ) )
                    {
                        laRetorno = new ThreadAcaoOnvioGlobalAPI();
                    }
                    else
                    {
                        // Sempre Retornará API com erro, somente com o PG atualizado irá funcionar a exportação.
                        laRetorno = new ThreadAcaoOnvioGlobalDALegadoAPI();
                    }

                    break;
                default:
                    if ( isAtendimentoOnvio( aConexao ) )
                    {
                        laRetorno = new ThreadAcaoOnvio();
                    }
                    else
                    {
                        laRetorno = new AtendimentoOnvio.OnvioDALegado.ThreadAcaoOnvioDALegado();
                    }
                    break;
            }
            return laRetorno;
        }


        /// <summary>
        /// Any group other than AuditorSend or AuditorQuery leaves laRetorno null.
        /// </summary>
        private ThreadAcaoBase criaThreadsAcoesDestinoAuditorAsis( ExecutionGroup aExecutionGroup )
        {
            ThreadAcaoBase laRetorno = null;
            switch ( aExecutionGroup )
            {
                case ExecutionGroup.AuditorSend:
                case ExecutionGroup.AuditorQuery:
                    laRetorno = new ThreadAcao();
                    break;
            }
            return laRetorno;
        }

        private ThreadAcaoBase criaThreadsAcoesDestinoOnvioViaOperations( ExecutionGroup aExecutionGroup )
        {
            ThreadAcaoBase laRetorno = null;
            // Only ExecutionGroup.Operations gets the receiving thread; any other group under this
            // destination gets the sending thread.
            if ( aExecutionGroup == ExecutionGroup.Operations )
            {
                laRetorno = new ThreadAcaoRecebimentoOperation();
            }
            else
            {
                laRetorno = new ThreadAcaoEnvioOperation();
            }
            return laRetorno;
        }

        /// <summary>
        /// The fallback for every destination type not matched in inicializaThreadsComunicacao;
        /// unmatched groups run the generic ThreadAcao.
        /// </summary>
        private ThreadAcaoBase criaThreadsAcoesDestinoGeral( ExecutionGroup aExecutionGroup )
        {
            ThreadAcaoBase laRetorno = null;
            switch ( aExecutionGroup )
            {
                case ExecutionGroup.QuestionsAndAnswers:
                    laRetorno = new ThreadPerguntasRespostas();
                    break;
                case ExecutionGroup.SolutionsCenter:
                    laRetorno = new ThreadCentralSolucoes();
                    break;
                case ExecutionGroup.RestrictedESocial:
                    laRetorno = new ESocialThreadAmbienteRestrito();
                    break;
                case ExecutionGroup.OfficialESocial:
                    laRetorno = new ESocialThreadAmbienteOficial();
                    break;
                default:
                    laRetorno = new ThreadAcao();
                    break;
            }
            return laRetorno;
        }

        /// <summary>
        /// Starts up to six auxiliary threads in a fixed order. An exception partway through leaves
        /// the earlier ones running and returns AppAbort or Error.
        /// </summary>
        public InitializationReturn inicializaThreadsControlesAdicionais()
        {
            InitializationReturn lbRetorno = Enums.InitializationReturn.Error;
            try
            {
                // Carrega a Thread para atualização do Registro do Agente
                iThreadControleExecucao = new ThreadControleExecucao();
                ( new Thread( new ThreadStart( iThreadControleExecucao.of_iniciar_thread ) )
                    { Name = "Thread de registro da máquina ativa" } ).Start();

                // Carrega a Thread que irá verificar se o Serviço deve ser encerrado
                // em caso de atualização do banco de dados.
                iThreadPararServico = new ThreadPararServico();

                ( new Thread( new ParameterizedThreadStart( iThreadPararServico.IniciarVerificacao ) )
                    { Name = "Thread de parada do serviço na atualização do banco" } ).Start( this );

                // Carrega a Thread que irá verificar se a company (escritorio) esta com a comunicação bloqueada
                iThreadBloqueioCompany = new ThreadBloqueioCompany();
                ( new Thread( new ParameterizedThreadStart( iThreadBloqueioCompany.processoThread ) )
                    { Name = "Thread que verifica se a company (escritorio) esta com a comunicação bloqueada" } ).Start(
                    this );

                // Carrega as Threads para Download
                if ( !ControleEventLog.ibDataCenter )
                {
                    iThreadDownload = new ThreadDownload();
                    // Runs a database query on the calling thread before the download thread
                    // starts. An exception here skips the remaining threads and the method returns
                    // Error.
                    iThreadDownload.VersaoContabil = retornaVersaoContabil();
                    ( new Thread( new ThreadStart( iThreadDownload.processoThread ) ) { Name = "Thread Download" } )
                        .Start();
                }

                //Carrega a Thread que irá reenviar os erros pendentes há mais de 24 horas
                iThreadReenviaErros = new ThreadReenviaErros();
                ( new Thread( new ThreadStart( iThreadReenviaErros.processoThread ) )
                    { Name = "Thread que verifica erros pendentes em mais de 24h" } ).Start();

                //Carrega a Thread que irá verificar se foram realizadas mudanças de configurações de rotina, e-mail ou colaborador em um escritório legado, e sincronizar as configurações com o Onvio;
                iThreadControleDadosEscritorio = new ThreadControleDadosEscritorio();
                ( new Thread( new ParameterizedThreadStart( iThreadControleDadosEscritorio.processoThread ) )
                    { Name = "Thread que sincroniza as mudanças de ambiente entre DA e Onvio" } ).Start( this );

                // Success only means every Start call returned; it does not mean the threads are
                // still alive.
                lbRetorno = Enums.InitializationReturn.Success;
            }
            catch ( System.Threading.ThreadStartException liEx )
            {
                // AppAbort sets thread-start failures apart from other errors, matching
                // inicializaThreadsComunicacao.
                lbRetorno = Enums.InitializationReturn.AppAbort;

                ControleEventLog.of_incluir_log( "Erro ao iniciar as Threads: [" + liEx.GetType().FullName + "] - " +
                                                 liEx.Message + " " + liEx.StackTrace, "Erro" );
            }
            catch ( System.Exception loEx )
            {
                ControleEventLog.of_incluir_log( "Erro na manipulação de Threads: [" + loEx.GetType().FullName + "] - " +
                                                 loEx.Message + " " + loEx.StackTrace, "Erro" );
                lbRetorno = Enums.InitializationReturn.Error;
            }
            return lbRetorno;
        }


        /// <summary>
        /// Only the office-data sync thread is signalled here. It must be stopped through this
        /// method, because finalizaThreadsControlesAdicionais does not touch it.
        /// </summary>
        public void finalizaThreadsAntesComunicacao()
        {
            if ( this.iThreadControleDadosEscritorio != null )
            {
                this.iThreadControleDadosEscritorio.ibParar = true;
            }
            // Blocks the caller until the thread clears ibThreadIniciada; there is no timeout.
            aguardarThreadsAntesComunicacao();
        }


        public void aguardarThreadsAntesComunicacao()
        {
            if ( this.iThreadControleDadosEscritorio != null )
            {
                // Polls every two seconds; returns at once when the thread was never created.
                while ( this.iThreadControleDadosEscritorio.ibThreadIniciada )
                {
                    System.Threading.Thread.Sleep( 2000 );
                }
            }
        }


        public void finalizaThreadsComunicacao()
        {
            // All groups are signalled before any waiting starts, so they shut down at the same
            // time instead of one after another.
            foreach ( ArgumentosThread ldr in iListaArgumentosThreads )
            {
                ldr.ibParar = true;
            }
            aguardarThreadsComunicacao();
        }


        /// <summary>
        /// Only raises a per-group flag; the threads keep running, and
        /// desbloquearThreadsComunicacaoOnvio clears the same flag again.
        /// </summary>
        public void bloquearThreadsComunicacaoOnvio()
        {
            foreach ( ArgumentosThread ldr in iListaArgumentosThreads )
            {
                ldr.ibPararComunicacaoOnvio = true;
            }

        }

        public void desbloquearThreadsComunicacaoOnvio()
        {
            foreach ( ArgumentosThread ldr in iListaArgumentosThreads )
            {
                ldr.ibPararComunicacaoOnvio = false;
            }
        }


        /// <summary>
        /// Signals the auxiliary threads except the office-data one, then waits. The company-block,
        /// control and resend threads must clear their flags, and the download thread too when it
        /// exists, before this returns.
        /// </summary>
        public void finalizaThreadsControlesAdicionais()
        {
            // Parar a Thread que irá verificar se o Serviço deve ser encerrado
            if ( iThreadPararServico != null )
            {
                iThreadPararServico.ibParar = true;
            }

            // Parar a Thread que irá verificar se a company (escritorio) esta com a comunicação bloqueada
            if ( this.iThreadBloqueioCompany != null )
            {
                iThreadBloqueioCompany.ibParar = true;
            }

            // Parar a Thread que irá atualizar o Registro do Agente
            if ( iThreadControleExecucao != null )
            {
                // This object is stopped through its own method, unlike the others, which stop on
                // ibParar.
                iThreadControleExecucao.of_parar_thread();
            }
            // Parar a Thread que irá realizar o download
            if ( iThreadDownload != null )
            {
                this.iThreadDownload.ibParar = true;
            }

            //Parar a Thread que irá reenviar os erros pendentes há mais de 24 horas
            if ( iThreadReenviaErros != null )
            {
                iThreadReenviaErros.ibParar = true;
            }
            aguardarThreadsControlesAdicionais();
        }


        public void aguardarThreadsComunicacao()
        {
            // Returns at once when the list is empty. Otherwise it polls every two seconds, with
            // no timeout, until no entry has ibThreadIniciada set.
            while ( true )
            {
                bool lbFimThreads = true;
                foreach ( ArgumentosThread ldr in iListaArgumentosThreads )
                {
                    if ( ldr.ibThreadIniciada )
                    {
                        lbFimThreads = false;
                        break;
                    }
                }

                if ( lbFimThreads )
                {
                    break;
                }
                System.Threading.Thread.Sleep( 2000 );
            }
        }


        public void aguardarThreadsControlesAdicionais()
        {
            // Aguardar as Threads de Controle Adicionais finalizarem
            // para encerrar o serviço.
            bool lbFimThreads = false;
            // The first wait runs only when all three fields are set, and it checks the control
            // and resend threads only. The download and company-block threads are waited on
            // separately below.
            if ( iThreadControleExecucao != null && iThreadPararServico != null && iThreadReenviaErros != null )
            {
                while ( !lbFimThreads )
                {

                    lbFimThreads = !iThreadControleExecucao.ibThreadIniciada &&
                                   !iThreadReenviaErros.ibThreadIniciada;

                    if ( !lbFimThreads )
                    {
                        System.Threading.Thread.Sleep( 2000 );
                    }
                }
            }

            // Aguardar a Thread de Download, pois pode ficar em um download por um longo
            // tempo, dependendo da qualidade da internet.
            if ( iThreadDownload != null )
            {
                // Waits, without a timeout, for the download thread to clear its flag.
                while ( this.iThreadDownload.ibThreadIniciada )
                {
                    System.Threading.Thread.Sleep( 2000 );
                }
            }

            // Aguarda a Thread iThreadBloqueioCompany para echerrar o serviço
            if ( this.iThreadBloqueioCompany != null )
            {
                while ( this.iThreadBloqueioCompany.ibThreadIniciada )
                {
                    System.Threading.Thread.Sleep( 2000 );
                }
            }
        }


        /// <summary>
        /// Returns the versao_contabil column of the first row, or an empty string when the query
        /// returns no rows.
        /// </summary>
        public string retornaVersaoContabil()
        {
            string lsSelect = "";
            string lsRetorno = "";


            lsSelect = Selects.getSelectVersaoContabil();
            // Always uses the service's own connection, even when threads were started with a
            // connection passed in.
            using ( DataTable lDtbVersaoContabil = iControleServico.iConexao.getDadosSelect( lsSelect, "select_versao_contabil" ) )
            {
                if ( lDtbVersaoContabil.Rows.Count > 0 )
                {
                    lsRetorno = lDtbVersaoContabil.Rows[ 0 ][ "versao_contabil" ].ToString();
                }
            }
            return lsRetorno;
        }

        /// <summary>
        /// The key and section are matched case-insensitively through LOWER, and the first row's
        /// VALOR counts as blocking only when it is "S" in either case. No row, or any other value,
        /// means not blocked.
        /// </summary>
        private Boolean isComunicacaoBloqueadaSuporte( MultiConexaoSybase aConexao )
        {
            string lsSelect =
                "SELECT CHAVE, SECAO, VALOR FROM BETHADBA.GEINICIAL WHERE LOWER(CHAVE) = 'modo_suporte' AND LOWER(SECAO) = 'bloquear_comunicacao_agente'";

            using ( DataSet lDtSetBloqueioComunicacao = aConexao.getDataSetSelect( lsSelect, "BloqueioComunicacao" ) )
            {
                if ( lDtSetBloqueioComunicacao.Tables[ "BloqueioComunicacao" ].Rows.Count > 0 )
                {
                    return lDtSetBloqueioComunicacao.Tables[ "BloqueioComunicacao" ].Rows[ 0 ][ "VALOR" ].ToString()
                        .ToUpper().Equals( "S" );
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the modo_teste value under a fixed HKEY_LOCAL_MACHINE\SOFTWARE path. The
        /// null-conditional chain yields null when any subkey is missing, and the result is then
        /// false.
        /// </summary>
        private Boolean isESocialTeste()
        {
            bool retorno = false;
            RegistryKey chaveESocial = Registry.LocalMachine.OpenSubKey("SOFTWARE")?.
                                                            OpenSubKey("Domínio Sistemas Ltda.")?.
                                                            OpenSubKey("DorleVex")?.
                                                            OpenSubKey("ESocial");

            if (chaveESocial != null)
            {
                try
                {
                    // RegistryKey.GetValue returns null when the value is absent, so ToString
                    // throws and the catch returns false. Accepted values are "1", "S" or "SIM",
                    // letters in any case, for example "sim".
                    string lsModoTeste = chaveESocial.GetValue("modo_teste").ToString();
                    retorno = lsModoTeste.Equals("1") ||
                              lsModoTeste.ToUpper().Equals("S") ||
                              lsModoTeste.ToUpper().Equals("SIM");
                }
                catch
                {
                    retorno = false;
                }
            }

            return retorno;
        }

        /// <summary>
        /// Each call creates a new InteracaoBanco and queries the database, so the answer reflects
        /// the state at the moment the thread class is chosen.
        /// </summary>
        protected bool isAtendimentoOnvio( MultiConexaoSybase aConexao )
        {
            InteracaoBanco lInteracaoBanco = new InteracaoBanco( aConexao );
            return lInteracaoBanco.isAtendimentoOnvio();
        }
    }
}
