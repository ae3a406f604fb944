using BackupNuvem.Banco;
using ConexoesDBODBC;
using System;

namespace BackupNuvem.Comum
{
    /// <summary>
    /// Classe responsável por criar uma thread base genérica com as
    /// principais funções necessárias para todas as Threads.
    /// </summary>
    public abstract class ThreadBaseConexao : global::ServicoBackupNuvem.ThreadedTask
    {
        /// <summary>
        /// Conecta a thread com a conexão a cada ciclo.
        /// </summary>
        protected Boolean ibConectaNoCiclo { get; set; }

        /// <summary>
        /// Each thread owns its own connection, separate from the one ControleThreads uses.
        /// </summary>
        protected MultiConexaoSybase    iConexao    { get; set; }
      
        protected String                isConexao   { get; set; }
        protected String                isUsuario   { get; set; }
        protected String                isSenha     { get; set; }

        protected Int32                 iiOrigemLog { get; set; }


        /// <summary>
        /// Indica se é a primeira conexão efetuada pela Thread.
        /// </summary>
        private Boolean ibPrimeiraConexao;

    
        /// <summary>
        /// Cria thread sem nome.
        /// </summary>
        public ThreadBaseConexao() { }


        /// <summary>
        /// Cria thread com nome.
        /// </summary>
        public ThreadBaseConexao(String asNomeThread) : base(asNomeThread) { }


        /// <summary>
        /// Cria thread com nome e origem do log.
        /// </summary>
        public ThreadBaseConexao(String asNomeThread, Int32 aiOrigemLog) : base(asNomeThread)
        {
            this.iiOrigemLog = aiOrigemLog;
        }


        /// <summary>
        /// Inicializa o objeto com os valores default de propriedades .
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // By default a thread connects once and keeps that connection for its whole life;
            // subclasses set this flag to reconnect every cycle.
            ibConectaNoCiclo = false;
        }
      

        /// <summary>
        /// Método chamado após a conexão em cada ciclo.
        /// </summary>
        public virtual void depoisConexao() { }


        /// <summary>
        /// Método executado daepois da primeira conexão.
        /// </summary>
        public virtual void depoisPrimeiraConexao() { }

        
        /// <summary>
        /// Processa exceções ocorridas no método executar.
        /// </summary>
        /// <param name="ex"></param>
        public override void OnError(Exception ex)
        {
            inserirLogThread("Exceção na Thread", ex);
        }


