/*
 * Controls the service's run: opens the control connection, checks before start that the process
 * may run, records the station's process status in the database, and starts and stops the worker
 * threads. Callers use conectar (or inicializarConexao) first, because every check goes through
 * iConexao and iControleBanco, and then iniciarProcesso and later interromperProcesso. Those two
 * fields, the thread references and ibProcessoIniciado are static, so they are shared by
 * everything in the process. Failures are returned as Retorno values built by
 * ControleLog.novoRetornoErroComLog, which also logs them; that log goes to the text file whenever
 * iConexao is null or not connected.
 */
using BackupNuvem.Banco;
using BackupNuvem.Comum;
using BackupNuvem.Threads;
using ConexoesDBODBC;
using System;
using System.Collections.Generic;
using System.Data;
using ServicoBackupNuvem;

namespace BackupNuvem
{
    /// <summary>
    /// Classe estática responsável por controlar as threads e chamar
    /// a sua interrupção quando o serviço for parado.
    /// </summary>
    public static class ControleThreads
    {
        /// <summary>
        /// Lista de threads criadas para executar o processo.
        /// </summary>
        private static List<ThreadBaseConexao> iListaThreads;


        /// <summary>
        /// Thread responsável por gerenciar os backups.
        /// </summary>
        private static 꺢.ThreadGerenciaBackups iThreadGerenciaBackups;


        /// <summary>
        /// Thread auxiliar diária.
        /// </summary>
        private static ThreadAuxiliar iThreadAuxiliar;


        /// <summary>
        /// Thread responsável por enviar os dados do backup para a nuvem.
        /// </summary>
        private static 꺢.ThreadEnvio iThreadEnvio;


        /// <summary>
        /// Thread responsável por parar o processo.
        /// </summary>
        private static ThreadParadaProcesso iThreadParadaProcesso;


        /// <summary>
        /// Gerencia os dados de controle de threads.
        /// </summary>
        private static ControleBanco iControleBanco;


        /// <summary>
        /// Conexão utilizada pelo controle de threads.
        /// </summary>
        public static MultiConexaoSybase iConexao { get; set; }


        /// <summary>
        /// Indica se o processo está iniciado ou não.
        /// </summary>
        public static Boolean ibProcessoIniciado { get; set; }