        /// <summary>
        /// Executa as threads de verificação das mesmas
        /// </summary>
        protected override void Run()
        {
            try
            {
                SetRunning(true);


                OnStart();


                // In the connect-once mode depoisPrimeiraConexao is never called; it fires only in
                // the per-cycle mode.
                if (ibConectaNoCiclo == false)
                {
                    conectar();

                    depoisConexao();
                }


                while (!GetStopRequested())
                {
                    if (ibConectaNoCiclo)
                    {
                        conectar();

                        depoisConexao();


                        // ibPrimeiraConexao persists across cycles, so the hook runs once per run
                        // of executar.
                        if (!ibPrimeiraConexao)
                        {
                            ibPrimeiraConexao = true;
                            depoisPrimeiraConexao();
                        }
                    }


                    Execute();


                    /// Se a conexão for efetuada a cada ciclo desconecta
                    if (ibConectaNoCiclo)
                    {
                        // Disconnecting after each cycle means no connection is held while the
                        // thread waits.
                        desconectar();
                    }


                    /// Se processo não executado apenas 1 vez aguarda o intervalo do ciclo
                    if (!GetRunOnce())
                    {
                        WaitInterval();
                    }
                    else
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the loop; the thread does not resume by itself after logging
                // it.
                OnError(e);
            }
            finally
            {
                // Closes the long-lived connection, or a per-cycle connection left open when a
                // cycle did not finish; in per-cycle mode the first-connection flag is reset too.
                desconectar();
                if (ibConectaNoCiclo)
                {
                    ibPrimeiraConexao = false;
                }

                SetRunning(false);
            }
        }


        /// <summary>
        /// Faz a conexão da Thread.
        /// </summary>
        protected void conectar()
        {
            iConexao = new MultiConexaoSybase();            
            iConexao.ibReconexaoAutomatica = true;
            iConexao.alterouEstadoConexao += new Action<Int32>(alterouEstadoConexao);
            // The thread's type name is passed as the connection label, which identifies it in the
            // connection's own reporting.
            iConexao.conectar(isConexao, isUsuario, isSenha, this.GetType().ToString());
        }



        /// <summary>
        /// Método executado quando a conexão altera o seu estado para Conectada, Perdida e Reconectada.
        /// </summary>
        public void alterouEstadoConexao(Int32 aiEstado)
        {
            // State 2 and any others are ignored; only connected, lost and recovered are logged.
            switch (aiEstado)
            {
                case 1:

                    inserirLogThread("Thread conectada.");
                    break;

                case 3:

                    inserirLogThread("Thread com conexão perdida.");
                    break;
           
                case 4:
            
                    inserirLogThread("Thread com conexão recuperada.");
                    break;
            }
        }



        /// <summary>
        /// Desconecta da base e seta a conexão da thread para nula.
        /// </summary>
        private void desconectar()
        {
            try
            {
                if (iConexao != null)
                {
                    inserirLogThread("Desconectar thread.");

                    iConexao.desconectar();
                    iConexao = null;
                }
            }
            catch (Exception ex)
            {
                OnError(ex);
            }
            finally
            {
                /// Garantir que a thread será desconectada
                if (iConexao != null)
                {
                    // The reference is dropped even when desconectar threw, so the next connection
                    // starts from a new object.
                    iConexao = null;
                }
            }
        }


        /// <summary>
        /// Insere uma linha de texto no log.
        /// </summary>
        protected void inserirLogThread(String asMensagem)
        {
            inserirLogThread(new DadosLog(asMensagem));
        }


        /// <summary>
        /// Insere uma linha de texto no log.
        /// </summary>
        protected void inserirLogThread(String asMensagem, Exception aException)
        {
            String lsMensagemSemExceptionDetalhada = asMensagem;
            String lsMensagemCompletaComExceptionDetalhada = "";

            ControleLog.detalharMensagemFormal(aException, ref lsMensagemSemExceptionDetalhada, ref lsMensagemCompletaComExceptionDetalhada);

            // Only the complete message is logged; the formal text is discarded.
            inserirLogThread(new DadosLog(lsMensagemCompletaComExceptionDetalhada));
        }


        /// <summary>
        /// Insere uma linha de texto no log.
        /// </summary>
        protected void inserirLogThread(DadosLog aDadosLog)
        {
            /// Pronto para ser utilizada por compatibilidade com as 
            /// outras threads que ja inserem o nome da thread no
            /// log pela ControleLog, mas para que seja possível inserir
            /// em outras colunas substituí o log
            if (!String.IsNullOrEmpty(GetThreadName()))
            {
                // The thread name is prefixed so that log lines from different threads can be told
                // apart.
                aDadosLog.mensagem = GetThreadName() + ": " + aDadosLog.mensagem;
            }

            aDadosLog.origem = iiOrigemLog;

            // When the thread is not connected, iConexao is null and ControleLog falls back to the
            // text file.
            ControleLog.inserirLogBanco(iConexao, aDadosLog);
        }


        /// <summary>
        /// Para a thread e todas as threads chamadas dentro dos ciclos.
        /// </summary>
        public override void Stop()
        {
            SetStopRequested(true);

            if (iConexao != null)
            {
                // Reconnection is aborted first, otherwise the wait could block through all the
                // retry attempts of a lost connection.
                iConexao.ibAbortarReconexao = true;
            }

            WaitUntilFinished();
        }
    }
}