        /// <summary>
        /// Inicia as threads necessárias ao processo.
        /// </summary>
        public static Retorno iniciarProcesso()
        {
            Retorno lsRetorno;

            try
            {
                // Exceptions from the checks, including those not caught by
                // verificarVersaoMinimaContabil, reach the catch below and become an error
                // Retorno.
                lsRetorno = validarInicializacao();

                String lsModo;

                if (DadosAplicacao.ibModoServico)
                {
                    lsModo = "serviço";
                }
                else
                {
                    lsModo = "processo";
                }

                // The start line is logged whether or not validation passed, so a failed start
                // still records mode, version, machine and server.
                ControleLog.inserirLogBanco(iConexao, "Iniciando " + lsModo + " " + DadosAplicacao.getVersaoAtualCompleta() + " na estação " + Environment.MachineName + " utilizando o servidor " + funcoesWeb.ObterUrlServidor());

                if (lsRetorno.ibSucesso)
                {
                    // Status 1 is written to the bound station's row only after all checks pass.
                    // verificarProcessoParado reads this value on the next start to refuse a
                    // second running instance.
                    lsRetorno = atualizarSituacaoProcesso(1);

                    if (lsRetorno.ibSucesso)
                    {
                        // The worker threads start only after the status is saved. A failure to
                        // save it returns that Retorno and no thread starts.
                        iniciarThreads();

                        /// Iniciando thread de parada do processo
                        iThreadParadaProcesso = new ThreadParadaProcesso("Thread de parada do processo");
                        // The stop thread is kept apart from iListaThreads, so interromperThreads
                        // does not call Stop on it or wait for it. interromperProcesso only raises
                        // its stop flag.
                        iThreadParadaProcesso.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes a failed Retorno whose message starts with this text. With
                // no connection, the log entry goes to the text file.
                lsRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao iniciar processo.", ex);
            }

            return lsRetorno;
        }


        /// <summary>
        /// Inicia as threads pós verificações
        /// </summary>
        public static void iniciarThreads()
        {
            // A new list replaces any earlier one. interromperThreads walks this list, so only
            // threads added here are stopped and awaited there.
            iListaThreads = new List<ThreadBaseConexao>();
        
            /// Iniciando thread de gerenciar os backups
            iThreadGerenciaBackups = new 꺢.ThreadGerenciaBackups("Thread de verificação dos backups agendados");
            // Each thread is started before it is added to the list. An exception from a later
            // Start leaves the earlier threads running and listed.
            iThreadGerenciaBackups.Start();
            iListaThreads.Add(iThreadGerenciaBackups);


            /// Iniciando thread auxiliar de ciclo de 1 dia
            iThreadAuxiliar = new ThreadAuxiliar("Thread auxiliar de ciclo de 1 dia");
            iThreadAuxiliar.Start();
            iListaThreads.Add(iThreadAuxiliar);

        
            /// Inicia thread de envio
            iThreadEnvio = new 꺢.ThreadEnvio("Thread de envio dos dados para o servidor");
            iThreadEnvio.Start();
            iListaThreads.Add(iThreadEnvio);
        }


        /// <summary>
        /// Interrompe as threads e o controle de threads.
        /// </summary>
        public static Retorno interromperProcesso()
        {
            Retorno loRetorno;

            try
            {
                // Only the stop flag is set here. The stop thread finishes its cycle on its own
                // while the worker threads are stopped below.
                if (iThreadParadaProcesso != null)
                {
                    iThreadParadaProcesso.SetStopRequested(true);
                }

                // Each worker's Stop (ThreadBaseConexao.Stop) blocks until that thread has
                // finished, so this returns only when all listed workers have ended.
                interromperThreads();
                loRetorno = new Retorno(true);
            }
            catch (Exception ex)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao interromper processo.", ex);
            }
            finally
            {
                // The status update and the closing log need the control connection. Without it,
                // only the references below are cleared.
                if (iConexao != null)
                {
                    // Status 0 is written only when this machine passes the station check. If
                    // another station is bound, its running status is left as it is.
                    if (isInterrompidoPelaEstacaoVinculada())
                    {
                        atualizarSituacaoProcesso(0);
                    }


                    if (DadosAplicacao.ibModoServico)
                    {
                        ControleLog.inserirLogBanco(iConexao, "Parando serviço " + DadosAplicacao.getVersaoAtualCompleta() + " na estação " + Environment.MachineName);
                    }
                    else
                    {
                        ControleLog.inserirLogBanco(iConexao, "Parando processo " + DadosAplicacao.getVersaoAtualCompleta() + " na estação " + Environment.MachineName);
                    }
                }

                // The thread references are cleared even when stopping failed, and
                // ibProcessoIniciado becomes false, so a later iniciarProcesso builds a new set of
                // threads.
                iThreadGerenciaBackups = null;
                iThreadAuxiliar = null;
                iThreadEnvio = null;
                iListaThreads = null;
                ibProcessoIniciado = false;
            }

            return loRetorno;
        }


        /// <summary>
        /// Interrompe as threads criadas para o processo.
        /// </summary>
        public static void interromperThreads()
        {
            if (iListaThreads != null)
            {
                foreach (ThreadBaseConexao loThread in iListaThreads)
                {
                    if (loThread != null)
                    {
                        // Stop runs one thread at a time in list order. An exception from one Stop
                        // skips the threads after it and is turned into the error Retorno by the
                        // catch.
                        loThread.Stop();
                    }
                }
            }
        }


        /// <summary>
        /// Verifica se o processo foi interrompido por alguma outra estação.
        /// </summary>
        private static Boolean isInterrompidoPelaEstacaoVinculada()
        {
            Boolean lbInterrompidoPelaEstacaoVinculada = false;

            // With no live connection the answer is false, so interromperProcesso does not try to
            // write the stopped status.
            if (iConexao != null && iConexao.ibConectada)
            {
                // verificarEstacaoVinculada succeeds when the client data is absent, when no
                // station row exists, or when the row names this machine. When another station is
                // named, it also logs its error message.
                lbInterrompidoPelaEstacaoVinculada = verificarEstacaoVinculada().ibSucesso;
            }

            return lbInterrompidoPelaEstacaoVinculada;
        }


        /// <summary>
        /// Faz a conexão utilizando a chave de configurações no registro para a Thread de Controle.
        /// </summary>
        public static Retorno conectar()
        {
            Boolean lbConectar;
            Retorno loRetorno = new Retorno();

            try
            {
                // The application directory read here also locates the text log file that
                // ControleLog writes. It is set before any logging below.
                DadosAplicacao.isDiretorioAplicacao = RegistroSistema.LerValor("diretorio", 1);
                DadosAplicacao.isConexao            = RegistroSistema.LerValor("conexao", 1);
                // Text logging is enabled only when the registry value is exactly "1". Any other
                // value or an empty value turns it off.
                ControleLog.ibGerarLogTxt           = RegistroSistema.LerValor("gerar_log", 1) == "1" ? true : false;


                if (!String.IsNullOrEmpty(DadosAplicacao.isConexao)) 
                {
                    // The object is created before the remote check. When the check fails,
                    // iConexao is a new connection that is not connected, so the error below is
                    // written to the text file.
                    iConexao = new MultiConexaoSybase();

                    lbConectar = iConexao.isConexaoRemota(DadosAplicacao.isConexao);

                    if (lbConectar)
                    {
                        iConexao.ibReconexaoAutomatica = true;
                        iConexao.alterouEstadoConexao +=new Action<Int32>(alterouEstadoConexao);
                        iConexao.ibReconexaoAutomatica = true;
                        // Automatic reconnection uses mode 1 and gives up after 20 attempts. The
                        // handler attached above logs only the recovered state.
                        iConexao.iiModoReconexaoAutomatica = 1;
                        iConexao.iiQuantidadeMaximaTentativasReconexao = 20;
                        iConexao.conectar(DadosAplicacao.isConexao, DadosAplicacao.USUARIO_BANCO, DadosAplicacao.SENHA_BANCO, "Conexão Controle Threads");

                        // ControleBanco is built on this same connection. Every check below that
                        // reads client, version or station data goes through it.
                        iControleBanco = new ControleBanco(iConexao);
                        
                        loRetorno.ibSucesso = true;
                    }
                    else
                    {
                        // Only remote connection strings are accepted. A local one is reported as
                        // a failure and no ControleBanco is created.
                        loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "A conexão configurada é do tipo local.");
                    }
                }
                else
                {
                    loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "A chave de registro da conexão do Backup em Nuvem não foi encontrada.");
                }
            }
            catch (Exception e)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao conectar serviço", e);
            }

            return loRetorno;
        }


        /// <summary>
        /// Método executado quando a conexão altera o seu estado para Conectada, Perdida e Reconectada.
        /// </summary>
        public static void alterouEstadoConexao(Int32 aiEstado)
        { 
            // Only state 4 is logged here. The worker threads log states 1, 3 and 4 through their
            // own handler.
            if (aiEstado == 4)
            {
                ControleLog.inserirLogBanco(iConexao, "Conexão do ControleThreads recuperada");
            }
        }


        /// <summary>
        /// Método usado para desconectar da base ao interromper o processo.
        /// </summary>
        public static void desconectar()
        {
            // The reference is cleared only after a disconnect. A connection object that exists
            // but is not connected stays assigned.
            if (iConexao != null && iConexao.ibConectada)
            {
                iConexao.desconectar();
                iConexao = null;
            }
        }


        /// <summary>
        /// Inicilaiza a conexão pelo MultiConexao do SDK.
        /// </summary>
        public static void inicializarConexao(MultiConexaoSybase aConexao)
        {
            // This is the path for a connection supplied from outside: it replaces conectar and
            // sets up iControleBanco the same way. It does not read the registry or attach the
            // state handler.
            iConexao        = aConexao;
            iControleBanco  = new ControleBanco(iConexao);
        }


        /// <summary>
        /// Executa todas as validações necessárias antes de iniciar as threads
        /// </summary>
        public static Retorno validarInicializacao()
        {
            // The checks run in a fixed order: versions, bound station, running status, client
            // contract. Each runs only if the previous one succeeded, and the first failure's
            // Retorno is the one returned.
            Retorno loRetorno = verificarVersoes();


            /// Verificando a estação vinculada
            if (loRetorno.ibSucesso)
            {
                loRetorno = verificarEstacaoVinculada();
            }


            if (loRetorno.ibSucesso)
            {
                // This runs after the station check, so the running-status test applies only when
                // this machine is the bound station or no station is bound.
                loRetorno = verificarProcessoParado();
            }


            /// Obtendo código do cliente
            if (loRetorno.ibSucesso)
            {
                try
                {
                    DadosCliente loDados = iControleBanco.getDadosCliente();

                    if (loDados != null)
                    {
                        // DadosAplicacao.iiCodigoCliente is set only when situacaoContrato is 1.
                        // Any other value fails validation and leaves the code unchanged.
                        if (loDados.situacaoContrato == 1)
                        {
                            DadosAplicacao.iiCodigoCliente = loDados.codigoCliente;
                        }
                        else
                        {
                            loRetorno.ibSucesso = false;
                            loRetorno.isMensagemRetorno = "O serviço está inativo para o cliente.";
                        }
                    }
                    else
                    {
                        loRetorno.ibSucesso = false;
                        loRetorno.isMensagemRetorno = "Os dados do cliente não estão presentes.";
                    }
                }
                catch (Exception ex)
                {
                    loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao obter os dados do cliente.", ex);                    
                }
            }


            // The failure message is logged here again in every failed case, including the
            // client-data failures above that were not logged when they were set.
            if (!loRetorno.ibSucesso)
            {
                ControleLog.inserirLogBanco(iConexao, loRetorno.isMensagemRetorno);
            }

            return loRetorno;
        }


        /// <summary>
        /// Verifica se a versão da contabilidade e do aplicativo é suportada pelo serviço.
        /// </summary>
        public static Retorno verificarVersoes()
        {
            // The backup version is checked, and possibly saved, only after the minimum accounting
            // version passes.
            Retorno loRetorno = verificarVersaoMinimaContabil();

            if (loRetorno.ibSucesso)
            {
                loRetorno = verificarVersaoBackup();
            }

            return loRetorno;
        }


        /// <summary>
        /// Verifica se a versão da contabilidade está superior a mínima permitida para
        /// o serviço
        /// </summary>
        private static Retorno verificarVersaoMinimaContabil()
        {
            // The query runs outside the try, so a query exception propagates without reaching the
            // Dispose below. The code reads only row 0, and an empty table throws at Rows[0].
            DataTable ldtVersoes = iConexao.getDadosSelect("SELECT VSIS_CONTABIL, VSIS_FOLHA, ASIS_CONTABIL, ASIS_FOLHA FROM BETHADBA.GEPROP", "GEPROP");

            try
            {
                String lsVersaoContabil;
                String lsVersaoFolha;

                lsVersaoContabil = ldtVersoes.Rows[0]["VSIS_CONTABIL"].ToString();
                lsVersaoFolha    = ldtVersoes.Rows[0]["VSIS_FOLHA"].ToString();


                // A 7-character version gets a leading "0" so that it has the same length as
                // VERSAO_MINIMA before Utils.compararString compares them.
                if (lsVersaoContabil.Length == 7)
                {
                    lsVersaoContabil = "0" + lsVersaoContabil;
                }

                if (lsVersaoFolha.Length == 7)
                {
                    lsVersaoFolha = "0" + lsVersaoFolha;
                }

                // It is enough for either of the two version columns to reach the minimum.
                if (Utils.compararString(lsVersaoContabil, DadosAplicacao.VERSAO_MINIMA) >= 0 || Utils.compararString(lsVersaoFolha, DadosAplicacao.VERSAO_MINIMA) >= 0)
                {
                    return new Retorno(true);
                }
                else
                {
                    return ControleLog.novoRetornoErroComLog(iConexao, "Para utilizar o Agente de Backup em Nuvem é necessário atualizar o sistema para a versão '" + DadosAplicacao.VERSAO_MINIMA + "' ou superior e realizar a atualização do banco de dados.");
                }
            }
            finally
            {
                if (ldtVersoes != null)
                {
                    ldtVersoes.Dispose();
                }
            }
        }


        /// <summary>
        /// Verifica se a versão do backup no banco de dados é superior a versão da aplicação.
        /// </summary>
        private static Retorno verificarVersaoBackup()
        {
            Boolean lbAtualizarVersao = false;

            Retorno loRetorno = new Retorno();


            try
            {
                DadosVersao loDados = iControleBanco.getDadosVersao();

                if (loDados != null)
                {
                    /// Verifica se versão da aplicação é superior a versão desejada para o banco de dados
                    if (Utils.compararString(DadosAplicacao.getVersaoAtualSimples(), loDados.versaoDesejada) >= 0)
                    {
                        // Service and desktop runs record their versions in separate fields, so
                        // each mode updates only its own field and leaves the other one alone.
                        if (DadosAplicacao.ibModoServico)
                        {
                            /// Atualiza a versão atual do serviço
                            if (Utils.compararString(DadosAplicacao.getVersaoAtualSimples(), loDados.versaoAtualServico) != 0)
                            {
                                loDados.versaoAtualServico = DadosAplicacao.getVersaoAtualSimples();
                                lbAtualizarVersao = true;
                                ControleLog.inserirLogBanco(iConexao, "Atualizando a versão atual do serviço para " + DadosAplicacao.getVersaoAtualSimples() + ".");
                            }
                        }
                        else
                        {
                            /// Atualiza a versão atual da aplicação
                            if (Utils.compararString(DadosAplicacao.getVersaoAtualSimples(), loDados.versaoAtualAplicacao) != 0)
                            {
                                loDados.versaoAtualAplicacao = DadosAplicacao.getVersaoAtualSimples();
                                lbAtualizarVersao = true;
                                ControleLog.inserirLogBanco(iConexao, "Atualizando a versão atual da aplicação para " + DadosAplicacao.getVersaoAtualSimples() + ".");
                            }
                        }


                        // The row is saved only when the stored version differed, so repeated
                        // starts with the same version do not write it again.
                        if (lbAtualizarVersao)
                        {
                            iControleBanco.salvarDadosVersao(loDados);
                        }

                        loRetorno.ibSucesso = true;
                    }
                    else
                    {
                        // When the app version is below versaoDesejada, start is refused and the
                        // required version is included in the message.
                        if (DadosAplicacao.ibModoServico)
                        {
                            loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "A versão atual da aplicação é '" + DadosAplicacao.getVersaoAtualSimples() + "'. A versão necessária para este banco de dados é '" + loDados.versaoDesejada + "'.");
                        }
                        else
                        {
                            loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "A versão atual do serviço é '" + DadosAplicacao.getVersaoAtualSimples() + "'. A versão necessária para este banco de dados é '" + loDados.versaoDesejada + "'.");
                        }
                    }
                }
                else
                {
                    loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "A linha na tabela de controle de versão não está presente.");
                }
            }
            catch (Exception ex)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao verificar a versão do backup.", ex);
            }

            return loRetorno;
        }


        /// <summary>
        /// Verifica se a estação configurada na tela de configuração é a mesma do serviço.
        /// </summary>
        public static Retorno verificarEstacaoVinculada()
        {
            Retorno loRetorno = new Retorno();

            try
            {
                DadosEstacaoVinculada loDadosEstacao;

                // The client data is read first. When it is absent, the station binding is deleted
                // instead of compared.
                DadosCliente loDadosCliente = iControleBanco.getDadosCliente();

                if (loDadosCliente != null)
                {
                    String lsEstacaoAtual;

                    loDadosEstacao = iControleBanco.getDadosEstacaoVinculada();

                    if (loDadosEstacao != null)
                    {
                        lsEstacaoAtual = Environment.MachineName;

                        // The bound name must match Environment.MachineName according to
                        // Utils.compararString.
                        if (Utils.compararString(loDadosEstacao.nomeEstacao, lsEstacaoAtual) == 0)
                        {
                            loRetorno.ibSucesso = true;
                        }
                        else
                        {
                            loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "O agente de backup em nuvem está configurado para ser executado em outra estação. Estação configurada: '" + loDadosEstacao.nomeEstacao + "'. Para desativar o serviço na máquina vinculada, acesse a opção \"Backup em Nuvem\" no menu \"Utilitários\" dentro do sistema.");
                        }
                    }
                    else
                    {
                        // When no station row exists, no binding is enforced.
                        // verificarProcessoParado then fails with the configuration message.
                        loRetorno.ibSucesso = true;
                    }
                }
                else
                {
                    // The station row is deleted as a side effect whenever client data is missing.
                    // This can also happen during interromperProcesso through
                    // isInterrompidoPelaEstacaoVinculada.
                    iControleBanco.excluirDadosEstacaoVinculada();
                    loRetorno.ibSucesso = true;
                }
            }
            catch (Exception e)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao verificar a estação vinculada.", e);
            }

            return loRetorno;
        }


        /// <summary>
        /// Verifica se já existe um processo iniciado para ser executado na estação vinculada.
        /// </summary>
        private static Retorno verificarProcessoParado()
        {
            Retorno loRetorno = new Retorno();

            try
            {
                DadosEstacaoVinculada loDadosEstacao = iControleBanco.getDadosEstacaoVinculada();

                if (loDadosEstacao != null)
                {
                    // A status of 1 blocks start only while the alive stamp is recent. Example: a
                    // stamp taken 90 seconds ago plus 1 minute is still earlier than now, so the
                    // run is treated as stopped.
                    if (loDadosEstacao.situacaoProcesso == 0 ||
                       loDadosEstacao.dataHoraAlive.AddMinutes(1) < DateTime.Now)
                    {
                        loRetorno.ibSucesso = true;
                    }
                    else
                    {
                        loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "O processo já está iniciado na estação '" + loDadosEstacao.nomeEstacao + "'.");
                    }
                }
                else
                {
                    loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "É necessário configurar e gravar o Agente de Backup em Nuvem antes de iniciar o processo.");
                    // Code -5 is added to the Retorno built by novoRetornoErroComLog.
                    // atualizarSituacaoProcesso uses the same message and code when the row is
                    // missing.
                    loRetorno.iiCodigoAdicional = -5;
                }
            }
            catch (Exception e)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao verificar a situação do processo.", e);
            }

            return loRetorno;
        }


        /// <summary>
        /// Atualiza a situação do processo da estação vinculada.
        /// </summary>
        /// <param name="aiSituacaoProcesso">0 Parado, 1 Iniciado.</param>
        private static Retorno atualizarSituacaoProcesso(Int32 aiSituacaoProcesso)
        {
            Retorno loRetorno = new Retorno();

            try
            {
                DadosEstacaoVinculada loDadosEstacao = iControleBanco.getDadosEstacaoVinculada();

                if (loDadosEstacao != null)
                {
                    // Only situacaoProcesso is changed on the row that was read. The other columns
                    // are saved back as they were loaded.
                    loDadosEstacao.situacaoProcesso = aiSituacaoProcesso;

                    iControleBanco.salvarDadosEstacaoVinculada(loDadosEstacao);

                    loRetorno.ibSucesso = true;
                }
                else
                {
                    loRetorno.isMensagemRetorno = "É necessário configurar e gravar o Agente de Backup em Nuvem antes de iniciar o processo.";
                    loRetorno.iiCodigoAdicional = -5;
                }


                // ibProcessoIniciado follows the requested status even when no station row existed
                // and nothing was saved. Values other than 0 and 1 leave it unchanged.
                switch (aiSituacaoProcesso)
                {
                    case 0:
                        ibProcessoIniciado = false;
                        break;

                    case 1:
                        ibProcessoIniciado = true;
                        break;

                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                loRetorno = ControleLog.novoRetornoErroComLog(iConexao, "Erro ao atualizar a situação do processo.", e);
            }

            return loRetorno;
        }
    }
}
